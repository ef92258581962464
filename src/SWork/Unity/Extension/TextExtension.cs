using UnityEngine.UI;

namespace SWork.Unity.Extension
{
    public static class TextExtension
    {
        /// <summary>
        /// Sets the label (null as empty) and returns it for chaining.
        /// </summary>
        public static Text Set(this Text text, string value)
        {
            text.text = value ?? string.Empty;
            return text;
        }
    }
}
