using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Sirenix.Serialization;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Vuforia;

/// <summary>
/// The scenes of the build settings, built from the real components as the scene files would: the
/// screens are made by name, their serialized references are filled by <see cref="Wire"/>, and the
/// values the code reads are set here.
/// </summary>
public static class Scenes
{
    public const string Start = "Start";

    /// <summary>Serialized fields are followed this deep when children are created.</summary>
    public static int MaxDepth = 8;

    /// <summary>The components made by name in the scene under construction; a field of their exact type gets them.</summary>
    static readonly List<Component> _made = new List<Component>();

    public static void RegisterAll()
    {
        EngineHost.RegisterScene(0, Start, BuildStart);
        EngineHost.RegisterScene(1, "Login_Scene_New", BuildLoginNew);
        EngineHost.RegisterScene(2, "Login_Scene", BuildLogin);
        EngineHost.RegisterScene(3, "Main", BuildMain);
        EngineHost.RegisterScene(4, "XRScene", BuildXR);
    }

    public static void BuildStart()
    {
        _made.Clear();
        Make<MainController>();
        Make<NetworkManager>();
        WireAll();
    }

    /// <summary>The login scene MainController opens: UILoginSceneController with its panels and their displayers.</summary>
    public static void BuildLoginNew()
    {
        _made.Clear();
        var ui = Make<UILoginSceneController>();
        Wire(ui);
        var login = Add<LoginDisplayer>(ui.Login);
        var phone = Add<PhoneRegisterDisplayer>(ui.PhoneRegister);
        var countries = Add<ReadJsonCountryData>(ui.PhoneRegister);
        Add<CreateUserDataDisplayer>(ui.CreateUserProfile);
        var language = Make<LanguageContainer>();
        WireAll();
        phone.OTP_Input_Field.transform.SetParent(ui.PhoneVerify.transform, false);
        phone.SubmitOTP_Button.transform.SetParent(ui.PhoneVerify.transform, false);
        var dropdown = countries.Dropdown.gameObject.AddComponent<DropdownController>();
        dropdown.Dropdown = countries.Dropdown;
        dropdown.FieldPhoneNumber = phone.Phonenumber_Input_Field.gameObject;
        dropdown.ButtonRegis = phone.Resgister_Button.gameObject;
        ui.CreateUserProfile.gameObject.SetActive(false);
        On(login.Button_Login, login.Login);
        On(phone.Resgister_Button, phone.SendSmsButton);
        On(phone.SubmitOTP_Button, phone.SubnitOTPButton);
        language.LanguageTemplate = new[]
        {
            Template(login.EmailField, "อีเมล", "E-mail", "电子邮件"),
            Template(login.PasswordField, "รหัสผ่าน", "Password", "密码"),
        };
    }

    /// <summary>The other login scene (the one TestAuth opens): UILoginSceneController_New and its panels.</summary>
    public static void BuildLogin()
    {
        _made.Clear();
        var ui = Make<UILoginSceneController_New>();
        Make<LanguageContainer>().LanguageTemplate = new LanguageTemplate[0];
        WireAll();
        ui.EmailRegister.gameObject.SetActive(false);
    }

    public static void BuildMain()
    {
        _made.Clear();
        var home = Make<HomeView>();
        var search = Make<SearchView>();
        var travel = Make<TravelView>();
        var review = Make<LocationReviewView>();
        var poster = Make<PosterDisplayer>();
        var userReview = Make<UserReviewDisplayer>();
        var news = Make<NewsContentDisplayer>();
        var profile = Make<ProfileView>();
        Make<PopupMenuDisplayer>();
        Make<NotificationSystem>();
        var viewer = Make<ImageViewerDisplayer>();
        Make<LocationInput>();
        home.NewsDatabase = Resources.Load<NewsDatabase>("NewsDatabase");
        travel.ButtonSetting = Resources.Load<TravelFilterSetting>("TravelFilterSetting");
        travel.ButtonSetting.Prefab = Prefab<TravelFilterButton>();
        profile.Setting = Resources.Load<LanguageSetting>("LanguageSetting");
        WireAll();
        foreach (CanvasUI view in new CanvasUI[] { search, travel, review, poster, userReview, news, _made.OfType<PopupMenuDisplayer>().First() })
            view.Canvas.enabled = view.GraphicRaycaster.enabled = false;
        var group = profile.GetComponent<CanvasGroup>();
        group.alpha = 0;
        group.interactable = false;
        Set(viewer, "_content", null, content =>
        {
            // The picture and its spinner sit in the viewer's content, which Open shows and Close hides.
            Set(viewer, "_image", null, image =>
            {
                image.transform.SetParent(content.transform, false);
                Set(viewer, "_autoFit", image.gameObject.AddComponent<AutoFitInParent>());
            });
            Set(viewer, "LoadingAnimation", null, spinner => spinner.transform.SetParent(content.transform, false));
            content.gameObject.SetActive(false);
        });
        Set(viewer, "LoadingAnimationName", "Loading");
        profile.EditView.ProgressStateName = "Progress";
        new GameObject("Text", typeof(RectTransform), typeof(Text)).transform.SetParent(profile.LanguageView.Prefab.transform, false);
        var title = Make<LanguageOverrideText>("Title", profile.transform);
        title.Setting = new Dictionary<SystemLanguage, string>
            { { SystemLanguage.Thai, "โปรไฟล์" }, { SystemLanguage.English, "Profile" }, { SystemLanguage.Chinese, "个人资料" } };
        On(review.PostButton, review.OpenPoster);
        On(review.ShareButton, review.ShareLocationToFacebook);
        On(poster.SubmitButton, poster.Post);
        On(poster.CancelButton, poster.Close);
        On(userReview.SendReplyButton, userReview.SubmitComment);
        On(profile.EditButton, profile.OpenEditProfile);
        On(profile.LogoutButton, profile.Logout);
        On(profile.EditView.SubmitButton, profile.EditView.Submit);
    }

    public static void BuildXR()
    {
        _made.Clear();
        var view = Make<ARView>();
        var selection = Make<ARSelectionModeDisplayer>();
        var marker = Make<CanvasUI>("ScanningMarker");
        var scanner = marker.gameObject.AddComponent<ScanMarkerDisplayer>();
        var loading = Make<LoadingScreen>("ScanningGPS");
        var gps = Make<GPSLocationView>();
        var display = Make<XRObjectDisplayer>();
        var camera = Make<Camera>("ARCamera");
        camera.gameObject.AddComponent<VuforiaBehaviour>();
        camera.gameObject.AddComponent<OriginalTransform>();
        Make<BackgroundPlaneBehaviour>(null, camera.transform);
        Make<LocationInput>();
        view.CameraGyroControl = camera.gameObject.AddComponent<GyroCamera>();
        view.CameraTouchControl = camera.gameObject.AddComponent<CameraWithTouchModule>();
        view.ARCamera = camera.transform;
        view.ModeSelection = selection;
        view.ScanningMarker = marker;
        loading.AnimationName = "Loading";
        display.LoadingAnimationState = "Loading";
        // The scene's image target; named after a site's key, it stands for that site's printed marker.
        Make<ImageTargetBehaviour>("Marker").gameObject.AddComponent<MarkerXR>();
        WireAll();
        display.LoadButton.gameObject.AddComponent<Image>();
        // The spinners turn on the loading buttons, which show only while loading.
        display.LoadAnimation.transform.SetParent(display.LoadButton.transform, false);
        display.LoadingCaptureAnimation.transform.SetParent(display.LoadingCaptureButton.transform, false);
        foreach (var button in new[] { display.LoadButton, display.StopButton, display.LoadingCaptureButton })
            button.gameObject.SetActive(false);
        scanner.MarkerDownloaderMask = view.DownloadMarkerMask;
        foreach (var go in new[] { view.DownloadMarkerMask, display.XRSpriteRender.gameObject, display.Ground, display.Water })
            go.SetActive(false);
        display.VideoPlane.enabled = false;
        Set(view, "_frontCameraRender", null, c => c.gameObject.SetActive(false));
        foreach (CanvasUI ui in new CanvasUI[] { marker, loading, gps, display })
            ui.Canvas.enabled = ui.GraphicRaycaster.enabled = false;
        On(selection.ScanGPSButton, view.ScanLocation);
        On(selection.PreviewGPSButton, view.ScanFakeLocation);
        On(selection.ScanMarkerButton, view.ScanMarker);
        On(selection.BackButton, view.BackToHomeScene);
        On(display.PlayButton, display.PlayAudio);
        On(display.StopButton, display.StopAudio);
        On(display.CaptureButton, display.Capture);
        display.ScreenshotManager.gameObject.AddComponent<LordaDex.Screenshot.RotateScreenshot>();
    }

    // ---- helpers the builders and tests share ----

    /// <summary>A new UI GameObject holding T (and what T requires), under the parent or at the root.</summary>
    public static T Make<T>(string name = null, Transform parent = null) where T : Component
    {
        var c = (T)NewChild(typeof(T), name ?? typeof(T).Name, parent);
        _made.Add(c);
        return c;
    }

    /// <summary>T added beside another component (on the same GameObject), wired with the others.</summary>
    public static T Add<T>(Component beside) where T : Component
    {
        var c = beside.gameObject.AddComponent<T>();
        _made.Add(c);
        return c;
    }

    /// <summary>An inactive template (a prefab asset) holding T, its references wired.</summary>
    public static T Prefab<T>() where T : Component => (T)Prefab(typeof(T), 0, new List<Type>());

    public static void WireAll()
    {
        foreach (var c in _made.ToArray()) Wire(c);
    }

    /// <summary>Fills every empty serialized reference of c: a component made by name of that exact type,
    /// else a child named after the field (a template for prefab fields), wired in turn.</summary>
    public static void Wire(Component c) => Wire(c, 0, new List<Type> { c.GetType() });

    /// <summary>Adds a listener as a button's OnClick list in the scene does.</summary>
    public static void On(Button button, UnityAction action) => button.onClick.AddListener(action);

    static void Set(Component c, string field, object value, Action<Component> then = null)
    {
        var f = Fields(c.GetType()).First(x => x.Name == field);
        if (value != null) f.SetValue(c, value);
        then?.Invoke((Component)f.GetValue(c));
    }

    static LanguageTemplate Template(TMP_InputField field, string th, string en, string cn) => new LanguageTemplate
    {
        Input_Field = field,
        LanguageString = new MultiLanguageString(th, en, cn),
        DB_Size = 36,
        Noto_Size = 30
    };

    static void Wire(Component c, int depth, List<Type> path)
    {
        foreach (var f in Fields(c.GetType()))
        {
            var t = f.FieldType;
            var value = f.GetValue(c);
            if (value is UnityEngine.Object o ? o != null : value != null)
                continue;
            if (t == typeof(string))
                f.SetValue(c, string.Empty);
            else if (t.IsArray)
                f.SetValue(c, Elements(c, f, t.GetElementType(), depth, path));
            else if (IsReference(t))
                f.SetValue(c, Reference(c, f, t, depth, path));
            else if (t.IsClass && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
                f.SetValue(c, Activator.CreateInstance(t));
        }
        Finish(c);
    }

    /// <summary>Array fields: 5 stars for a star bar, 3 of any other component, none of anything else.</summary>
    static Array Elements(Component owner, FieldInfo f, Type element, int depth, List<Type> path)
    {
        int count = !IsReference(element) || depth >= MaxDepth ? 0 : owner is StarRateBar ? 5 : 3;
        var array = Array.CreateInstance(element, count);
        for (int i = 0; i < count; i++)
            array.SetValue(Child(element, f.Name + i, owner.transform, depth, path), i);
        return array;
    }

    static object Reference(Component owner, FieldInfo f, Type t, int depth, List<Type> path)
    {
        var made = _made.FirstOrDefault(m => m != null && m.GetType() == t && m != owner);
        if (made != null)
            return made;
        t = Concrete(t, owner);
        if (t == null || depth >= MaxDepth || path.Contains(t))
            return null;
        if (IsPrefab(f))
            return Prefab(t, depth + 1, path);
        return Child(t, f.Name, owner.transform, depth, path);
    }

    static object Child(Type t, string name, Transform parent, int depth, List<Type> path)
    {
        var c = NewChild(t, name, parent);
        if (c is Component component && Own(t))
            Wire(component, depth + 1, new List<Type>(path) { t });
        return c is Transform tr && t == typeof(GameObject) ? tr.gameObject : c;
    }

    static object Prefab(Type t, int depth, List<Type> path)
    {
        var go = EngineHost.Prefab(new GameObject(t.Name, typeof(RectTransform)));
        var c = t == typeof(GameObject) ? (object)go : go.AddComponent(t);
        if (c is Component component && Own(t))
            Wire(component, depth, new List<Type>(path) { t });
        return c;
    }

    /// <summary>Returns the component, or the Transform for a GameObject or Transform field.</summary>
    static object NewChild(Type t, string name, Transform parent)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
            go.transform.SetParent(parent, false);
        return typeof(Transform).IsAssignableFrom(t) || t == typeof(GameObject) ? go.transform : go.AddComponent(t);
    }

    /// <summary>What the scene adds beside a component: a raycaster on every canvas screen, a button on
    /// clickable items, a reloader on site banners (their distance), star buttons that rate.</summary>
    static void Finish(Component c)
    {
        var go = c.gameObject;
        if (c is CanvasUI && go.GetComponent<GraphicRaycaster>() == null)
            go.AddComponent<GraphicRaycaster>();
        if ((c is LocationBanner || c is ReviewObject || c is ImageSlot) && go.GetComponent<Button>() == null)
            go.AddComponent<Button>();
        if (c is SWork.UnityUtility.IReload && go.GetComponent<SWork.UnityUtility.AutoReloadComponent>() == null)
            go.AddComponent<SWork.UnityUtility.AutoReloadComponent>();
        if (c is ARLocationButton)
        {
            go.AddComponent<Canvas>();
            var button = (Button)NewChild(typeof(Button), "Button", go.transform);
            NewChild(typeof(Text), "Text", button.transform);
        }
        if (c is StarRateBar bar)
            for (int i = 0; i < bar.Stars.Length; i++)
            {
                int star = i + 1;
                var button = bar.Stars[i].GetComponent<Button>() ?? bar.Stars[i].gameObject.AddComponent<Button>();
                button.onClick.AddListener(() => bar.SetCurrentValue(star));
            }
    }

    static bool IsReference(Type t) => typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject);

    /// <summary>Fields of the project's own classes are followed; of the engine's only an input field's texts, a dropdown's
    /// and a scroll view's content.</summary>
    static bool Own(Type t) => t.Assembly == typeof(MainController).Assembly
        || typeof(TMP_InputField).IsAssignableFrom(t) || typeof(InputField).IsAssignableFrom(t) || typeof(TMP_Dropdown).IsAssignableFrom(t)
        || typeof(ScrollRect).IsAssignableFrom(t);

    static Type Concrete(Type t, Component owner)
    {
        if (t == typeof(Graphic))
            return owner is TMP_InputField ? typeof(TextMeshProUGUI) : owner is InputField ? typeof(Text) : typeof(Image);
        if (t == typeof(TMP_Text))
            return typeof(TextMeshProUGUI);
        return t.IsAbstract ? null : t;
    }

    static bool IsPrefab(FieldInfo f) => f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0
        || f.Name.IndexOf("prototype", StringComparison.OrdinalIgnoreCase) >= 0
        || f.GetCustomAttribute<HeaderAttribute>()?.header == "Prefab";

    /// <summary>The fields a scene file holds: public or [SerializeField]/[OdinSerialize], not static, readonly or [NonSerialized].</summary>
    public static IEnumerable<FieldInfo> Fields(Type type)
    {
        for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsInitOnly && !f.IsNotSerialized && !f.Name.Contains('<') && f.Name != "targetGraphic"
                    && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || f.IsDefined(typeof(OdinSerializeAttribute))))
                    yield return f;
    }
}
