using System.Collections.Generic;

/// <summary>
/// Every controller created so far, in creation order.
/// </summary>
public static class CoreController
{
    public static readonly List<IController> AllController = new List<IController>();
}
