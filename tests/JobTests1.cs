/*
 * Runs the app's jobs end to end on its real scenes: each test seeds the database, from Sites or
 * its own JSON, loads a scene, finds components with Get and acts on them by direct calls, by
 * Click or by Tap on a label's text. It then waits with RunUntil for a database path, screen text,
 * a popup, a log line or an animator state. Shared state passes between steps: the seeded
 * database, the signed-in User.Instance, EngineHost.Log, the Outbox of sent mails and texts, and
 * files placed in Dir. The database must be seeded before Main loads, because LocationSystem reads
 * the site list while that scene starts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Core.System;
using Firebase.Auth;
using Newtonsoft.Json.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs J1 to J16 from their start, on the scenes of the example player.</summary>
public class JobTests1 : StandInTest
{
    /// <summary>
    /// Three sites, two users, one 4-star review by u1 on siteA and one comment c1 by u2 on that
    /// review. siteA's totals (count 1, sum 4, fourstar 1) match that one review, and siteB and
    /// siteC start at zero. Later tests build on these counts: J12 expects reviewcount 2 once u2
    /// posts, and J14 expects two comments after one reply. Keys are unquoted and strings
    /// single-quoted, a form that Json.NET's parser accepts.
    /// </summary>
    const string Sites = @"{
      locations: {
        siteA: { category: 'temple', name: { th: 'Wat Arun', en: 'Wat Arun', cn: 'Wat Arun' },
          description: { th: 'Temple of Dawn', en: 'Temple of Dawn', cn: 'Temple of Dawn' }, image_urls: '',
          contact: { description: 'By the river', phone: '021234567', url: 'https://watarun.example' }, range: 500,
          geocoordinate: { latitude: 13.7437, longitude: 100.4889 },
          reviewproperty: { reviewcount: 1, reviewsum: 4, reviewstar: 4, fivestar: 0, fourstar: 1, threestar: 0, twostar: 0, onestar: 0 } },
        siteB: { category: 'temple', name: { th: 'Wat Pho', en: 'Wat Pho', cn: 'Wat Pho' },
          description: { th: 'Reclining Buddha', en: 'Reclining Buddha', cn: 'Reclining Buddha' }, image_urls: '',
          contact: { description: '-', phone: '-', url: '-' }, range: 500, geocoordinate: { latitude: 13.7465, longitude: 100.4927 },
          reviewproperty: { reviewcount: 0, reviewsum: 0, reviewstar: 0, fivestar: 0, fourstar: 0, threestar: 0, twostar: 0, onestar: 0 } },
        siteC: { category: 'special', name: { th: 'Asiatique', en: 'Asiatique', cn: 'Asiatique' },
          description: { th: 'Night market', en: 'Night market', cn: 'Night market' }, image_urls: '',
          contact: { description: '-', phone: '-', url: '-' }, range: 500, geocoordinate: { latitude: 13.7046, longitude: 100.5030 },
          reviewproperty: { reviewcount: 0, reviewsum: 0, reviewstar: 0, fivestar: 0, fourstar: 0, threestar: 0, twostar: 0, onestar: 0 } } },
      users: {
        u1: { displayName: 'Malee', name: 'Malee', surName: 'Sukjai', email: 'malee@mail.test', call: '', avatarUrl: '' },
        u2: { displayName: 'Niran', name: 'Niran', surName: 'Dee', email: 'niran@mail.test', call: '', avatarUrl: '' } },
      reviews: { siteA: { u1: { star: 4, text: 'Lovely at sunset', timestamp: '2024-01-02T10:00:00Z', userID: 'u1' } } },
      comments: { siteA: { u1: { c1: { userID: 'u2', text: 'Agreed!', timestamp: '2024-01-03T10:00:00Z', is_ban: false } } } }
    }";

    // ---- helpers ----

    static void Load(string scene, int frames = 30)
    {
        // Waits for the scene switch, then runs extra frames so the scene's own start-up work can
        // run; J1 passes 0 so that its own waits watch the start-up from the first frame.
        SceneManager.LoadScene(scene);
        RunUntil(() => EngineHost.CurrentScene == scene);
        EngineHost.Frames(frames);
    }

    /// <summary>The sites and users above, the user signed in, and the Main scene open.</summary>
    static void OpenMainAs(string uid)
    {
        // Seeded before the sign-in and the scene load, so the records parsed here and the site
        // list Main reads come from this data.
        SeedDatabase(Sites);
        // A null uid leaves Main signed out, as J11 needs.
        if (uid != null)
        {
            // ParseUser gets only the record, so the key under users is set as the UID afterwards.
            var user = DatabaseHandler.ParseUser((JObject)DatabaseAt("users/" + uid));
            user.UID = uid;
            SignIn(user);
        }
        Load("Main");
        // Tests that follow look sites up through Site(), which needs the loaded list.
        RunUntil(() => LocationSystem.Instance.IsReady());
    }

    /// <summary>
    /// Searches all objects, active or not, and returns the first match; First throws when the
    /// scene holds none.
    /// </summary>
    static T Get<T>() where T : Component =>
        EngineHost.AllGameObjects().Select(g => g.GetComponent<T>()).First(c => c != null);

    /// <summary>What the screen shows (the example player's "screen" command).</summary>
    static string Screen()
    {
        // Commands.Screen prints what is shown, so Console.Out is swapped for a writer to capture
        // it; the finally restores the console even if the command throws.
        var w = new StringWriter();
        var o = Console.Out;
        Console.SetOut(w);
        try { Commands.Screen(); } finally { Console.SetOut(o); }
        return w.ToString();
    }

    /// <summary>
    /// Re-renders the whole screen on each call, so RunUntil(() =&gt; Shows(...)) polls the current
    /// state.
    /// </summary>
    static bool Shows(string text) => Screen().Contains(text);

    /// <summary>Taps the visible item showing this text (its nearest button).</summary>
    static void Tap(string text)
    {
        // Only active objects count, and a legacy Text or a TMP_Text must equal the text exactly;
        // the walk then climbs the parents to the first Button.
        var label = EngineHost.AllGameObjects().Where(g => g.activeInHierarchy)
            .SelectMany(g => g.GetComponents<Component>())
            .First(c => (c as Text)?.text == text || (c as TMP_Text)?.text == text);
        var t = label.transform;
        while (t.GetComponent<Button>() == null) t = t.parent;
        // The frame after the click lets the handlers' UI changes take effect before the test
        // reads them.
        t.GetComponent<Button>().onClick.Invoke();
        EngineHost.Frame();
    }

    static void Click(Button b)
    {
        // Invoking onClick calls the listeners directly, whatever the button's interactable flag;
        // one frame then follows.
        b.onClick.Invoke();
        EngineHost.Frame();
    }

    /// <summary>
    /// Matches a substring of any line logged so far, so earlier lines from the same test also
    /// count.
    /// </summary>
    static bool Logged(string part) => EngineHost.Log.Any(l => l.Contains(part));

    /// <summary>
    /// A picture that exists, used as the gallery pick that uploads; missing.png under Dir serves
    /// as the pick that fails.
    /// </summary>
    static string Picture => Path.Combine(Repo, "Resources", "Images", "Blank.png");

    static string Repo
    {
        get
        {
            // Climbs from the test binaries' folder to the first folder holding Resources.
            var d = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(d.FullName, "Resources"))) d = d.Parent;
            return d.FullName;
        }
    }

    /// <summary>The picture at this URL was uploaded to the storage (a file in the data folder).</summary>
    void Uploaded(string url)
    {
        // Maps the stored URL back to its local file, which must exist under Dir; the URL is the
        // failure message.
        var file = StandInData.LocalFileOf(url);
        Assert.True(file != null && file.StartsWith(Dir) && File.Exists(file), url);
    }

    /// <summary>
    /// Completion also covers a faulted or cancelled task, so this wait does not check the result.
    /// </summary>
    static void Wait(Task t) => RunUntil(() => t.IsCompleted);

    /// <summary>An e-mail account with its verification mail sent, signed out afterwards.</summary>
    static string Account(string email)
    {
        // Creating the account signs it in, so CurrentUser is the new user here; signing out
        // afterwards lets the login scene start signed out with an unverified address.
        Wait(FirebaseAuth.DefaultInstance.CreateUserWithEmailAndPasswordAsync(email, "secret12"));
        string uid = FirebaseAuth.DefaultInstance.CurrentUser.UserId;
        Wait(FirebaseAuth.DefaultInstance.CurrentUser.SendEmailVerificationAsync());
        FirebaseAuth.DefaultInstance.SignOut();
        return uid;
    }

    /// <summary>
    /// Uses the loaded list and matches on GetIdentify, so it needs LocationSystem to have its
    /// sites.
    /// </summary>
    static ILocation Site(string uid) => Await(LocationSystem.Instance.GetLocationList()).First(l => l.GetIdentify() == uid);

    static LocationReviewView OpenSite(string uid)
    {
        // Thirty frames give the page time to build before its view is returned.
        LocationReviewController.Controller.Open(Site(uid));
        EngineHost.Frames(30);
        return Get<LocationReviewView>();
    }

    // ---- jobs ----

    [Fact]
    public void J1_StartUp_NoConnectionRetryThenLogin()
    {
        // With no reachability the start scene shows a popup offering Retry and Exit; reachability
        // is restored before pressing Retry, so the retry passes and the login scene opens.
        DeviceHost.SetReachability("none");
        Load(Scenes.Start, 0);
        RunUntil(() => PopupHost.Current != null);
        Assert.Equal(new[] { "Retry", "Exit" }, PopupHost.Current.ActionTitles);
        DeviceHost.SetReachability("wifi");
        PopupHost.Press("Retry");
        RunUntil(() => EngineHost.CurrentScene == "Login_Scene_New");
    }

    [Fact]
    public void J1_StartUp_ResumesSignedInUserToMain()
    {
        SeedDatabase(Sites);
        // Creating the account leaves it signed in, which is the user the start scene resumes.
        Wait(FirebaseAuth.DefaultInstance.CreateUserWithEmailAndPasswordAsync("malee@mail.test", "secret12"));
        var db = Database();
        // u1's record is copied under the new account's id and the whole database reseeded, so the
        // resumed user has a profile and Main shows u1's display name.
        db["users"][FirebaseAuth.DefaultInstance.CurrentUser.UserId] = db["users"]["u1"];
        SeedDatabase(db.ToString());
        Load(Scenes.Start, 0);
        RunUntil(() => EngineHost.CurrentScene == "Main");
        Assert.Equal("Malee", User.Instance.DisplayName);
    }

    [Fact]
    public void J2_EmailSignIn_ChecksVerifiesAndEntersMain()
    {
        string uid = Account("malee@mail.test");
        Load("Login_Scene_New");
        var login = Get<LoginDisplayer>();
        // An address without a domain raises the popup within the click's single frame, so it is
        // asserted at once and dismissed through its first action.
        login.EmailField.text = "malee@";
        login.PasswordField.text = "secret12";
        Click(login.Button_Login);
        Assert.NotNull(PopupHost.Current);
        PopupHost.Press(PopupHost.Current.ActionTitles[0]);
        login.EmailField.text = "malee@mail.test";
        login.PasswordField.text = "secret99";
        Click(login.Button_Login);
        RunUntil(() => PopupHost.Current != null);     // a wrong password: the sign-in error's popup
        PopupHost.Press(PopupHost.Current.ActionTitles[0]);
        login.PasswordField.text = "secret12";
        Click(login.Button_Login);
        // The right password on an unverified address opens the verify panel, showing that
        // address, with the preloader gone.
        RunUntil(() => login.UI_Controller.EmailVerify.CurrentState == "EmailVerifyRtoM");
        Assert.Equal("malee@mail.test", login.UI_Controller.EmailVertifyText.text);
        Assert.False(PopupHost.PreloaderShown);
        FirebaseHost.FollowVerificationLink("malee@mail.test");
        Click(login.Button_Login);
        // Once verified, the sign-in finds no users record and opens profile creation instead of
        // Main.
        RunUntil(() => login.UI_Controller.CreateUserProfile.CurrentState == "RegisterSlide");
        // With a record now stored under the account's uid, the same button goes on to Main.
        SeedDatabase(@"{ users: { '" + uid + "': { displayName: 'Malee', name: 'Malee', surName: 'S', email: 'malee@mail.test' } } }");
        Click(login.Button_Login);
        RunUntil(() => EngineHost.CurrentScene == "Main");
        string status = AwaitCallback<string>(done => new EmailAuthService().SignIn("malee@mail.test", "secret12", (s, m) => done(s)));
        Assert.Equal("Success", status);       // the sign-in call signs in with its own arguments
    }

    [Fact]
    public void J3_EmailAccount_RegisterResendAndReset()
    {
        string status = null;
        EmailAuthService.ResponseCallback done = (s, m) => status = s;
        // Each call is started with status cleared and must report Success before the next one
        // runs.
        void Run(Action start) { status = null; start(); RunUntil(() => status != null); Assert.Equal("Success", status); }
        var auth = new EmailAuthService();
        Run(() => auth.Register("somchai@mail.test", "secret12", done));
        Run(() => auth.ResendEmailVerify("somchai@mail.test", done));
        Run(() => auth.SendResetPassword("somchai@mail.test", done));
        var mails = Outbox().Where(l => l.Contains("somchai@mail.test")).ToArray();
        // Register and resend each send one verification mail, so exactly two are expected, plus
        // the one reset mail.
        Assert.Equal(2, mails.Count(l => l.Contains("verifyEmail")));
        Assert.Single(mails, l => l.Contains("resetPassword"));
        FirebaseHost.FollowVerificationLink("somchai@mail.test");
        status = null;
        auth.SignIn("somchai@mail.test", "secret12", done);
        RunUntil(() => status != null);
        // Once the address is verified, sign-in passes, but no users record exists, so it reports
        // DataNull.
        Assert.Equal("DataNull", status);      // verified now: on to the profile, not the verify panel
    }

    [Fact]
    public void J4_FacebookSignIn_PrefillsCreateProfile()
    {
        // The Facebook account's name and e-mail must appear in the profile form once it is
        // active.
        FacebookHost.SetAccount("fb1", "Somsak", "somsak@mail.test");
        Load("Login_Scene_New");
        Get<LoginDisplayer>().FacebookLogin();
        var create = Get<CreateUserDataDisplayer>();
        RunUntil(() => create.gameObject.activeInHierarchy && create.DisplayNameField.text == "Somsak");
        Assert.Equal("somsak@mail.test", create.EmailField.text);
        Assert.Equal("RegisterSlide", Get<UILoginSceneController>().CreateUserProfile.CurrentState);
    }

    [Fact]
    public void J5_PhoneSignIn_TextedCodeToCreateProfile()
    {
        Load("Login_Scene_New");
        var phone = Get<PhoneRegisterDisplayer>();
        // The number is entered without a country code; the asserts below expect +66 in front of
        // it.
        phone.Phonenumber_Input_Field.text = "812345678";
        Click(phone.Resgister_Button);
        RunUntil(() => phone.UI_Controller.PhoneVerify.CurrentState == "PhoneVerifyRtoM");
        // The outbox line is tab-separated: the number sits between tabs and the code is the first
        // word of the next field.
        string code = Outbox().Last(l => l.Contains("\t+66812345678\t")).Split('\t')[2].Split(' ')[0];
        // Changes only the first digit so the code is surely wrong: a code starting with 1 gets 2,
        // any other gets 1, so 123456 becomes 223456 and 523456 becomes 123456.
        phone.OTP_Input_Field.text = (code[0] == '1' ? "2" : "1") + code.Substring(1);
        Click(phone.SubmitOTP_Button);
        RunUntil(() => PopupHost.Current != null);     // a wrong code: the sign-in error's popup
        PopupHost.Press(PopupHost.Current.ActionTitles[0]);
        phone.OTP_Input_Field.text = code;
        Click(phone.SubmitOTP_Button);
        RunUntil(() => phone.UI_Controller.CreateUserProfile.CurrentState == "RegisterSlide");
        // The signed-in user keeps the full international number as entered through the +66
        // prefix.
        Assert.Equal("+66812345678", User.Instance.Call);
    }

    [Fact]
    public void J6_CreateProfile_WithPhotoEntersMain()
    {
        Load("Login_Scene_New");
        // A signed-in user with no record, as after a first sign-in by e-mail.
        SignIn(new User { UID = "u9", Email = "kanya@mail.test" });
        var ui = Get<UILoginSceneController>();
        ui.CreateUserProfileFunc("Email");
        EngineHost.Frame();
        var create = Get<CreateUserDataDisplayer>();
        create.DisplayNameField.text = "Kanya";
        create.NameField.text = "Kanya";
        create.SurnameField.text = "Rakdee";
        create.UploadImageFromGallery();
        // A pick that does not exist makes the upload fail: the popup shows its error and no users
        // record is written.
        GalleryHost.Pick(Path.Combine(Dir, "missing.png"));
        create.Submit();
        RunUntil(() => PopupHost.Current != null);     // the failed upload: the error popup, no profile
        Assert.Equal("Fail to push user data.", PopupHost.Current.Text);
        Assert.Null(DatabaseAt("users/u9"));
        PopupHost.Press(PopupHost.Current.ActionTitles[0]);
        create.UploadImageFromGallery();
        // With a real picture the same form reaches Main, and the stored avatar URL must map to
        // the uploaded file.
        GalleryHost.Pick(Picture);
        create.Submit();
        RunUntil(() => EngineHost.CurrentScene == "Main");
        Assert.Equal("Kanya", (string)DatabaseAt("users/u9/displayName"));
        Assert.Equal("kanya@mail.test", (string)DatabaseAt("users/u9/email"));
        Uploaded((string)DatabaseAt("users/u9/avatarUrl"));
    }

    [Fact]
    public void J7_LoginPanels_EveryStatePlaysItsAnimations()
    {
        // "method state panel=clip ..." for the controller of each login scene
        string[] newScene =
        {
            "LoginFunc EmailRegister Logo=LogoOut EmailRegister=PhoneRegisterRtoM", "LoginFunc EmailForget EmailForget=EmailSlideRtoM",
            "LoginFunc PhoneRegister PhoneRegister=PhoneRegisterRtoM", "LoginFunc VerifyEmail EmailVerify=EmailVerifyRtoM",
            "EmailRegisterFunc back Login=LoginSlideLtoM EmailRegister=PhoneRegisterMtoR", "EmailRegisterFunc ok EmailRegister=PhoneRegisterMtoL",
            "EmailVerifyFunc back EmailRegister=PhoneRegisterLtoM", "EmailVerifyFunc ok EmailVerify=EmailVerifyMtoR Logo=LogoIn",
            "EmailForgetFunc back EmailForget=EmailSlideMtoR", "PhoneRegisterFunc back PhoneRegister=PhoneRegisterMtoR",
            "PhoneRegisterFunc ok PhoneVerify=PhoneVerifyRtoM", "PhoneVerifyFunc back PhoneRegister=PhoneRegisterLtoM PhoneVerify=PhoneVerifyMtoR",
            "CreateUserProfileFunc Phone PhoneRegister=PhoneRegisterMtoL CreateUserProfile=RegisterSlide",
            "CreateUserProfileFunc PhoneSms PhoneVerify=PhoneVerifyMtoR CreateUserProfile=RegisterSlide",
        };
        // The rows run in order on one controller, so each expected state holds after all earlier
        // rows too; note that each scene is paired with a controller type as named here.
        string[] oldScene =
        {
            "LoginFunc EmailRegister EmailRegister=RegisterSlide Login=LoginSlideMtoL", "LoginFunc EmailForget EmailForget=EmailSlideRtoM",
            "LoginFunc PhoneRegister PhoneRegister=PhoneRegisterRtoM", "EmailRegisterFunc back Logo=LogoIn",
            "EmailVerifyFunc ok EmailVerify=EmailVerifyMtoR Login=LoginSlideLtoM", "EmailForgetFunc ok EmailForget=EmailSlideMtoR",
            "PhoneRegisterFunc ok PhoneRegister=PhoneRegisterMtoL PhoneVerify=PhoneVerifyRtoM", "PhoneVerifyFunc back PhoneRegister=PhoneRegisterLtoM",
        };
        Check("Login_Scene_New", typeof(UILoginSceneController), newScene);
        Check("Login_Scene", typeof(UILoginSceneController_New), oldScene);

        // Every animator is read by reflection through a public field named in the row; Logo must
        // start in LogoSlide, and each method is called with the row's second word as its one
        // argument.
        void Check(string scene, Type type, string[] table)
        {
            Load(scene, 5);
            var ui = EngineHost.AllGameObjects().Select(g => g.GetComponent(type)).First(c => c != null);
            Assert.Equal("LogoSlide", ((Animator)type.GetField("Logo").GetValue(ui)).CurrentState);
            foreach (var row in table)
            {
                var w = row.Split(' ');
                type.GetMethod(w[0]).Invoke(ui, new object[] { w[1] });
                foreach (var pair in w.Skip(2).Select(p => p.Split('=')))
                    Assert.True(((Animator)type.GetField(pair[0]).GetValue(ui)).CurrentState == pair[1], row + " -> " + pair[0]);
            }
        }
    }

    [Fact]
    public void J8_Home_NewsSearchMapAndAR()
    {
        // The banner must show the first news entry, with its excerpt starting with the content's
        // first 20 characters.
        OpenMainAs("u1");
        var home = Get<HomeView>();
        var news = home.NewsDatabase.Data[0];
        Assert.Equal(news.GetName(), home.NewsBanner.NewsNameText.text);
        Assert.StartsWith(news.GetContent().Substring(0, 20), home.NewsBanner.ExcerptText.text);
        // The test waits for a loaded picture before tapping the banner's first button, which
        // opens that entry's content.
        RunUntil(() => home.NewsBanner.SliderView.GetComponentsInChildren<RawImage>().Any(i => i.texture != null));
        Click(home.NewsBanner.SliderView.GetComponentsInChildren<Button>().First());
        Assert.Equal(news.GetName(), NewsContentDisplayer.Instance.TopicText.text);
        Assert.True(NewsContentDisplayer.Instance.Canvas.enabled);
        home.OpenSearchBar();
        Assert.True(home.SearchPanel.gameObject.activeInHierarchy);
        home.OpenMap();
        Assert.True(Logged("OpenURL https://maps.example/travel-map"));
        home.OpenSearchPage("Wat");
        EngineHost.Frames(10);
        Assert.True(Get<SearchView>().Canvas.enabled);
        home.OpenAR();
        RunUntil(() => EngineHost.CurrentScene == "XRScene");
    }

    [Fact]
    public void J9_Search_ListsMatchingSitesWithDistanceAndOpensOne()
    {
        // The GPS sits almost on siteA; siteB lies about 0.49 km away by the coordinates, shown as
        // Distance 0.5, while siteA shows 0.0.
        DeviceHost.SetGps(13.7440, 100.4890);
        var sites = JObject.Parse(Sites);
        // Only siteA gets a picture, copied into Dir; the other sites keep an empty image_urls.
        sites["locations"]["siteA"]["image_urls"] = Path.Combine(Dir, "arun.png");
        File.Copy(Picture, Path.Combine(Dir, "arun.png"));
        SeedDatabase(sites.ToString());
        Load("Main", 1);
        // Only one frame has run, so the search starts while the site list is still loading and
        // must still list the sites once they arrive.
        Assert.False(LocationSystem.Instance.IsReady());   // searched while the site list loads
        var home = Get<HomeView>();
        home.OpenSearchBar();
        home.SearchPanel.SearchInput.text = "Wat";
        home.SearchPanel.Search();
        RunUntil(() => Shows("Name: Wat Pho") && Shows("Distance: 0.5"));
        var screen = Screen();
        Assert.Contains("Name: Wat Arun", screen);
        Assert.Contains("Name: Wat Pho", screen);
        Assert.DoesNotContain("Asiatique", screen);
        Assert.Contains("Distance: 0.0", screen);
        Assert.Contains("Distance: 0.5", screen);
        var search = Get<SearchView>();
        search.SearchBar.SearchInput.text = "Asia";
        search.SearchBar.Search();
        RunUntil(() => Shows("Name: Asiatique"));
        Assert.DoesNotContain("Name: Wat Arun", Screen());
        // The search after Asiatique draws Wat Arun again; its banner, hidden for the picture-less
        // Asiatique, must show its picture again.
        EngineHost.Frames(5);
        search.SearchBar.SearchInput.text = "Wat";
        search.SearchBar.Search();
        RunUntil(() => Shows("Name: Wat Pho"));
        var arun = EngineHost.AllGameObjects().Select(g => g.GetComponent<LocationBanner>()).Single(b => b != null && b.gameObject.activeSelf && b.Name.text == "Wat Arun");
        Assert.True(arun.ImageBanner.enabled && arun.ImageBanner.texture != null);   // its banner was hidden without a picture for Asiatique
        // Tapping a result opens that site's review page with its name in the header.
        Tap("Wat Pho");
        EngineHost.Frames(30);
        Assert.Equal("Wat Pho", Get<LocationReviewView>().Header.GetComponentInChildren<Text>().text);
        Assert.True(Get<LocationReviewView>().Canvas.enabled);
    }

    [Fact]
    public void J10_Travel_FiltersByCategoryButtons()
    {
        SeedDatabase(Sites);
        // One frame leaves the list loading, so the travel page opens before the sites are ready.
        Load("Main", 1);
        var travel = Get<TravelView>();
        Assert.False(LocationSystem.Instance.IsReady());
        Get<HomeView>().OpenTravel("temple");
        RunUntil(() => Shows("Wat Pho"));
        Assert.Contains("Wat Arun", Screen());
        Assert.DoesNotContain("Asiatique", Screen());
        Assert.Equal("#0", travel.LoadingAnimation.CurrentState);     // played while the site list loaded
        Assert.False(travel.LoadingAnimation.gameObject.activeSelf);
        // The category button for Asiatique's category, special; after it, the temples are gone
        // from the list.
        Tap("พิเศษ");
        RunUntil(() => Shows("Asiatique"));
        Assert.DoesNotContain("Wat Pho", Screen());
    }

    [Fact]
    public void J11_ReviewPage_ShowsSiteContactRatingAndReviews()
    {
        OpenMainAs(null);
        // The reviews and totals are changed after Main has loaded its site list, so the review
        // page must show the reseeded data: sum 8 over count 2 gives the average 4.0.
        var db = Database();
        db["reviews"]["siteA"]["u1"]["star"] = 5;
        db["reviews"]["siteA"]["u2"] = JObject.Parse("{ star: 3, text: 'Too hot', timestamp: '2024-01-04T10:00:00Z', userID: 'u2' }");
        db["locations"]["siteA"]["reviewproperty"] = JObject.Parse("{ reviewcount: 2, reviewsum: 8, reviewstar: 4, fivestar: 1, fourstar: 0, threestar: 1, twostar: 0, onestar: 0 }");
        SeedDatabase(db.ToString());
        var view = OpenSite("siteA");
        RunUntil(() => Shows("Lovely at sunset") && Shows("Malee") && Shows("Too hot") && Shows("Niran"));
        var screen = Screen();
        foreach (var part in new[] { "PlaceName: Wat Arun", "Temple of Dawn", "021234567", "https://watarun.example", "By the river", "2 Reviews" })
            Assert.Contains(part, screen);
        // The map picture's URL sits in a private field, so reflection reads it; it must be
        // centred on siteA's coordinates.
        var map = (string)typeof(RawImageLoader).GetField("_url", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view.Contact.MapImage);
        Assert.Contains("staticmap?center=13.7437,100.4889", map);
        Assert.Equal("4.0", view.StarReview.GetComponentsInChildren<Text>().First(t => t.name == "AverageReview").text);
        view.Open(null);                                 // no site: the page stays as it is
        Assert.Contains("PlaceName: Wat Arun", Screen());
    }

    [Fact]
    public void J12_PostReview_ThenEditUpdatesTotals()
    {
        OpenMainAs("u2");
        var view = OpenSite("siteA");
        string[] stars = { "onestar", "twostar", "threestar", "fourstar", "fivestar" };
        // Each post selects the star button at star - 1, adds pictures through the first free
        // slots, and then waits for both the stored text and that star's total to reach 1.
        void Post(string text, int star, int pictures)
        {
            Click(view.PostButton);
            var poster = Get<PosterDisplayer>();
            poster.InputText.text = text;
            Click(poster.StarRateBar.Stars[star - 1].GetComponent<Button>());
            foreach (var slot in poster.UploadImagePanel.GetComponentsInChildren<UploadImageSlot>().Take(pictures))
            {
                Click(slot.AddButton);
                GalleryHost.Pick(Picture);
            }
            Click(poster.SubmitButton);
            RunUntil(() => (string)DatabaseAt("reviews/siteA/u2/text") == text && (int)DatabaseAt("locations/siteA/reviewproperty/" + stars[star - 1]) == 1);
            RunUntil(() => poster.Canvas.enabled == false);
        }
        Post("Great view", 5, 2);
        // u2's first review joins u1's, so the count becomes 2.
        Assert.Equal(2, (int)DatabaseAt("locations/siteA/reviewproperty/reviewcount"));
        var pictures = ((JObject)DatabaseAt("reviews/siteA/u2/image_urls")).Properties().Select(p => (string)p.Value).ToArray();
        Assert.Equal(2, pictures.Length);
        foreach (var picture in pictures)
            Uploaded(picture);
        RunUntil(() => Shows("Great view") && Shows("2 Reviews"));   // the page reloads after posting
        // A second post by the same user edits the review: the count stays 2, and the five-star
        // total moves to three stars.
        Post("Crowded", 3, 0);
        Assert.Equal(2, (int)DatabaseAt("locations/siteA/reviewproperty/reviewcount"));
        Assert.Equal(0, (int)DatabaseAt("locations/siteA/reviewproperty/fivestar"));
        Assert.Equal(1, (int)DatabaseAt("locations/siteA/reviewproperty/threestar"));
        Assert.Equal(3, (int)DatabaseAt("reviews/siteA/u2/star"));

        // A picture that can't be uploaded: nothing is stored, the poster says so and stays open for another try.
        Click(view.PostButton);
        var poster = Get<PosterDisplayer>();
        poster.InputText.text = "Lost";
        Click(poster.UploadImagePanel.GetComponentInChildren<UploadImageSlot>().AddButton);
        GalleryHost.Pick(Path.Combine(Dir, "missing.png"));
        Click(poster.SubmitButton);
        RunUntil(() => Shows("Fail to post review"));
        // The submit button stays usable, and the stored review still holds the earlier text.
        Assert.True(poster.Canvas.enabled && poster.SubmitButton.interactable);
        Assert.Equal("Crowded", (string)DatabaseAt("reviews/siteA/u2/text"));
    }

    [Fact]
    public void J13_QuickRate_StoresStarsAndNotifies()
    {
        OpenMainAs("u2");
        var view = OpenSite("siteB");
        // Stars are indexed from 0, so index 2 is three stars.
        Click(view.QuickStarRating.Stars[2].GetComponent<Button>());
        RunUntil(() => (int?)DatabaseAt("reviews/siteB/u2/star") == 3);
        RunUntil(() => Shows("Rate location Wat Pho with 3 star"));
        Assert.Equal(1, (int)DatabaseAt("locations/siteB/reviewproperty/threestar"));
    }

    [Fact]
    public void J14_UserReview_CommentsDeleteAndBan()
    {
        // u1 views the review they wrote, with u2's comment under it.
        OpenMainAs("u1");
        OpenSite("siteA");
        RunUntil(() => Shows("Lovely at sunset"));
        Tap("Lovely at sunset");
        var displayer = UserReviewDisplayer.Instance;
        RunUntil(() => displayer.Canvas.enabled && Shows("Agreed!") && displayer.Author.text == "Malee");
        displayer.ReplyMessage.text = "Thank you";
        EngineHost.Frame();
        Click(displayer.SendReplyButton);
        RunUntil(() => Shows("Thank you"));
        // The reply joins the seeded comment under the same review.
        var comments = (JObject)DatabaseAt("comments/siteA/u1");
        Assert.Equal(2, comments.Count);
        Tap("Agreed!");
        // Tapping a comment shows its actions; Ban sets is_ban on c1, and Delete on the reply
        // leaves one comment.
        Tap("Ban");
        RunUntil(() => (bool?)DatabaseAt("comments/siteA/u1/c1/is_ban") == true);
        Tap("Thank you");
        Tap("Delete");
        RunUntil(() => ((JObject)DatabaseAt("comments/siteA/u1")).Count == 1);
    }

    [Fact]
    public void J15_ShareDirectionsAndCall()
    {
        // The share must carry siteA's coordinates, the directions URL must hold them, and the
        // call opens a tel URL with the contact phone.
        FacebookHost.SetAccount("fb1", "Malee", "malee@mail.test");
        DeviceHost.SetGps(13.7440, 100.4890);
        OpenMainAs("u1");
        var view = OpenSite("siteA");
        Click(view.ShareButton);
        RunUntil(() => Logged("[Facebook] shared"));
        Assert.Contains("13.7437", EngineHost.Log.Last(l => l.Contains("[Facebook] shared")));
        view.OpenGoogleMapURL();
        Assert.Contains("13.7437,100.4889", EngineHost.Log.Last(l => l.StartsWith("OpenURL")));
        view.Contact.Call();
        Assert.Equal("OpenURL tel://021234567", EngineHost.Log.Last(l => l.StartsWith("OpenURL")));
    }

    [Fact]
    public void J16_Profile_EditLanguageAndSignOut()
    {
        OpenMainAs("u1");
        Get<HomeView>().OpenHamburgur();
        EngineHost.Frames(5);
        var profile = Get<ProfileView>();
        Assert.Equal("Malee", profile.DefaultView.UserName.text);
        string first = Path.Combine(Dir, "first.png"), second = Path.Combine(Dir, "second.png");
        File.Copy(Picture, first);
        File.Copy(Picture, second);
        // Caching the second file first lets its load finish before the first one's, so the later
        // SetImage call must still win and the shown texture be second.
        CacheImage.GetCacheTexture(second);                // the second picture, already cached, arrives first
        EngineHost.Frame();
        profile.DefaultView.ProfileImage.SetImage(first);
        profile.DefaultView.ProfileImage.SetImage(second);
        EngineHost.Frames(60);
        Assert.Equal("second", profile.DefaultView.ProfileImage.Image.texture.name);
        // Without a raycaster, the edit panel must still open and hide.
        UnityEngine.Object.DestroyImmediate(profile.EditView.GraphicRaycaster);   // a panel without a raycaster opens and hides
        Click(profile.EditButton);
        profile.EditView.InputDisplayName.text = "Malee K";
        profile.EditView.UploadImageFromGallery();
        GalleryHost.Pick(Picture);
        Click(profile.EditView.SubmitButton);
        RunUntil(() => (string)DatabaseAt("users/u1/displayName") == "Malee K");
        string avatar = (string)DatabaseAt("users/u1/avatarUrl");
        Uploaded(avatar);
        // A save without a new photo changes the name only; the stored avatar URL must stay the
        // same.
        Click(profile.EditButton);                     // saved again without a new photo: the avatar stays
        profile.EditView.InputDisplayName.text = "Malee";
        Click(profile.EditView.SubmitButton);
        RunUntil(() => (string)DatabaseAt("users/u1/displayName") == "Malee");
        Assert.Equal(avatar, (string)DatabaseAt("users/u1/avatarUrl"));
        var title = profile.GetComponentsInChildren<LanguageOverrideText>().First().Text;
        // The title starts in the default language and must read Profile after English is chosen.
        Assert.Equal("โปรไฟล์", title.text);
        profile.OpenLanguageSelector();
        EngineHost.Frame();
        Tap("English");
        Assert.Equal("Profile", title.text);
        // Hide turns off blocksRaycasts, and opening the language selector turns it on again.
        profile.Hide();                                  // a hidden panel lets touches through to what lies beneath
        Assert.False(profile.GetComponent<CanvasGroup>().blocksRaycasts);
        profile.OpenLanguageSelector();
        Assert.True(profile.GetComponent<CanvasGroup>().blocksRaycasts);
        // Signing out returns to the login scene and clears User.Instance.
        Click(profile.LogoutButton);
        RunUntil(() => EngineHost.CurrentScene == "Login_Scene_New");
        Assert.Null(User.Instance);
    }
}
