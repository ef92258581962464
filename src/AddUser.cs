/*
 * Copies the access token, display name, email and UID from the UI onto the shared FirebaseHandler
 * and a new User, then calls UpdateUser with a null second argument.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;

public class AddUser : MonoBehaviour
{
    public Text AccessToken;
    public InputField DisplayName;
    public InputField Email;
    public Text Uid;
    public void Add()
    {
        var fbs = FirebaseHandler.Instance;
        fbs.Firebase.Credential = "YOUR_FIREBASE_DATABASE_SECRET";
        fbs.AccessToken = AccessToken.text;
        var user = new User()
        {
            Email = Email.text,
            DisplayName = DisplayName.text
        };
        user.UID = Uid.text;
        fbs.UpdateUser(user, null);
    }
}
