/*
 * Loading overlay that resets its progress bar to 0 of 100 and plays a named animator state when
 * it opens.
 */
using UnityEngine;

public class LoadingScreen : CanvasUI {
	public TaskProgressbar Progressbar;
	
	public Animator Loading;

	public string AnimationName;

	protected override void OnOpen() {
		base.OnOpen();
		this.Progressbar.SetCurrentValue(0);
		this.Progressbar.SetMaxValue(100);
		
		Loading.Play(AnimationName);
	}

	/// <summary>
	/// Switches the bar to a 0–1 scale: factor is clamped, so 1.4 shows a full bar and -0.2 an
	/// empty one.
	/// </summary>
	public void SetProgressbar(float factor) {
		this.Progressbar.SetCurrentValue(Mathf.Clamp(factor, 0, 1));
		this.Progressbar.SetMaxValue(1);
	}
}
