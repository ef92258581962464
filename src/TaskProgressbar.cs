/*
 * A progress bar that also shows a task name, a task count such as "2/5" and a percentage. It
 * passes the clamped value to the base bar for drawing and formats the texts from the arguments.
 */
using SWork.Unity.Extension;
using UnityEngine.UI;

public class TaskProgressbar : Progressbar
{
    public Text TaskName;
    public Text TaskProgress;
    public Text Percentage;

    public override void SetCurrentValue(float value)
    {
        // Only a value is given, so the task name is empty and the count reads "1/1".
        this.SetCurrentValue(string.Empty, 1, 1, value);
    }

    public virtual void SetCurrentValue(string taskName, float task, float totalTask, float value)
    {
        base.SetCurrentValue(value);
        TaskName.Set(taskName);
        TaskProgress.Set($"{task}/{totalTask}");
        // The format keeps one decimal: 0.456 shows "45.6%" and 0.05 shows "5.0%". The text uses
        // the value before clamping, so 1.2 shows "120.0%" while the bar stays full.
        Percentage.Set((value * 100).ToString("##0.0") + "%");
    }
}
