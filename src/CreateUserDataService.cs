/*
 * Pushes a user record and a local photo path through DatabaseHandler and reports the outcome to a
 * callback the caller supplies. CreateUserData stores the callback, starts the async push, and
 * hands its Task to a coroutine run on StaticCoroutine.Instance. The async method records a status
 * and message in fields, and the coroutine passes them to the callback after waiting on the task.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Firebase;
using Firebase.Auth;
using Firebase.Storage;
using System.Threading.Tasks;
using System.ComponentModel.Design;

public class CreateUserDataService : MonoBehaviour
{
    private FirebaseAuth auth;
    private FirebaseUser fbUser;
    FirebaseException fbEx;
    string _status;
    string _message;
    public delegate void ResponseCallback(string status, string message);
    public ResponseCallback _callback = null;

    public void CreateUserData(User user, string localPhotoPath, ResponseCallback callback)
    {
        // Replacing the stored callback means that a second call made before the first finishes
        // sends both completions to the newer callback.
        _callback = callback;
        StaticCoroutine.Instance.StartCoroutine(WaitTask(CreateUserDataAsyncTask(user, localPhotoPath)));
    }
    async Task CreateUserDataAsyncTask(User user, string localPhotoPath)
    {
        DatabaseHandler db = new DatabaseHandler();
        try
        {
            await db.PushUserDataTask(user, localPhotoPath);
        }
        catch (System.Exception ex)
        {
            _status = "Error";
            _message = "Fail to push user data.";
            Debug.Log(ex);
            return;
        }
        _status = "Success";
        _message = "User data has been create!";
    }
    IEnumerator WaitTask(Task task)
    {
        WaitForAction waiter = new WaitForAction(task);
        yield return waiter;
        if (waiter.Task.IsFaulted)
        {
            Debug.LogException(waiter.Task.Exception.InnerException);
        }
        else
        {
            Debug.Log("Complete task");
        }
        if (_callback != null)
        {
            _callback(_status, _message);
        }
    }
}
