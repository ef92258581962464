/*
 * Copies T_Value into the progress bar every frame.
 */
using UnityEngine;

public class StarRateProgression : UIAbstraction
{
    public float T_Value;
    public Progressbar Progressbar;

    private void Update()
    {
        Set(T_Value);
    }

    public void Set(float value)
    {
        Progressbar.SetCurrentValue(value);
    }
}
