using System;
using System.Collections;
using RSG;

/// <summary>
/// Runs a routine on StaticCoroutine with a new promise that the routine settles.
/// </summary>
public static class Promises
{
    public static IPromise Coroutine(Func<Promise, IEnumerator> routine)
    {
        var promise = new Promise();
        StaticCoroutine.Instance.PlayCoroutine(routine(promise));
        return promise;
    }

    public static IPromise<T> Coroutine<T>(Func<Promise<T>, IEnumerator> routine)
    {
        var promise = new Promise<T>();
        StaticCoroutine.Instance.PlayCoroutine(routine(promise));
        return promise;
    }
}
