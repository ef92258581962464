/*
 * Shows a list of ILocation entries as LocationBanner objects taken from one static pool that
 * every displayer shares. The pool's factory clones the first prefab registered. Open marks pooled
 * banners reusable, appends one banner per location under Content, then lets the pool clean up the
 * rest with the same deactivation callback that OnClose applies to all pooled banners. Each
 * appended banner is reparented, filled, rescaled, shown, and has its button rebound to the
 * supplied click action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Pool;
using SWork.Unity.Extension;

public class LocationBannerDisplayer : UIAbstraction
{
    [Tooltip("If one or more type are setup , will error!")]
    public LocationBanner StaticPrefab;
    /// <summary>
    /// Set once, by the first displayer to initialize; the factory ignores the StaticPrefab values
    /// of later displayers.
    /// </summary>
    static LocationBanner _staticPrefab;
    static PoolManager<LocationBanner> _pool = new PoolManager<LocationBanner>(LocationBannerCreation);
    public Transform Content;
    protected override void OnInitialize()
    {
        if (_staticPrefab == null)
        {
            _staticPrefab = StaticPrefab;
        }

        if (_pool == null)
        {
            _pool = new PoolManager<LocationBanner>(LocationBannerCreation);
        }
    }
    protected override void OnSetup()
    {
    }


    static LocationBanner LocationBannerCreation()
    {
        return Instantiate(_staticPrefab);
    }

    protected override void OnClose()
    {
        base.OnClose();
        // Acts on the static pool, so banners shown by other displayers are also cleared and
        // hidden.
        _pool.DeactiveAllObject(OnDeactivePoolObject);
    }

    #region Manage Function

    public void Open(List<ILocation> locations)
    {
        Open(locations, null);
    }

    public void Open(List<ILocation> locations, Action<ILocation> OnSetupButtonAction)
    {
        _pool.MarkAllAsReusable();
        Append(locations, OnSetupButtonAction);
        _pool.Cleanup(OnDeactivePoolObject);
        // Resets Content's anchored position to (0, 0) on every Open, discarding any offset left
        // from the previous list.
        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        Open();
    }

    public void Append(List<ILocation> locations, Action<ILocation> onSetupButtonAction)
    {
        if (locations == null)
            return;

        foreach (var location in locations)
        {
            Append(location, onSetupButtonAction);
        }
    }

    #endregion

    #region Mange LocationBanner

    public void Append(ILocation location, Action<ILocation> onSetupButtonAction)
    {
        _pool.ActivateObject((locationBanner) =>
        {
            SetBannerAndActivate(locationBanner, location);
            SetButtonAction(locationBanner.GetComponent<Button>(), location, onSetupButtonAction);
        });
    }

    private void SetBannerAndActivate(LocationBanner locationBanner, ILocation location)
    {
        locationBanner.transform.SetParent(Content);
        locationBanner.Set(location);
        // Reparenting keeps world scale by default, which can leave a non-one local scale under
        // Content; resetting it keeps banners from appearing stretched.
        locationBanner.gameObject.transform.localScale = Vector3.one;
        locationBanner.ActiveGameObject();
    }

    private void SetButtonAction(Button button, ILocation location, Action<ILocation> onClickAction)
    {
        if (button == null)
            return;

        // Pooled banners keep their listeners, so without clearing them a reused banner would also
        // fire the previous location's action; a null action makes clicks do nothing.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() =>
        {
            onClickAction?.Invoke(location);
        });
    }

    private void OnDeactivePoolObject(LocationBanner banner)
    {
        banner.Set(null);
        banner.DeactiveGameObject();
    }

    #endregion


    void OnDestroy()
    {
        _pool = null;
    }

    void OnSceneWasDestroy(LocationBanner obj)
    {
        obj.transform.SetParent(null);
        DontDestroyOnLoad(obj.gameObject);
        obj.DeactiveGameObject();
    }

}
