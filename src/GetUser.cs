/*
 * Fetches the user whose id is typed in a Text field and logs its UID, or the error.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetUser : MonoBehaviour
{
  public Text UserId;

  public void Get()
  {
    FirebaseHandler db = FirebaseHandler.Instance;
    db.GetUser(UserId.text, (result) =>
    {
      if (!result.IsSuccess)
      {
        Debug.Log(result.Error);
        return;
      }
      Debug.Log(result.Value.UID);
    });
  }
}
