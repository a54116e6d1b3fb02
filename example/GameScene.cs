// The game's scene, built in code as the Unity scene file holds it: each object the scripts use,
// with every reference wired as the inspector would.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using AudienceNetwork;

/// <summary>
/// Builds the whole scene under one canvas and keeps handles on the scripts a driver needs: Frames
/// advances time, Runs and Tap act for the player, and Print reads the active screen.
/// </summary>
public class GameScene
{
    public GameObject canvas = new GameObject("Canvas");
    public Game_Play match;
    public HeroController hero;
    public GameOver gameOver;
    public LoadingScreen spinner;
    public LoginManager loginManager;
    public ErrorHandler errorHandler;
    public FacebookAdsManager adsManager;
    public fb_crick nativeAd;
    /// <summary>
    /// Input fields by the name given to Field, here mobile and otp; looking up any other name
    /// throws KeyNotFoundException.
    /// </summary>
    public Dictionary<string, InputField> fields = new Dictionary<string, InputField>();
    /// <summary>
    /// Tap searches these in list order, and the first behaviour with a matching method takes the
    /// tap.
    /// </summary>
    List<MonoBehaviour> handlers;

    /// <summary>
    /// A new launch of the game, its server at host; the match waits to start.
    /// </summary>
    public static GameScene Build(string host)
    {
        // Static state outlives a build, so it is reset first: no GameManager, status start so the
        // match waits, score 0 and normal time scale.
        GameManager.instance = null;
        Modules.statusGame = StatusGame.start;
        Modules.scorePlayer = 0;
        Time.timeScale = 1;
        GameScene s = new GameScene();
        GameObject canvas = s.canvas;
        s.Node("GameManager", canvas, null).AddComponent<GameManager>();
        // This is read straight after AddComponent, which runs PlayerLoop.AwakeDue, so it depends
        // on the new GameManager having set instance by then.
        GameManager.instance.main_host = host;

        s.match = s.Node("Match", canvas, null).AddComponent<Game_Play>();
        s.match.PLAY_TIMER_TXT = s.Node("Timer", s.match.gameObject, "90", false).GetComponent<Text>();
        s.hero = s.Node("Hero", canvas, null).AddComponent<HeroController>();
        s.match.Cam_Con = s.Node("Camera", canvas, null).AddComponent<CameraController>();
        s.match.Cam_Con.objectFollow = s.hero.gameObject;

        // One inactive object is both the hero's game-over panel and the GameOver screen, so
        // HeroController.Timer_GameOver opens this screen by activating it.
        GameObject screen = s.hero.GameOver_Panel = s.Node("GameOver", canvas, null, false);
        GameOver g = s.gameOver = screen.AddComponent<GameOver>();
        g.user_money = s.Node("Wallet", screen, "").GetComponent<Text>();
        g.login_btn = s.Node("LoginButton", screen, "Login", false);
        g.scrollRect_weekly = s.Node("Leaderboard", screen, null);
        g.weekly_My_LeaderBoard = s.Node("MyRow", screen, null, false);
        foreach (string n in new[] { "Rank", "Pic", "Name", "Score", "Money" })
            s.Node(n, g.weekly_My_LeaderBoard, n == "Pic" ? null : "");
        // It is left without a parent, so it sits outside the canvas and Print never lists it.
        g.pf_list = new GameObject("Row");
        foreach (string n in new[] { "SR.NO", "NAME", "HIGHSCORE", "MONEY" })
            s.Node(n, g.pf_list, "");
        g.withdraw_btn = s.Node("WithdrawPopup", screen, "Withdraw your money in the store app", false);
        g.loadingScreen = s.Node("Loading", screen, null);
        g.loadingImage = s.Node("Spinner", g.loadingScreen, null);
        s.spinner = g.loadingImage.AddComponent<LoadingScreen>();
        s.spinner.rectComponent = (RectTransform)g.loadingImage.transform;

        GameObject login = s.Node("Login", canvas, null);
        LoginManager lm = s.loginManager = g.loginmanager = g.login_manager = login.AddComponent<LoginManager>();
        lm.gameOver = g;
        lm.signup_panel = s.Node("SignupPanel", login, null, false);
        lm.LoginPanel = s.Node("LoginPanel", lm.signup_panel, "Enter your mobile number", false);
        lm.register_mobNo = s.Field("mobile", lm.LoginPanel);
        // OtpPanel and submit_otp are the same object, so showing or hiding one also shows or
        // hides the other.
        lm.OtpPanel = lm.submit_otp = s.Node("OtpPanel", lm.signup_panel, "Enter the code sent to your phone", false);
        lm.inputField_otp = s.Field("otp", lm.OtpPanel);
        lm.otp_mismatch = s.Node("OtpMessage", lm.OtpPanel, "", false);
        lm.LoadingPanel = s.Node("LoginLoading", login, "Please wait...", false);

        GameObject errors = s.Node("Errors", canvas, null);
        ErrorHandler eh = s.errorHandler = lm.errorHandler = g.errorHandler = errors.AddComponent<ErrorHandler>();
        eh.ErrorPopup = s.Node("ErrorPopup", errors, "", false);
        // This is the popup's own Text, so a ShowError message prints on the popup's line, for
        // example ErrorPopup: Connection failed.
        eh.ErrorText = eh.ErrorPopup.GetComponent<Text>();

        s.adsManager = g.FacebookAdsManager = s.Node("Ads", canvas, null).AddComponent<FacebookAdsManager>();
        fb_crick ad = s.nativeAd = s.Node("NativeAd", canvas, null).AddComponent<fb_crick>();
        ad.Panel = s.Node("NativeAdPanel", ad.gameObject, null, false);
        ad.advertiserName = s.Node("Advertiser", ad.Panel, "").GetComponent<Text>();
        ad.socialContext = s.Node("SocialContext", ad.Panel, "").GetComponent<Text>();
        ad.body = s.Node("Body", ad.Panel, "").GetComponent<Text>();
        ad.sponsored = s.Node("Sponsored", ad.Panel, "").GetComponent<Text>();
        ad.mediaView = s.Node("Media", ad.Panel, null);
        ad.iconImage = s.Node("Icon", ad.Panel, null);
        ad.callToActionButton = s.Node("CallToAction", ad.Panel, null).AddComponent<Button>();
        s.Node("Label", ad.callToActionButton.gameObject, "");
        // adChoices is not public, so it is set by reflection; without such an instance field,
        // GetField would give null and SetValue would throw.
        typeof(fb_crick).GetField("adChoices", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ad, s.Node("AdChoices", ad.Panel, null).AddComponent<AdChoices>());

        // Only these four take taps; HeroController, ErrorHandler and Game_Play are not listed, so
        // Tap never reaches their methods.
        s.handlers = new List<MonoBehaviour> { g, lm, s.adsManager, ad };
        return s;
    }

    /// <summary>
    /// The text argument decides the Text component: null adds none, while any string, the empty
    /// one included, adds one that Print shows after the name.
    /// </summary>
    GameObject Node(string name, GameObject parent, string text, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        go.SetActive(active);
        if (text != null)
            go.AddComponent<Text>().text = text;
        return go;
    }

    InputField Field(string name, GameObject parent)
    {
        return fields[name] = Node(name, parent, null).AddComponent<InputField>();
    }

    public void Frames(int count)
    {
        // Each frame is one PlayerLoop step, and Time.deltaTime is 1/30 s, so 30 frames make one
        // game second at time scale 1.
        for (int i = 0; i < count; i++)
            PlayerLoop.Frame();
    }

    /// <summary>
    /// The batsman scores: the score grows and a "+N" floats up.
    /// </summary>
    public SCORE Runs(int runs)
    {
        // The score is raised here directly: Runs(4) adds 4 to the score and puts a node named +4,
        // with text +4, under the canvas.
        Modules.scorePlayer += runs;
        return Node("+" + runs, canvas, "+" + runs).AddComponent<SCORE>();
    }

    /// <summary>
    /// A tap on the button wired to the public handler of that name.
    /// </summary>
    public void Tap(string button)
    {
        foreach (MonoBehaviour b in handlers)
        {
            // Only a public, parameterless instance method declared on the behaviour's own type
            // matches, so inherited methods and overloads with arguments are not found.
            MethodInfo handler = b.GetType().GetMethod(button, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            if (handler == null)
                continue;
            try
            {
                handler.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
            // The first match ends the search, even when it threw, and even if a later handler has
            // a method of the same name.
            return;
        }
        Debug.Log("No button " + button);
    }

    /// <summary>
    /// Prints each active object with its text.
    /// </summary>
    public void Print()
    {
        Console.WriteLine("---- screen ----");
        for (int i = 0; i < canvas.transform.childCount; i++)
            Print(canvas.transform.GetChild(i), "");
    }

    void Print(Transform t, string indent)
    {
        // An inactive object hides its whole subtree, so only objects active all the way down from
        // the canvas get printed.
        if (!t.gameObject.activeSelf)
            return;
        Text text = t.GetComponent<Text>();
        InputField field = t.GetComponent<InputField>();
        // Each line is the indent, the name, then ": text" for a Text or ": [text]" for an
        // InputField, such as mobile: [] before anything is typed.
        Console.WriteLine(indent + t.gameObject.name + (text != null ? ": " + text.text : "") + (field != null ? ": [" + field.text + "]" : ""));
        for (int i = 0; i < t.childCount; i++)
            Print(t.GetChild(i), indent + "  ");
    }
}
