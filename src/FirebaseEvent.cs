/// <summary>
/// The outcome of a FirebaseHandler call: IsSuccess, and Error when it failed.
/// </summary>
public class FirebaseEvent
{
    public bool IsSuccess;
    public string Error;
}
