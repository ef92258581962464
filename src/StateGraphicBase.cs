/*
 * Base for focusable graphics: Focus and Unfocus record the state and call the matching virtual
 * hook only on a real change.
 */
using UnityEngine;
using SWork.Extension;
using UnityEngine.UI;

public class StateGraphicBase : MonoBehaviour, IFocus
{
    public enum FocusState
    {
        Unknow,
        Focus,
        Unfocus
    }

    public Graphic Graphic;

    /// <summary>
    /// Starts as Unknow, so the first Focus or Unfocus always runs its hook.
    /// </summary>
    public FocusState State { private set; get; }

    public void Focus()
    {
        if (State != FocusState.Focus)
        {
            State = FocusState.Focus;
            OnFocus();
        }
    }

    protected virtual void OnFocus()
    {
    }

    public void Unfocus()
    {
        if (State != FocusState.Unfocus)
        {
            State = FocusState.Unfocus;
            OnUnfocus();
        }
    }

    protected virtual void OnUnfocus()
    {
    }
}
