using UnityEngine;
using UnityEngine.UI;

public class GetUser : MonoBehaviour
{
  public Text UserId;

  public void Get()
  {
    FirebaseHandler db = FirebaseHandler.Instance;
    // Looks up the user whose ID is typed into the UserId text field.
    db.GetUser(UserId.text, (i) =>
    {
      if (!i.IsSuccess)
      {
        Debug.Log(i.Error);
        return;
      }
      Debug.Log(i.Value.UID);
    });
  }
}
