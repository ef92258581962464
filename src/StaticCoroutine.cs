using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lazily creates one hidden host object so code that is not a MonoBehaviour can start coroutines
/// through Instance.
/// </summary>
public class StaticCoroutine : MonoBehaviour
{
    private static StaticCoroutine _instance;

    public static StaticCoroutine Instance
    {
        get
        {
            if(_instance == null)
            {
                var _object = new GameObject("StaticCoroutine");
                _instance = _object.AddComponent<StaticCoroutine>();
                // Keeps the host alive across scene loads, so running coroutines are not cut off
                // by LoadScene.
                DontDestroyOnLoad(_object.gameObject);
            }
            return _instance;
        }
    }

    public void PlayCoroutine(IEnumerator ie)
    {
        StartCoroutine(ie);
    }
}
