/*
 * Each frame, Alternative is shown and Base hidden when SwitchNull is set and Base has no texture;
 * otherwise Base is shown and Alternative hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlternateRawImage : MonoBehaviour
{
    public RawImage Base;
    public RawImage Alternative;
    public bool SwitchNull = false;

    private void Update()
    {
        if (SwitchNull && Base.texture == null)
        {
            Base.enabled = false;
            Alternative.enabled = true;
        }
        else
        {
            Base.enabled = true;
            Alternative.enabled = false;
        }
    }
}
