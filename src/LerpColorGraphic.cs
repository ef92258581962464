/*
 * Colours a Graphic between UnfocusColor and FocusColor, including fractional focus, starting in
 * the state DefualtFocus chooses.
 */
using UnityEngine;
using SWork.Extension;
using UnityEngine.UI;

public class LerpColorGraphic : StateGraphicBase, IFocus
{
    /// <summary> สีตอนไม่สน </summary>
    public Color UnfocusColor;
    /// <summary> ตอนสน </summary>
    public Color FocusColor;

    public bool DefualtFocus;

    private void Awake()
    {
        if (DefualtFocus)
            Focus();
        else
            Unfocus();
    }

    protected override void OnFocus()
    {
        Graphic.color = FocusColor;
    }

    protected override void OnUnfocus()
    {
        Graphic.color = UnfocusColor;
    }

    public void Focus(float factor)
    {
        // Factors strictly between 0 and 1 blend the colours, with 0.5 giving the midpoint,
        // without changing State, so a later call that matches State does not repaint.
        if (factor >= 1)
            Focus();
        else if (factor <= 0)
            Unfocus();
        else
            Graphic.color = Color.Lerp(UnfocusColor, FocusColor, factor);
    }
}
