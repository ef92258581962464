/*
 * Popup menu canvas reached through the static OpenMenu, which returns false until an instance has
 * initialized. Each Open clears all pooled entries, then activates one pooled button per Menu in
 * list order. Clicking an entry runs its action and then closes the popup. The last entry's
 * separator is hidden, and an empty list hides the content container instead.
 */
using System;
using System.Collections.Generic;
using Pool;
using SWork.Unity.Extension;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PopupMenuDisplayer : CanvasUI {
    [SerializeField] PopupMenuObject PrototypeObject = null;

    [SerializeField] Transform Viewport = null;
    [SerializeField] Transform Content = null;

    PoolManager<PopupMenuObject> _objectPool;
    static PopupMenuDisplayer Instance { get; set; }

    public static bool OpenMenu(List<Menu> menus) {
        if (Instance == null) {
            return false;
        }
        Instance.Open(menus);
        return true;
    }

    void Awake() {
        Setup();
    }

    protected override void OnInitialize() {
        Instance = this;
        _objectPool = new PoolManager<PopupMenuObject>(CreateInstanceFunction);
    }

    /// <summary>
    /// Pool factory: clones the prototype under Content at unit scale and returns it inactive;
    /// AppendMenuObject activates it later.
    /// </summary>
    PopupMenuObject CreateInstanceFunction() {
        PopupMenuObject obj = Instantiate(PrototypeObject);
        obj.transform.SetParent(Content);
        obj.transform.localScale = Vector3.one;
        obj.DeactiveGameObject();
        return obj;
    }

    void CleanupAllMenuObject() {
        _objectPool.DeactiveAllObject(DeactiveMenuObject);
    }

    void DeactiveMenuObject(PopupMenuObject obj) {
        obj.Cleanup();
        obj.DeactiveGameObject();
    }

    PopupMenuObject AppendMenuObject(Menu menu) {
        var poolObject = _objectPool.GetAndActivateObject(popupObject => {
            // The click handler captures this menu, so a reused pooled button is rebound to the
            // current entry's action.
            popupObject.SetupButton(menu.Text, () => {
                menu.OnClick?.Invoke();
                Close();
            });
            popupObject.gameObject.Active();
        });
        return poolObject.Object;
    }

    public struct Menu {
        public string Text;
        public Action OnClick;
    }

    protected override void OnOpen() {
        base.OnOpen();
        Viewport.gameObject.Active();
    }

    protected override void OnClose() {
        base.OnClose();
        Viewport.gameObject.Deactive();
    }

    public void Open(List<Menu> menus) {
        Open();
        // Clearing after Open keeps entries from a previous menu from staying visible.
        CleanupAllMenuObject();
        int amount = menus.Count;

        if (amount == 0) {
            //EMPTY MENU
            Content.DeactiveGameObject();
            return;
        }

        Content.ActiveGameObject();
        PopupMenuObject obj = null;
        for (int i = 0; i < amount; i++) {
            obj = AppendMenuObject(menus.GetIndex(i));
            // Moving each entry to the end keeps the on-screen order equal to the list order, even
            // when pooled objects come back in a different order.
            obj.transform.SetAsLastSibling();
        }

        if (obj != null) {
            obj.Seperator.enabled = false;
        }
    }
}
