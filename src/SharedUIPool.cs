/*
 * Publishes the most recently awakened instance through the static Instance field and holds a
 * ReviewObject prefab.
 */
using UnityEngine;

public class SharedUIPool : MonoBehaviour
{
    public static SharedUIPool Instance;

    public ReviewObject ReviewObjectPrefab;

    void Awake()
    {
        Instance = this;

        RegisterPoolObject();
    }

    private void RegisterPoolObject()
    {
    }
}
