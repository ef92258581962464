/*
 * Lets code without its own MonoBehaviour run coroutines on a lazily created host GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StaticCoroutine : MonoBehaviour
{
    private static StaticCoroutine _instance;

    public static StaticCoroutine Instance
    {
        get
        {
            // Created on first access; DontDestroyOnLoad keeps the host, and its running
            // coroutines, across scene loads.
            if(_instance == null)
            {
                var host = new GameObject("StaticCoroutine");
                _instance = host.AddComponent<StaticCoroutine>();
                DontDestroyOnLoad(host);
            }
            return _instance;
        }
    }

    public void PlayCoroutine(IEnumerator routine)
    {
        StartCoroutine(routine);
    }
}
