/*
 * A single notification that fades in, stays, fades out and then reports expiry through a
 * callback. Showup starts a timer and sets alpha to 0. Update then advances the timer and derives
 * the alpha from the time passed. Showup has to run before the first Update, because Update reads
 * _timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotificationObject : MonoBehaviour
{
    public Text Text;
    
    public CanvasGroup CanvasGroup;
    
    [Header("Setting")]
    public float BeingBornDuration = 0.5f;
    public float BeingDeadDuration = 0.5f;
    
    private UnityTimer _timer;

    private System.Action _expireEvent;

    private void Update()
    {
        _timer.Update(Time.deltaTime);

        if (_timer.IsExpire())
        {
            _expireEvent?.Invoke();
            return;
        }

        if (_timer.PassedTime <= BeingBornDuration)
        {
            // With BeingBornDuration 0.5, at 0.25 seconds alpha is 0.5; between the fade-in and
            // the fade-out, alpha is left at its last value.
            CanvasGroup.alpha = Mathf.Lerp(0, 1, Mathf.Min(1, _timer.PassedTime / BeingBornDuration));
        }
        else if (_timer.TargetTime - _timer.PassedTime <= BeingDeadDuration)
        {
            // With a lifetime of 3 and BeingDeadDuration 0.5, at 2.75 seconds 0.25 remains and
            // alpha is 0.5.
            CanvasGroup.alpha = Mathf.Lerp(0, 1, (_timer.TargetTime - _timer.PassedTime) / BeingDeadDuration);
        }
    }

    public void Showup(float lifetime, System.Action onExpire = null)
    {
        _timer = new UnityTimer(lifetime);
        this._expireEvent = onExpire;
        CanvasGroup.alpha = 0;
    }
}
