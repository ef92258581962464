/*
 * Spreads a focus or unfocus call from one IFocus to every IFocus component on its GameObject.
 */
using UnityEngine;

public static class IFocusExtension
{
    public static void FocusAllComponent(this IFocus obj)
    {
        // The list from GetComponents includes obj itself; an IFocus that is not a MonoBehaviour
        // has no GameObject and is called alone.
        if (obj is MonoBehaviour)
        {
            IFocus[] allFocus = ((MonoBehaviour)obj).gameObject.GetComponents<IFocus>();
            foreach (IFocus focus in allFocus)
            {
                focus.Focus();
            }
        }
        else
            obj.Focus();
    }

    public static void UnfocusAllComponent(this IFocus obj)
    {
        if (obj is MonoBehaviour)
        {
            IFocus[] allFocus = ((MonoBehaviour)obj).gameObject.GetComponents<IFocus>();
            foreach (IFocus focus in allFocus)
            {
                focus.Unfocus();
            }
        }
        else
            obj.Unfocus();
    }
}
