// Stand-in for names the scripts only import (DOTween's DG.Tweening, Boo.Lang, FlowCanvas): not those products'
// code; the smallest declarations that let the imports compile. Nothing of them is called.
namespace DG.Tweening
{
    internal static class ImportedOnly { }
}

namespace Boo.Lang
{
    internal static class ImportedOnly { }
}

namespace FlowCanvas.Nodes
{
    /// <summary>Imported with `using static`; the importing script calls none of its members.</summary>
    public abstract class Node { }
}
