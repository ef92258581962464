/*
 * Sets the place name and hides the text when it ends up empty.
 */
using UnityEngine;
using UnityEngine.UI;
using SWork.Unity.Extension;

public class ReviewLocationHeaderComponent : MonoBehaviour
{
    public Text PlaceName;

    public void Open(string name)
    {
        PlaceName.Set(name).HideIfNoText();
    }
}
