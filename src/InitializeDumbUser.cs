/*
 * At Awake, installs a placeholder User.Instance when none exists and otherwise removes itself;
 * each frame it copies the current UID into CurrentTestID.
 */
using UnityEngine;

public class InitializeDumbUser : MonoBehaviour
{
    public string CurrentTestID;

    public string TEST_ID = "TEST_USER_ACCOUNT_ID";

    private string TryToGetAccountID() {
        if (User.Instance == null) {
            return "[NO USER]";
        }
        return User.Instance.UID;
    }

    private void Awake() {
        if (User.Instance == null)
        {
            CreateDumbUser(TEST_ID);
        }
        else {
            Destroy(this);
        }
    }

    // Update is called once per frame
    private void Update() {
        CurrentTestID = TryToGetAccountID();
    }

    private void CreateDumbUser(string ID)
    {
        // Every field is built from ID, so the default TEST_ID gives the UID
        // TEST_TEST_USER_ACCOUNT_ID_USER_ID; Email is left unset.
        User.Instance = new User
        {
            UID = "TEST_"+ID+"_USER_ID",
            DisplayName = "TEST_" + ID + "_DISPLAYNAME",
            Name = "TEST"+ID+"USER_NAME"
        };

        Debug.Log("Create Dumb User! -> "+ ID);
    }

}
