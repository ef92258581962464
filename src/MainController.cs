/*
 * Runs app startup in stages: it checks network reachability, then the Firebase dependencies, then
 * whether Firebase Auth still has a signed-in user, and finally loads either the Main scene or the
 * login scene. Each stage starts the next one only when it succeeds. When offline, the chain waits
 * for the NetworkManager Retry popup, which calls Intitial again. A dependency failure instead
 * shows a popup whose only action is Exit.
 */
using Firebase;
using Firebase.Auth;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainController : MonoBehaviour
{
    static MainController instance;

    private FirebaseAuthHandler handler;

    bool _dependencyStatus = false;

    DatabaseHandler db;

    MNPopup _popup;

    private void Start()
    {
        //Ready to login
        //Check Internet and firebase dependency
        Application.targetFrameRate = 300;

        // db must exist before Intitial, because CheckPreviousLogin uses it inside the dependency
        // continuation.
        db = new DatabaseHandler();

        Intitial();
    }

    private void Intitial()
    {
        //check internet
        MNP.ShowPreloader("System", "Intitializing");
        // Intitial is passed as the Retry callback, so a retry restarts the whole check;
        // NetworkManager.instance is set in its own Awake and must exist by now.
        bool connection = NetworkManager.instance.CheckInternetConnection(() =>
        {
            Intitial();
        });

        if (connection)
        {
            IntitialDependency();
        }
    }

    private void IntitialDependency()
    {
        // FromCurrentSynchronizationContext runs the continuation on Unity's main thread, which
        // the popup and scene loading need.
        Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            var dependencyStatus = task.Result;
            if (dependencyStatus == Firebase.DependencyStatus.Available)
            {
                _dependencyStatus = true;
                CheckPreviousLogin();
            }
            else
            {
                _dependencyStatus = false;
                UnityEngine.Debug.LogError(System.String.Format(
                  "Could not resolve all Firebase dependencies: {0}", dependencyStatus));

                _popup = new MNPopup("System", "Something went wrong");
                _popup.AddAction("Exit", () => {
                    ExitApplication();
                });
                _popup.Show();
                // Firebase Unity SDK is not safe to use here.
            }
        }, TaskScheduler.FromCurrentSynchronizationContext());
    }

    void CheckPreviousLogin()
    {
        FirebaseAuth auth = FirebaseAuth.DefaultInstance;
        FirebaseUser user = auth.CurrentUser;
        if (auth.CurrentUser != null)
        {
            db.GetUserData(user.UserId, OnCallback);
        }
        else
        {
            LoadScene("Login_Scene_New");
        }
    }

    private void IntitialUser(User user)
    {

        User.Instance = user;
        Debug.Log(User.Instance.Email);
        LoadScene("Main");
    }

    /// <summary>
    /// Only Success signs the user in; DataNull and any other status both send the user to the
    /// login scene.
    /// </summary>
    void OnCallback(string status, string message, User user)
    {
        switch (status)
        {
            case "Success":
                IntitialUser(user);
                break;
            case "DataNull":
                MNP.HidePreloader();
                LoadScene("Login_Scene_New");
                break;
            default:
                MNP.HidePreloader();
                LoadScene("Login_Scene_New");
                break;
        }
    }

    void ExitApplication()
    {
        Application.Quit();
    }

    public void LoadScene(string scenename)
    {
        MNP.HidePreloader();
        StartCoroutine(LoadNextScence(scenename));
    }

    /// <summary>
    /// The scene loads half a second after the call, and the preloader is hidden again just before
    /// the load.
    /// </summary>
    IEnumerator LoadNextScence(string scenename)
    {
        yield return new WaitForSeconds(0.5f);

        MNP.HidePreloader();

        SceneManager.LoadScene(scenename);
    }
}
