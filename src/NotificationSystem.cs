/*
 * Shows short text notifications by taking NotificationObject instances from a pool and parenting
 * new ones under Content. Each pushed notification gets the text and LifeTime, and is moved to the
 * end of its siblings. When its timer expires, its callback returns the object to the pool, where
 * DeactiveObject clears the text and deactivates it.
 */
using Pool;
using SWork.Unity.Extension;
using UnityEngine;
using UnityEngine.UI;

public class NotificationSystem : UniqueMonoBehaviour<NotificationSystem>
{
    [SerializeField]
    private RectTransform Content;
    [SerializeField]
    private NotificationObject _prototype;

    public float LifeTime = 3;

    private PoolManager<NotificationObject> _notificationPool;
    
    protected override void OnInitialize()
    {
        _notificationPool = new PoolManager<NotificationObject>(CreateInstance);
        Debug.Log("Create notification system");
    }

    private NotificationObject CreateInstance()
    {
        // New instances start inactive under Content; DisplayNotification activates them only
        // after the text and timer are set.
        var notiObject = Instantiate(_prototype);
        notiObject.transform.SetParent(Content);
        notiObject.DeactiveGameObject();
        return notiObject;
    }
    
    public void PushNotification(string text)
    {
        _notificationPool.GetAndActivateObject(obj =>
        {
            DisplayNotification(obj, text);
        });
    }

    private void Update()
    {
     
    }
    
    private void DisplayNotification(NotificationObject notiObject, string text)
    {
        notiObject.Text.Set(text);
        notiObject.Showup(LifeTime, () =>
        {
            _notificationPool.ReturnObject(notiObject, DeactiveObject);
        });
        // Moving it to the last sibling puts the newest notification after the others, so it draws
        // on top of them.
        notiObject.transform.SetAsLastSibling();
        notiObject.ActiveGameObject();
    }

    private void DeactiveObject(NotificationObject obj)
    {
        obj.Text.text = string.Empty;
        obj.DeactiveGameObject();
    }
}
