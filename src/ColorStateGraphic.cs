/*
 * Recolours the base class's Graphic with ActiveColor on focus and DeactiveColor on unfocus, only
 * when the state actually changes.
 */
using UnityEngine;
using SWork.Extension;

public class ColorStateGraphic : StateGraphicBase, IFocus
{
    public Color ActiveColor;
    public Color DeactiveColor;

    protected override void OnFocus()
    {
        Graphic.color = ActiveColor;
    }

    protected override void OnUnfocus()
    {
        Graphic.color = DeactiveColor;
    }
}
