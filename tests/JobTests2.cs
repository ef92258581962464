/*
 * Drives the example player's scenes and developer components through the StandIn engine, touch,
 * device, marker and Vuforia hosts, one xUnit fact per job, then checks the visible UI, the
 * captured log or the database afterwards. Shared helpers load a scene and confirm it became
 * current, find components across every game object including inactive ones, read non-public
 * fields by reflection, build site JSON, and copy bundle content into Storage. Most facts run in
 * the same order: seed the database or storage, load a scene or add a component, press a button or
 * make a call, advance frames, and poll with RunUntil before asserting. Within a fact, later steps
 * build on state left by earlier ones, so the steps can't be reordered freely.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Firebase.Auth;
using Newtonsoft.Json.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Vuforia;
using Xunit;
using ZentaDex.UI;

/// <summary>Jobs J17-J28: the example player's scenes, the job's button or call, frames, and what the user or the store sees.</summary>
public class JobTests2 : StandInTest
{
    /// <summary>
    /// Storage bucket name passed to StandInData.StorageFile, so every seeded file lands under this
    /// bucket's paths.
    /// </summary>
    const string Bucket = "example-project.appspot.com";

    /// <summary>
    /// Loads a scene by name, advances three frames, then asserts the host reports that scene as
    /// current, so a misspelt or unloadable scene fails here rather than in a later assertion.
    /// </summary>
    static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        EngineHost.Frames(3);
        Assert.Equal(scene, EngineHost.CurrentScene);
    }

    /// <summary>A component of the live scene (active or not), or of a given filter.</summary>
    static T Find<T>(Func<T, bool> where = null) where T : Component =>
        EngineHost.AllGameObjects().SelectMany(g => g.GetComponents<T>()).First(c => where == null || where(c));

    /// <summary>
    /// Reads a field by name through reflection, whether instance or static, public or not. Pass
    /// type when the field is declared on a base class, because GetField on the runtime type
    /// doesn't return a base class's private fields. A wrong name makes GetField return null, so
    /// the call throws NullReferenceException; a wrong T throws InvalidCastException.
    /// </summary>
    static T Field<T>(object o, string name, Type type = null) =>
        (T)(type ?? o.GetType()).GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);

    /// <summary>A developer component on a GameObject of its own, wired and woken as the player's "add" command does.</summary>
    static T Add<T>() where T : Component
    {
        // The RectTransform is added up front so UI components that read their rect transform, as
        // the keyboard fact does, have one.
        var go = new GameObject(typeof(T).Name, typeof(RectTransform));
        // In Unity, AddComponent on an inactive object defers Awake and OnEnable, so the component
        // isn't woken before Scenes.Wire runs on it; activating it afterwards wakes it with the
        // wiring in place.
        go.SetActive(false);
        var c = go.AddComponent<T>();
        Scenes.Wire(c);
        go.SetActive(true);
        return c;
    }

    /// <summary>
    /// Builds one site's JSON in single-quoted form, with the same text under all three language
    /// keys. Only lat and lon go through FormattableString.Invariant, so a comma-decimal culture
    /// can't write 13,75. totals is pasted raw before the closing brace and must start with a
    /// comma. Example: Site("Wat", 13, 100) ends in
    /// 'geocoordinate':{'latitude':13,'longitude':100},'range':500}.
    /// </summary>
    static string Site(string name, double lat, double lon, string totals = "") =>
        $"{{'category':'temple','name':{{'th':'{name}','en':'{name}','cn':'{name}'}},'description':{{'th':'d','en':'d','cn':'d'}}," +
        $"'image_urls':'','contact':{{'description':'c','phone':'021234567','url':'http://site.example'}}," +
        FormattableString.Invariant($"'geocoordinate':{{'latitude':{lat},'longitude':{lon}}},'range':500{totals}}}");

    /// <summary>The test bundle (tests/Data) with its video, and the README run's Thai narration, put in the Storage stand-in where the bundle list points.</summary>
    static void SeedXRContent()
    {
        // Source paths are resolved from one level above Resources.Root, from which tests and
        // example are reached.
        string repo = Path.Combine(Resources.Root, "..");
        // File.Copy without overwrite throws IOException if the target already exists, so this can
        // run only once per fact.
        File.Copy(Path.Combine(repo, "tests", "Data", "xrmode.json"), StandInData.StorageFile(Bucket, "xrmode"));
        File.Copy(Path.Combine(repo, "tests", "Data", "Video.mp4"), StandInData.StorageFile(Bucket, "xrcontent/Video.mp4"));
        File.Copy(Path.Combine(repo, "example", "Player", "narration_th.wav"), StandInData.StorageFile(Bucket, "xrcontent/narration_th.wav"));
    }

    /// <summary>
    /// Starts account creation on the default Firebase Auth instance and polls until the task
    /// completes. task.Result rethrows, wrapped in AggregateException, when creation failed (for
    /// example on a duplicate email); otherwise it gives the new user's id.
    /// </summary>
    static string CreateAccount(string email, string password)
    {
        var task = FirebaseAuth.DefaultInstance.CreateUserWithEmailAndPasswordAsync(email, password);
        RunUntil(() => task.IsCompleted);
        return task.Result.UserId;
    }

    /// <summary>
    /// True when any captured log line contains the text as a substring, so a short word also
    /// matches longer lines; lines from earlier in the fact count unless the log was cleared.
    /// </summary>
    static bool Logged(string text) => EngineHost.Log.Any(l => l.Contains(text));

    [Fact]
    public void J17_Notification_FadesInStaysFadesOutAndIsReturned()
    {
        Load("Main");
        // Two pushes in the same frame; the assertion below expects them shown in push order.
        NotificationSystem.Instance.PushNotification("Saved");
        NotificationSystem.Instance.PushNotification("Posted");
        EngineHost.Frame();
        var shown = Shown();
        Assert.Equal(new[] { "Saved", "Posted" }, shown.Select(n => n.Text.text));
        var note = shown[1];
        // After one frame the second toast is only partway through its fade-in, so alpha sits
        // between 0.01 and 0.5.
        Assert.InRange(note.CanvasGroup.alpha, 0.01f, 0.5f);
        // Thirty more frames reach full opacity; 45 after that the toast has begun to fade out but
        // isn't gone.
        EngineHost.Frames(30);
        Assert.Equal(1f, note.CanvasGroup.alpha);
        EngineHost.Frames(45);
        Assert.InRange(note.CanvasGroup.alpha, 0.01f, 0.99f);
        // Allows up to 60 frames for every toast to deactivate. A returned toast also has its text
        // cleared.
        RunUntil(() => Shown().Count == 0, 60);
        Assert.Equal(string.Empty, note.Text.text);

        // A returned toast is used again and drawn on top of the others.
        NotificationSystem.Instance.PushNotification("Again");
        EngineHost.Frame();
        var again = Shown().Single().transform;
        // The reused toast must be its parent's last child, because Unity UI draws later siblings
        // above earlier ones.
        Assert.Same(again, again.parent.GetChild(again.parent.childCount - 1));
    }

    /// <summary>
    /// Notifications whose objects are active in the hierarchy, in AllGameObjects order. Returned
    /// toasts are inactive and drop out, so a count of 0 means all were returned.
    /// </summary>
    static List<NotificationObject> Shown() => EngineHost.AllGameObjects().Select(g => g.GetComponent<NotificationObject>())
        .Where(n => n != null && n.gameObject.activeInHierarchy).ToList();

    [Fact]
    public void J18_ImageViewer_OpensPinchZoomsAndDoubleTapTogglesFitAndExpand()
    {
        // A 2x1 picture; once loaded, its texture name Wide identifies it.
        string picture = Path.Combine(Resources.Root, "..", "tests", "Data", "Wide.png");   // 2x1
        // The empty image_urls that Site writes is replaced with this picture's path, so the
        // site's gallery holds this one picture.
        SeedDatabase("{'locations':{'L1':" + Site("Wat", 13, 100).Replace("'image_urls':''", "'image_urls':'" + picture + "'") + "}}");
        Load("Main");
        // The site list is read only once the location system reports ready; Single fails if the
        // seed produced more or fewer sites.
        RunUntil(() => Core.System.LocationSystem.Instance.IsReady());
        LocationReviewController.Controller.Open(Await(Core.System.LocationSystem.Instance.GetLocationList()).Single());
        EngineHost.Frames(10);
        Find<LocationReviewView>().Post.PostImages.Content.GetComponentInChildren<Button>().onClick.Invoke();   // the focused gallery picture
        var viewer = ImageViewerDisplayer.Instance;
        // _image and _content are private viewer fields, read by reflection.
        var image = Field<RawImageLoader>(viewer, "_image");
        RunUntil(() => image.Image.texture != null);
        Assert.True(Field<RectTransform>(viewer, "_content").gameObject.activeInHierarchy);
        Assert.Equal("Wide", image.Image.texture.name);

        // A pinch of 30 scales by 30 per second for one frame: with a delta time of 0.02 the scale
        // becomes 1 + 30 × 0.02 = 1.6.
        TouchHost.Pinch(30);
        Assert.Equal(1f + 30 * EngineHost.DeltaTime, image.transform.localScale.x, 3);
        // The first double tap returns the zoomed picture to fit (scale 1); after another frame, a
        // second double tap expands it beyond 1.5.
        TouchHost.DoubleTap(10, 10);
        Assert.Equal(Vector3.one, image.transform.localScale);
        EngineHost.Frame();
        TouchHost.DoubleTap(10, 10);
        Assert.True(image.transform.localScale.x > 1.5f, "expanded scale " + image.transform.localScale);
    }

    [Fact]
    public void J19_ARModeSelection_WarnsAndDisablesWhatTheDeviceLacks()
    {
        // The gyroscope isn't set before loading, and the warning is expected to name it along
        // with the GPS that is turned off here.
        DeviceHost.GpsOff();
        Load("XRScene");
        var selection = Find<ARSelectionModeDisplayer>();
        Assert.Contains("Gyroscope", selection.WarningText.text);
        Assert.Contains("GPS", selection.WarningText.text);
        // Both GPS-based modes are disabled outright, not only warned about.
        Assert.False(selection.ScanGPSButton.interactable);
        Assert.False(selection.PreviewGPSButton.interactable);

        // Enabling both sensors alone isn't checked; BackToScanModeSelection runs the check again.
        // Trim allows a warning left as whitespace.
        DeviceHost.SetGyro(true);
        DeviceHost.SetGps(13.75, 100.5);
        Find<ARView>().BackToScanModeSelection();
        Assert.Equal(string.Empty, selection.WarningText.text.Trim());
        Assert.True(selection.ScanGPSButton.interactable && selection.PreviewGPSButton.interactable);
    }

    /// <summary>Active tags' names in order of height (nearest lowest).</summary>
    static string[] Tags() => EngineHost.AllGameObjects().Select(g => g.GetComponent<ARLocationButton>())
        .Where(b => b != null && b.gameObject.activeInHierarchy && b.name.StartsWith("[Tag]"))
        .OrderBy(b => b.transform.position.y).Select(b => b.GetComponentInChildren<Text>().text).ToArray();

    /// <summary>
    /// Distances come from the seeded coordinates: North is 0.001° of latitude away, about 111 m;
    /// East is 0.003° of longitude at 13.75°, about 111,320 × 0.003 × cos 13.75° ≈ 324 m; Hill is
    /// hundreds of kilometres away.
    /// </summary>
    [Fact]
    public void J20_GpsScan_TagsSitesWithin500mByDistance_FixedPositionToo_TapShowsSite()
    {
        // Two sites ~330 m east and ~110 m north of the phone, one 700 km away beside the preview's fixed position.
        SeedDatabase("{'locations':{'E':" + Site("East", 13.75, 100.503) + ",'N':" + Site("North", 13.751, 100.5)
            + ",'H':" + Site("Hill", 19.1637, 99.9002) + "}}");
        SeedXRContent();
        DeviceHost.SetGyro(true);
        DeviceHost.SetGps(13.75, 100.5);
        Load("Main");
        Load("XRScene");
        var selection = Find<ARSelectionModeDisplayer>();

        // GPS scan from the phone's set position: only the two near sites are tagged, lowest
        // (nearest) first, so North precedes East.
        selection.ScanGPSButton.onClick.Invoke();
        RunUntil(() => Tags().Length > 0);
        Assert.Equal(new[] { "North", "East" }, Tags());
        // East is picked by its label text among active tags; its x offset from 10 is about the
        // 324 m worked out above, inside 300–340.
        var east = Find<ARLocationButton>(b => b.gameObject.activeInHierarchy && b.GetComponentInChildren<Text>().text == "East");
        // East lies along +x of the map (bearing 90°): x = 10 + cos(angle) * distance.
        Assert.InRange(east.transform.position.x - 10, 300, 340);

        // The preview uses a fixed position beside Hill, so the tag set changes to exactly Hill
        // and the near sites drop out.
        selection.PreviewGPSButton.onClick.Invoke();
        RunUntil(() => Tags().SequenceEqual(new[] { "Hill" }));

        // Tapping the only active tag's button opens that site, whose name then appears in the XR
        // display.
        Find<ARLocationButton>(b => b.gameObject.activeInHierarchy).GetComponentInChildren<Button>().onClick.Invoke();
        var display = Find<XRObjectDisplayer>();
        RunUntil(() => display.ObjectName.text == "Hill");
    }

    [Fact]
    public void J21_XRContent_VideoSpriteAndModel_WithNarrationInTheLanguage()
    {
        // Three sites at one point, keyed by the ids the bundle entries are looked up by below.
        SeedDatabase("{'locations':{'site-video':" + Site("Video", 13.75, 100.5) + ",'site-sprite':" + Site("Sprite", 13.75, 100.5)
            + ",'site-model':" + Site("Boat", 13.75, 100.5) + "}}");
        SeedXRContent();
        Load("XRScene");
        var display = Find<XRObjectDisplayer>();
        // ARController's shared controller picks which site's content the display shows.
        var ar = ControllerBase<ARController>.Controller;

        ar.ActiveXRObject("site-video");
        RunUntil(() => display.ObjectName.text == "Video");
        Assert.True(display.VideoPlane.enabled);
        Assert.True(display.VideoPlayer.isPlaying);
        display.PlayButton.onClick.Invoke();          // Thai (language code 0): narration_th
        RunUntil(() => display.AudioSource.isPlaying);
        Assert.Equal("narration_th", display.AudioSource.clip.name);
        Assert.True(display.StopButton.gameObject.activeSelf);

        ar.ActiveXRObject("site-sprite");
        Assert.False(display.AudioSource.isPlaying);  // the last site's narration stops with its content
        RunUntil(() => display.ObjectName.text == "Sprite");
        Assert.False(display.VideoPlane.enabled);
        var sprite = display.XRSpriteRender;
        Assert.True(sprite.gameObject.activeInHierarchy);
        // Clearing the log makes the index line read after the drag come from this drag, not from
        // earlier content.
        EngineHost.Log.Clear();
        TouchHost.TouchDown(0, 0, -270, 0);           // drag: 270° of 360 with 4 pictures shows picture 3
        TouchHost.Pinch(30);
        EngineHost.Frame();
        // Log.Last with the prefix takes the most recent index line.
        Assert.Equal("index = 3", EngineHost.Log.Last(l => l.StartsWith("index")));
        Assert.Equal(2f, Field<RawImage>(sprite, "TargetRender").transform.localScale.x, 3);

        MultiLanguageString.LanguageCode = 1;         // English narration is not stored: stays on Play
        ar.ActiveXRObject("site-model");
        RunUntil(() => display.ObjectName.text == "Boat");
        Assert.False(sprite.gameObject.activeInHierarchy);
        // A model without a ground requirement is shown with the water decorator.
        Assert.True(display.Water.activeSelf);
        Assert.Contains(EngineHost.AllGameObjects(), g => g.activeInHierarchy && g.GetComponent<ModelObject>() != null);
        display.PlayButton.onClick.Invoke();
        EngineHost.Frames(10);
        // With no narration in the chosen language, Play stays visible and no audio starts.
        Assert.True(display.PlayButton.gameObject.activeSelf);
        Assert.False(display.AudioSource.isPlaying);

        ((ModelData)XRBundleDatabase.Instance.Find("site-model")).Model.Require = ModelObject.RequireExtra.Ground;
        // Switching to the video and back makes the model open again, so the Ground requirement
        // set above takes effect.
        ar.ActiveXRObject("site-video");
        RunUntil(() => display.ObjectName.text == "Video");
        ar.ActiveXRObject("site-model");              // a model that stands on ground shows the ground, not the water
        RunUntil(() => display.ObjectName.text == "Boat");
        Assert.True(display.Ground.activeSelf);
        Assert.False(display.Water.activeSelf);

        display.Open(null);                           // no content: the name says so
        Assert.Equal("Not found", display.ObjectName.text);
        var boat = (ModelData)XRBundleDatabase.Instance.Find("site-model");
        var shown = boat.Model;
        boat.Model = null;                            // an entry without its model shows no decorator
        display.Open(new XRDataWrapper { ReferenceData = boat });
        Assert.False(display.Ground.activeSelf || display.Water.activeSelf);
        UnityEngine.Object.DestroyImmediate(shown.gameObject);   // the shown copy is gone: the entry's model is shown anew
        boat.Model = new GameObject("Raft").AddComponent<ModelObject>();
        display.Open(new XRDataWrapper { ReferenceData = boat });
        // Unity appends (Clone) to the names of instantiated copies, so Raft(Clone) shows the
        // entry now holds a fresh copy of the new model, and that copy is active.
        Assert.True(boat.Model.name == "Raft(Clone)" && boat.Model.gameObject.activeSelf);
    }

    [Fact]
    public void J22_MarkerScan_MarkerInViewShowsItsSite()
    {
        SeedDatabase("{'locations':{'site-video':" + Site("Video", 13.75, 100.5) + "}}");
        SeedXRContent();
        Load("XRScene");
        Find<ImageTargetBehaviour>().TrackableName = "site-video";   // the scene's marker, named after the site
        var display = Find<XRObjectDisplayer>();
        MarkerHost.Show("site-video");                // tracking is off until the marker mode starts
        EngineHost.Frames(10);
        // Checked against the site name only: a marker seen before scanning starts mustn't open
        // the site.
        Assert.NotEqual("Video", display.ObjectName.text);
        // Hiding it first makes the later Show a fresh detection once scanning is on.
        MarkerHost.Hide("site-video");

        Find<ARSelectionModeDisplayer>().ScanMarkerButton.onClick.Invoke();
        // The marker button opens the ScanningMarker panel before the marker is shown again.
        Assert.Equal(UIAbstraction.State.Open, Find<ARView>().ScanningMarker.GetState());
        MarkerHost.Show("site-video");
        RunUntil(() => display.ObjectName.text == "Video");
        Assert.True(display.VideoPlayer.isPlaying);
    }

    [Fact]
    public void J23_ARCamera_SwitchFrontBack_TapFocus_GyroAndTouchControl()
    {
        DeviceHost.SetGyro(true);
        Load("XRScene");
        var view = Find<ARView>();
        // _frontCameraRender is private and read by reflection; the first SwitchCamera shows it
        // facing front while Vuforia's camera stays off.
        var front = Field<WebcamRenderTexture>(view, "_frontCameraRender");
        view.SwitchCamera();
        Assert.True(front.gameObject.activeSelf && front.IsFrontFace);
        Assert.False(VuforiaHost.CameraStarted);
        // The texture is captured before the next switch so the assertion can check the old one
        // stopped.
        var frontTexture = Field<WebCamTexture>(front, "_cameraTexture");
        front.SwitchCamera();                         // the next webcam: the front one stops
        Assert.False(frontTexture.isPlaying);
        Assert.Equal("Back Camera", Field<WebCamTexture>(front, "_cameraTexture").deviceName);
        // Switching again hides the webcam render and hands the back camera to Vuforia with its
        // tracker running.
        view.SwitchCamera();
        Assert.False(front.gameObject.activeSelf);
        Assert.Equal("CAMERA_BACK", VuforiaHost.CameraDirection);
        Assert.True(VuforiaHost.CameraStarted && VuforiaHost.TrackerActive);

        // A tap sets continuous autofocus while the host supports it; once it's reported
        // unsupported, the next tap falls back to trigger autofocus.
        TouchHost.Tap(500, 900);
        Assert.Equal("FOCUS_MODE_CONTINUOUSAUTO", VuforiaHost.FocusMode);
        VuforiaHost.SupportFocusMode("FOCUS_MODE_CONTINUOUSAUTO", false);
        TouchHost.Tap(500, 900);
        Assert.Equal("FOCUS_MODE_TRIGGERAUTO", VuforiaHost.FocusMode);

        var camera = view.ARCamera;
        // Mode selection is closed before the GPS preview is started.
        view.ModeSelection.Close();
        Find<ARSelectionModeDisplayer>().PreviewGPSButton.onClick.Invoke();
        EngineHost.Frame();
        // With the phone flat the camera's forward vector points straight down, y = -1 to two
        // decimals.
        Assert.Equal(-1f, (camera.localRotation * Vector3.forward).y, 2);   // phone flat: looking down
        // Tilting the attitude by 90 raises the view so forward.y climbs above -0.2.
        DeviceHost.SetAttitude(90, 0, 0);
        EngineHost.Frame();
        Assert.True((camera.localRotation * Vector3.forward).y > -0.2f, "camera still looks down");

        // Marker scanning resets the camera rotation to identity, after which touch drags steer
        // it.
        view.ScanMarker();
        Assert.Equal(Quaternion.identity, camera.localRotation);
        TouchHost.TouchDown(0, 0, 100, 0);
        EngineHost.Frame();
        // A 100-pixel drag turns the camera by 100 × Speed degrees about the vertical, so
        // forward.x is the sine of that angle; with a Speed of 0.5 that is sin 50° ≈ 0.766.
        Assert.Equal(Math.Sin(100 * view.CameraTouchControl.Speed * Math.PI / 180), (camera.localRotation * Vector3.forward).x, 2);
    }

    [Fact]
    public void J24_Capture_SavesRotatedScreenshot()
    {
        Load("XRScene");
        var display = Find<XRObjectDisplayer>();
        display.CaptureButton.onClick.Invoke();
        // PathOf with a dummy file name x, with its last character cut off, yields the screenshots
        // folder ending in its separator.
        var files = Directory.GetFiles(StandInData.PathOf("screenshots", "x")[..^1], "*.png");
        Assert.Single(files);
        // The 2x2 size is temporary; LoadImage resizes the texture to the PNG's own size.
        var shot = new Texture2D(2, 2);
        shot.LoadImage(File.ReadAllBytes(files[0]));
        // Width and height swap: the rotated screenshot is Screen.height wide and Screen.width
        // tall.
        Assert.Equal((Screen.height, Screen.width), (shot.width, shot.height));
        // The capture button is shown again after the capture.
        Assert.True(display.CaptureButton.gameObject.activeSelf);
        Assert.True(Logged("Screenshot rotated"));
    }

    [Fact]
    public void J25_SiteEditor_AddsSite_ResetsTotals_SignsOut()
    {
        // The existing site carries non-zero totals (reviewcount 2, fivestar 1) so the reset
        // further down can be seen.
        SeedDatabase("{'locations':{'L1':" + Site("Old", 13, 100, ",'reviewproperty':{'reviewcount':2,'reviewsum':9,'reviewstar':4.5,'fivestar':1,'fourstar':1,'threestar':0,'twostar':0,'onestar':0}") + "}}");
        CreateAccount("staff@mail.test", "secret12");
        var editor = Add<LcoationEditor>();
        EngineHost.Frame();
        editor._name.text = "Wat Arun";
        editor._description.text = "Temple of Dawn";
        // Texts use dot decimals, while the culture is switched to de-DE below.
        editor._range.text = "250.5";
        editor.lat.text = "13.7437";
        editor.logt.text = "100.4889";
        editor.cat = Category.special;
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");   // a comma-decimal device
        // The culture is restored in finally so a throwing AddButton can't leave de-DE for later
        // steps. The assertions below expect 250.5 and 13.7437 read from the dotted texts despite
        // de-DE.
        try { editor.AddButton(); } finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
        RunUntil(() => ((JObject)DatabaseAt("locations")).Count == 2);
        // The added site's key is whichever key isn't L1.
        var key = ((JObject)DatabaseAt("locations")).Properties().Single(p => p.Name != "L1").Name;
        // A new site's review totals appear separately, so this waits up to 30 for reviewproperty
        // before reading it.
        RunUntil(() => DatabaseAt($"locations/{key}/reviewproperty") != null, 30);
        Assert.Equal(0, (int)DatabaseAt($"locations/{key}/reviewproperty/reviewcount"));
        Await(Core.System.ReviewSystem.Instance.SubmitUserReview(key, "u1", "Calm", 4, null));   // the new site takes reviews
        // A 4-star review raises fourstar from 0 to 1 on the new site.
        RunUntil(() => (int)DatabaseAt($"locations/{key}/reviewproperty/fourstar") == 1);
        var site = DatabaseAt("locations/" + key);
        Assert.Equal("Wat Arun", (string)site["name"]["th"]);
        Assert.Equal("special", (string)site["category"]);
        Assert.Equal(250.5, (double)site["range"]);
        Assert.Equal(13.7437, (double)site["geocoordinate"]["latitude"], 4);

        // All sites are fetched through the callback and handed to SetDefaultDB, which is expected
        // to zero every site's totals, including L1's reviewcount of 2 and fivestar of 1.
        var sites = AwaitCallback<List<Location>>(cb => DatabaseHandler.Instance.GetLocation(cb));
        DatabaseHandler.Instance.SetDefaultDB(sites);
        RunUntil(() => (int)DatabaseAt("locations/L1/reviewproperty/reviewcount") == 0);
        Assert.Equal(0, (int)DatabaseAt("locations/L1/reviewproperty/fivestar"));

        // Signing out is expected to move to Login_Scene_New within three frames and leave no
        // Firebase user.
        editor.Signout();
        EngineHost.Frames(3);
        Assert.Equal("Login_Scene_New", EngineHost.CurrentScene);
        Assert.Null(FirebaseAuth.DefaultInstance.CurrentUser);
    }

    [Fact]
    public void J26_DatabaseTestScreen_EveryButtonOnFirstSiteReviewAndComment()
    {
        // The screen's DeleteComment names these keys.
        const string L = "-LRfl9NQyBYIsy0qnB-4", R = "-LSPd4fxsS_kXSTKQBwF", C = "-LSTCqXqaRZi0aLg2Mqe";
        // The seeded review's key R also serves as its userID, and the comment sits under location
        // L and review R.
        SeedDatabase("{'locations':{'" + L + "':" + Site("Wat", 13, 100, ",'reviewproperty':{'reviewcount':1,'reviewsum':4,'reviewstar':4,'fivestar':0,'fourstar':1,'threestar':0,'twostar':0,'onestar':0}") + "}," +
            "'reviews':{'" + L + "':{'" + R + "':{'userID':'" + R + "','star':4,'text':'Lovely','timestamp':'2024-05-01T10:00:00'}}}," +
            "'comments':{'" + L + "':{'" + R + "':{'" + C + "':{'userID':'u9','text':'Agreed','timestamp':'2024-05-02T10:00:00','is_ban':false}}}}," +
            "'users':{'u1':{'uid':'u1','displayName':'Som','email':'som@mail.test'}}}");
        SignIn(new User { UID = "u1", DisplayName = "Som", Email = "som@mail.test" });
        var screen = Add<TestNewScene>();
        // The screen's private _location list fills asynchronously; each button below needs it.
        RunUntil(() => Field<List<Location>>(screen, "_location") != null);

        screen.GetReview();
        RunUntil(() => Logged("Lovely"));
        screen.GetComment();
        RunUntil(() => Logged("Agreed"));
        screen.PushReview();
        // PushReview adds a second review under L and raises reviewcount from 1 to 2.
        RunUntil(() => ((JObject)DatabaseAt("reviews/" + L)).Count == 2 && (int)DatabaseAt($"locations/{L}/reviewproperty/reviewcount") == 2);
        screen.PushComment();
        RunUntil(() => ((JObject)DatabaseAt($"comments/{L}/{R}")).Count == 2);
        screen.EditReview();
        RunUntil(() => (string)DatabaseAt($"reviews/{L}/{R}/text") == "Edit");
        screen.EditComment();
        // The null-conditional keeps polling from throwing while the text is missing.
        RunUntil(() => ((string)DatabaseAt($"comments/{L}/{R}/{C}/text"))?.StartsWith("Edit comment : ") == true);
        screen.BanComment();
        // The nullable cast lets polling read a missing flag as null instead of throwing.
        RunUntil(() => (bool?)DatabaseAt($"comments/{L}/{R}/{C}/is_ban") == true);
        screen.EditUser();
        RunUntil(() => (string)DatabaseAt("users/u1/displayName") == "Edit Display Name");
        RunUntil(() => Logged("New User : u1"));
        // Deleting the review afterwards drops reviewcount from 2 back to 1.
        screen.DeleteComment();
        RunUntil(() => DatabaseAt($"comments/{L}/{R}/{C}") == null);
        screen.DeleteReview();
        RunUntil(() => DatabaseAt($"reviews/{L}/{R}") == null && (int)DatabaseAt($"locations/{L}/reviewproperty/reviewcount") == 1);
    }

    [Fact]
    public void J27_DeveloperComponents_CreateLoginGetAndAdd()
    {
        SeedDatabase("{'locations':{'L1':" + Site("Wat", 13, 100, ",'reviewproperty':{'reviewcount':0,'reviewsum':0,'reviewstar':0,'fivestar':0,'fourstar':0,'threestar':0,'twostar':0,'onestar':0}") + "}}");
        var create = Add<CreateUser>();
        create.Email = "dev@mail.test";
        create.Password = "secret12";
        create.Create();
        RunUntil(() => Logged("Complete task"));
        // Creation leaves the new account as Firebase's current user, whose id then keys the users
        // entry.
        string uid = FirebaseAuth.DefaultInstance.CurrentUser.UserId;
        Assert.Equal("dev@mail.test", (string)DatabaseAt($"users/{uid}/email"));
        // Both the app user and the Firebase session are cleared so Login must sign in again.
        SignIn(null);
        FirebaseAuth.DefaultInstance.SignOut();
        create.Login();
        // The null-conditional covers the time before User.Instance is set.
        RunUntil(() => User.Instance?.UID == uid);
        Assert.True(Logged("logged in dev@mail.test"));

        var getUser = Add<GetUser>();
        getUser.UserId.text = uid;
        EngineHost.Log.Clear();
        getUser.Get();
        // Log.Contains needs a whole line equal to uid, unlike Logged's substring check, and the
        // log was cleared just before.
        RunUntil(() => EngineHost.Log.Contains(uid));
        Add<GetLocation>().Get();
        // One site is seeded, so the count is 1.
        RunUntil(() => Logged("Get location success count :1"));

        var addUser = Add<AddUser>();
        addUser.Uid.text = "u2";
        addUser.Email.text = "two@mail.test";
        addUser.DisplayName.text = "Two";
        addUser.AccessToken.text = "token";
        addUser.Add();
        RunUntil(() => (string)DatabaseAt("users/u2/email") == "two@mail.test");
        Assert.Equal("Two", (string)DatabaseAt("users/u2/displayName"));

        var addReview = Add<AddReview>();
        addReview.LocationID.text = "L1";
        addReview.ReviewText.text = "Quiet";
        addReview.UserId.text = "u2";
        // maxValue is raised first because a Unity Slider clamps value to its range, which by
        // default tops out at 1; setting 4 first would store 1.
        addReview.Star.maxValue = 5;
        addReview.Star.value = 4;
        addReview.Add();
        RunUntil(() => (int?)DatabaseAt("reviews/L1/u2/star") == 4);
        Assert.Equal("Quiet", (string)DatabaseAt("reviews/L1/u2/text"));

        var addComment = Add<AddComment>();
        addComment.LocationID.text = "L1";
        // ReviewId is u2 because the review above is stored under its user id, at reviews/L1/u2.
        addComment.ReviewId.text = "u2";
        addComment.CommentText.text = "So true";
        addComment.UserId.text = uid;
        addComment.Add();
        // The as-cast and null-conditional give null while the node is absent; a count of 1 means
        // one comment was pushed under its own key.
        RunUntil(() => (DatabaseAt("comments/L1/u2") as JObject)?.Count == 1);
        Assert.Equal("So true", (string)((JObject)DatabaseAt("comments/L1/u2")).Properties().Single().Value["text"]);
    }

    [Fact]
    public void J27_TestKeysAndDummyUser()
    {
        var dummy = Add<InitializeDumbUser>();
        // The dummy UID is already set as Add activates the component, before any frame runs.
        Assert.Equal("TEST_TEST_USER_ACCOUNT_ID_USER_ID", User.Instance.UID);
        EngineHost.Frame();
        // After a frame, the component's CurrentTestID matches that UID.
        Assert.Equal(User.Instance.UID, dummy.CurrentTestID);

        CreateAccount("tester@mail.example", "YOUR_PASSWORD");
        // Signing out makes any later current user come from TestAuth, not from account creation.
        FirebaseAuth.DefaultInstance.SignOut();
        Add<TestAuth>();
        // The up-arrow key is expected to load Login_Scene and then sign in the account created
        // above, waiting up to 30.
        DeviceHost.Key("UpArrow");
        EngineHost.Frames(3);
        Assert.Equal("Login_Scene", EngineHost.CurrentScene);
        RunUntil(() => FirebaseAuth.DefaultInstance.CurrentUser?.Email == "tester@mail.example", 30);
    }

    [Fact]
    public void J28_InputComponents_KeyboardPlayerInputLocation()
    {
        var keyboard = Add<MobileInputKeyboard>();
        keyboard.ShowDeviceKeyboard();
        EngineHost.Frame();
        Assert.True(TouchScreenKeyboard.visible);
        // While the device keyboard shows, the component's anchored y matches the keyboard area's
        // y.
        Assert.Equal(TouchScreenKeyboard.area.y, keyboard.rectTransform().anchoredPosition.y);
        DeviceHost.KeyboardDone();
        EngineHost.Frame();
        // Once the keyboard is done, the anchored y returns to 0.
        Assert.Equal(0f, keyboard.rectTransform().anchoredPosition.y);

        var moves = new List<Vector3>();
        // Zero vectors are filtered out, so frames without movement don't add entries.
        Add<PlayerInput>().InputEvent += v => { if (v != Vector3.zero) moves.Add(v); };
        // The first touch yields no movement; each drag then reports its own delta, (30, -10) and
        // (20, -10).
        DeviceHost.Touch(100, 100);
        EngineHost.Frame();
        DeviceHost.Drag(130, 90, 30, -10);
        EngineHost.Frame();
        DeviceHost.Drag(150, 80, 20, -10);
        EngineHost.Frame();
        Assert.Equal(new[] { new Vector3(30, -10, 0), new Vector3(20, -10, 0) }, moves);

        var location = Add<LocationInput>();
        ICoordinate changed = null;
        location.LocationChangeEvent += c => changed = c;
        DeviceHost.SetGps(13.75, 100.5);
        // Allows up to 120 for the first location change to arrive.
        RunUntil(() => changed != null, 120);
        // Float coordinates are compared to three decimals; Longtitude is the member's name as
        // declared.
        Assert.Equal(13.75f, location.LastPosition.Latitude, 3);
        Assert.Equal(100.5f, changed.Longtitude, 3);
    }

    [Fact]
    public void J28_DisplayComponents_DoWhatTheirCodeSays()
    {
        var alternate = Add<AlternateRawImage>();
        // With SwitchNull set and no texture on Base, Base is hidden and Alternative is shown.
        alternate.SwitchNull = true;
        EngineHost.Frame();
        Assert.False(alternate.Base.enabled);
        Assert.True(alternate.Alternative.enabled);
        // Giving Base a texture flips the two back on the next frame.
        alternate.Base.texture = new Texture2D(2, 2);
        EngineHost.Frame();
        Assert.True(alternate.Base.enabled && !alternate.Alternative.enabled);

        var stars = Add<StarRateProgression>();
        // The image is made Filled so fillAmount is what draws the progress.
        stars.Progressbar.ProgressionImage.type = Image.Type.Filled;
        stars.T_Value = 0.6f;
        EngineHost.Frame();
        Assert.Equal(0.6f, stars.Progressbar.ProgressionImage.fillAmount, 3);

        var dropdown = Add<DropdownListContent>();
        dropdown.Hide();
        Assert.False(dropdown.gameObject.activeSelf);
        dropdown.Show();
        Assert.True(dropdown.gameObject.activeSelf);

        var observer = Add<ObservationContentScrollRect>();
        // A fresh ScrollRect has no content, so one is assigned before the observer reads its
        // position.
        observer.TargetRect.content = new GameObject("Content", typeof(RectTransform)).GetComponent<RectTransform>();
        observer.TargetRect.content.anchoredPosition = new Vector2(0, 240);
        var seen = Vector2.zero;
        observer.ContentMoveEvent += p => seen = p;
        EngineHost.Frame();
        Assert.Equal(new Vector2(0, 240), seen);

        var frameRate = Add<TargetFrameRateSetup>();
        // 59.9 becomes 59: the rate is truncated, not rounded.
        frameRate.SetFrameRate(59.9f);
        Assert.Equal(59, Application.targetFrameRate);
    }

    [Fact]
    public void J28_ObjectCreation_CreatesTheBundlesObjects()
    {
        Add<ObjectCreation>();                        // no bundle in Storage: nothing is created, nothing fails
        RunUntil(() => Logged("Bundle is null ? True"));
        EngineHost.Frame();
        Assert.False(Logged("NullReferenceException"));
        SeedXRContent();
        // After Storage is seeded, a second component finds the bundle and creates its model.
        Add<ObjectCreation>();
        RunUntil(() => Logged("Create -> Boat(Clone)"));
        Assert.Contains(EngineHost.AllGameObjects(), g => g.name == "Boat(Clone)" && g.activeInHierarchy && g.GetComponent<ModelObject>() != null);
    }
}
