/*
 * Keeps one persistent instance that checks network reachability and, when offline, shows a Retry
 * or Exit popup half a second later. InternetConnection records the latest result.
 */
using System;
using UnityEngine;

public class NetworkManager : MonoBehaviour
{
    public static NetworkManager instance;

    public static bool InternetConnection;

    Action _callback;

    MNPopup _popup;

    private void Awake()
    {
        if (!instance)
        {
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }

        DontDestroyOnLoad(this.gameObject);
    }

    public bool CheckInternetConnection(Action callback)
    {

        // Only the latest callback is kept; a second call before Retry is tapped replaces it.
        _callback = callback;

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("Error. Check internet connection!");

            InternetConnection = false;

            // Invoke finds Popup by its name string, so renaming that method would stop the popup
            // from appearing.
            Invoke("Popup", 0.5f);

            return false;
        }
        else
        {
            InternetConnection = true;
            return true;
        }
    }

    private void Popup()
    {

        MNP.HidePreloader();
        _popup = new MNPopup("System", "Internet Problem");
        _popup.AddAction("Retry", () => {
            _callback();
        });
        _popup.AddAction("Exit", () => {
            ExitApplication();
        });
        _popup.Show();
    }

    void ExitApplication()
    {
        Application.Quit();
    }
}
