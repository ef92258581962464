/*
 * Reports the anchored position of a ScrollRect's content to subscribers on every frame.
 */
using UnityEngine.UI;
using UnityEngine;

public class ObservationContentScrollRect : MonoBehaviour
{
    public ScrollRect TargetRect;
	public event System.Action<Vector2> ContentMoveEvent;

    void Awake()
	{
		if (TargetRect == null)
		{
            // Removes this component when no target is assigned, so that Update does not read a
            // missing ScrollRect.
            Destroy(this);
		}
	}

	// Update is called once per frame
	void Update () {
		// Fires every frame, even when the content has not moved.
		ContentMoveEvent?.Invoke(TargetRect.content.anchoredPosition);
	}
}
