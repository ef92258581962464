/*
 * A FirebaseEvent that also carries a result value of type T.
 */
using UnityEngine.Events;


public class FirebaseGetEvent<T> : FirebaseEvent
{
    public T Value;
}
