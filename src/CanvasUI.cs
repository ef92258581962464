/*
 * Shows, hides and closes a panel by toggling its Canvas component and, if there is one, its
 * GraphicRaycaster, deactivating the GameObject only on close. Hiding keeps the object active but
 * stops both drawing and UI raycasts. GetState infers the state from the object's active flag and
 * Canvas.enabled, and the two properties fetch and cache their components on first use.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Canvas))]
public class CanvasUI : UIAbstraction
{
    private Canvas _canvas;

    public Canvas Canvas
    {
        get
        {
            if (_canvas == null)
            {
                // Fetched on first access and cached, so it works even before any initialization
                // hook has run.
                _canvas = GetComponent<Canvas>();
            }

            return _canvas;
        }
    }

    private GraphicRaycaster _raycaster;
    
    public GraphicRaycaster GraphicRaycaster
    {
        get
        {
            if (_raycaster == null)
            {
                // A missing raycaster stays null and is fetched again on each access;
                // SetRaycasterEnable skips it in that case.
                _raycaster = GetComponent<GraphicRaycaster>();
            }

            return _raycaster;
        }
    }
    
    protected override void OnOpen()
    {
        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
        }

        Canvas.enabled = true;
        SetRaycasterEnable(true);
    }

    protected override void OnHide()
    {
        Canvas.enabled = false;
        SetRaycasterEnable(false);
    }

    protected override void OnClose()
    {
        if (gameObject.activeInHierarchy)
        {
            gameObject.SetActive(false);
        }
        // The canvas and raycaster are switched off as well, so a later reactivation stays
        // invisible until OnOpen runs.
        Canvas.enabled = false;
        SetRaycasterEnable(false);
    }

    private void SetRaycasterEnable(bool active)
    {
        if (GraphicRaycaster != null)
        {
            GraphicRaycaster.enabled = active;
        }
    }

    public override State GetState()
    {
        if (gameObject.activeInHierarchy)
        {
            if (Canvas.enabled)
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
