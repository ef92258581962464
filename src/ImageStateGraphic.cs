/*
 * Swaps the sibling Image's sprite between FocusImage and UnfocusImage, tracking its own state so
 * repeated calls for the same state skip the assignment.
 */
using UnityEngine;
using UnityEngine.UI;
using SWork.Extension;

[RequireComponent(typeof(Image))]
public class ImageStateGraphic : MonoBehaviour, IFocus
{
    private enum State
    {
        Unknow,
        Focus,
        UnFocus
    }
    /// <summary>
    /// Starts at Unknow, so the first Focus or Unfocus call always assigns a sprite.
    /// </summary>
    State _state;
    public Sprite FocusImage;
    public Sprite UnfocusImage;

    public void Focus()
    {
        if (_state != State.Focus)
        {
            _state = State.Focus;
            GetComponent<Image>().sprite = FocusImage;
        }
    }

    public void Unfocus()
    {
        if (_state != State.UnFocus)
        {
            _state = State.UnFocus;
            GetComponent<Image>().sprite = UnfocusImage;
        }
    }
}
