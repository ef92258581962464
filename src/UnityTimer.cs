/// <summary>
/// Counts time handed to Update up to TargetTime seconds.
/// </summary>
public class UnityTimer
{
    public float TargetTime { get; private set; }
    public float PassedTime { get; private set; }

    public UnityTimer(float targetTime)
    {
        TargetTime = targetTime;
    }

    public void Update(float deltaTime)
    {
        PassedTime += deltaTime;
    }

    public bool IsExpire()
    {
        return PassedTime >= TargetTime;
    }
}
