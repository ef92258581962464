using UnityEngine;

/// <summary>
/// Keeps a world-space tag facing Target (the camera), so its text reads the right way round.
/// </summary>
public class AutoRotate : MonoBehaviour
{
    public Transform Target;

    private void LateUpdate()
    {
        if (Target != null)
        {
            transform.rotation = Quaternion.LookRotation(transform.position - Target.position);
        }
    }
}
