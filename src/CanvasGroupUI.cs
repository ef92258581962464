/*
 * Switches a panel between open, hidden and closed through its CanvasGroup and its GameObject's
 * active flag. A hidden panel stays active with alpha 0 and no input. A closed panel is
 * deactivated. GetState reads the state back from those same two flags, so any change that skips
 * these methods is still reported correctly.
 */
using System.Linq;
using SWork.Unity.Extension;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class CanvasGroupUI : UIAbstraction
{
    private CanvasGroup _self;
    
    private Canvas[] _canvases;

    protected override void OnInitialize()
    {
        _self = GetComponent<CanvasGroup>();
        // Collects the child canvases once at initialization, so canvases added later are not in
        // the array.
        _canvases = transform.GetComponentsInChildren<Canvas>().Where((canvas) => canvas != this).ToArray();
    }

    protected override void OnOpen()
    {
        if (!gameObject.activeInHierarchy)
        {
            // Activation comes first because a panel that was closed is inactive, and setting
            // alpha alone would not show it.
            gameObject.Active();
        }
        _self.alpha = 1;
        _self.interactable = true;
        _self.blocksRaycasts = true;
        
    }

    /// <summary>
    /// Hidden panels stay active but are invisible and take no input, nor catch touches.
    /// </summary>
    protected override void OnHide()
    {
        _self.alpha = 0;
        _self.interactable = false;
        _self.blocksRaycasts = false;
    }

    protected override void OnClose()
    {
        if (gameObject.activeInHierarchy)
        {
            // Closing deactivates the object and also runs Hide, so the group's alpha and input
            // flags are zeroed as well as the object being inactive.
            gameObject.Deactive();
        }
        Hide();
    }

    private void CloseAllCanvas()
    {
        foreach (var canvas in _canvases)
        {
            canvas.enabled = false;
        }
    }

    public override State GetState()
    {
        // Active with alpha 0 reads as Hide, and any alpha above 0, for example 0.3, reads as
        // Open; an inactive object is Close whatever its alpha.
        if (gameObject.activeInHierarchy)
        {
            if (_self.alpha > 0)
            {
                return State.Open;
            }
            else
            {
                return State.Hide;
            }
        }
        return State.Close;
    }
}
