// The host's scenes, built in code as the inspector set them up: a builder per scene name and the helpers they share.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Binds each scene name to the builder that makes it. Program calls this before it loads its
    /// first scene, and the Register* calls add the scenes built in the other parts of this partial
    /// class.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("Main", BuildMain);
        Engine.RegisterScene("AssessmentPageForTest", BuildAssessmentPage);
        Engine.RegisterScene("ASTTest", BuildAST);
        Engine.RegisterScene("CPopupWindow", BuildCPopupWindow);
        Engine.RegisterScene("PopupManagerForSave", BuildPopupManagerForSave);
        Engine.RegisterScene("PopupManager", BuildPopupManager);
        RegisterServices();
        RegisterControls();
        RegisterAssessment();
        RegisterMatrices();
        RegisterAttention();
        RegisterMemoryB();
        RegisterMemoryA();
        RegisterPass();
    }

    // ---- building helpers ----

    // A UI object stretched over its parent.
    public static GameObject Node(string name, Transform parent, bool active = true)
    {
        // The object gets a RectTransform first, and it is parented with worldPositionStays false,
        // so its layout comes from the anchors alone; a null parent leaves it at the root.
        var go = new GameObject(name);
        var rect = go.AddComponent<RectTransform>();
        rect.SetParent(parent, false);
        // Anchors at 0 and 1 with a zero sizeDelta make the rect fill its parent exactly, whatever
        // the parent's size.
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.sizeDelta = Vector2.zero;
        // Activation is set last, after parenting, so an object made with active false starts
        // hidden.
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

    /// <summary>
    /// Txt and Img return the component, not the object; callers reach the object through its
    /// gameObject or transform.
    /// </summary>
    public static Text Txt(string name, Transform parent) => Add<Text>(Node(name, parent));

    public static Image Img(string name, Transform parent) => Add<Image>(Node(name, parent));

    // A button wired in the inspector: a click calls target.method(args).
    public static Button Btn(string name, Transform parent, Object target, string method, params object[] args)
    {
        var go = Node(name, parent);
        // The Image gives each button a Graphic, so ScreenPrinter reports its colour and sprite
        // like any other image.
        Add<Image>(go);
        var button = Add<Button>(go);
        // The listener is stored as a target, a method name and fixed arguments rather than as a
        // closure. For example, Btn("Agree", …, gate, "Choose", 1) makes a click call
        // gate.Choose(1).
        button.onClick.AddPersistentListener(target, method, args);
        return button;
    }

    // ---- scenes ----

    // The first scene: the privacy-agreement gate, the help links, APITool.
    static void BuildMain()
    {
        // The SceneManager that Managers put under the canvas is fetched back to be the target of
        // the three links.
        var canvas = Managers("Main");
        var sm = canvas.GetComponentInChildren<SceneManager>();
        Btn("PolicyLink", canvas, sm, "GoToPolicyPage");
        Btn("HelpLink", canvas, sm, "GoToHelpPage");
        Btn("AssessmentHelpLink", canvas, sm, "GoToAssessmentHelpPage");
        var gate = Add<GOTOAssessment>(Node("GOTOAssessment", canvas));
        // The window is created inactive, so Agree, Disagree and AgreementLink stay hidden until
        // something activates it; Agree passes 1 to Choose and Disagree passes 0.
        gate.window = Node("window", gate.transform, false);
        Btn("Agree", gate.window.transform, gate, "Choose", 1);
        Btn("Disagree", gate.window.transform, gate, "Choose", 0);
        Btn("AgreementLink", gate.window.transform, gate, "ToAgreementUrl");
        // APITool and ResourceLoad sit on root objects outside the canvas; after loading the first
        // scene, Program finds APITool through GetInstance and points it at the local API server.
        Add<APITool>(new GameObject("APITool"));
        Add<ResourceLoad>(new GameObject("ResourceLoad"));
    }

    // What every screen holds: the canvas, the project's SceneManager, PopupManager with its prefab, PlantformManager.
    public static Transform Managers(string curscenename)
    {
        var canvas = Node("Canvas", null).transform;
        Add<SceneManager>(Node("SceneManager", canvas)).curscenename = curscenename;
        // Each call builds a new popup page through PopupPage, so screens do not share one.
        Add<PopupManager>(Node("PopupManager", canvas)).popuppage = PopupPage();
        Add<PlantformManager>(new GameObject("PlantformManager"));
        return canvas;
    }

    // The save screen's pop-up manager, on its own.
    static void BuildPopupManagerForSave()
    {
        // This screen skips Managers, so it has no SceneManager or PopupManager, only
        // PopupManagerForSave.
        var canvas = Node("Canvas", null).transform;
        var pm = Add<PopupManagerForSave>(Node("PopupManagerForSave", canvas));
        pm.popuppage = PopupPage();
        Add<PlantformManager>(new GameObject("PlantformManager"));
        PopupButtons(canvas, pm);
    }

    // The pop-up manager of every screen, with a button for each of its forms (no screen of the app shows most of them),
    // and ShareManager with its ShareSDK and a button for each of its sign-in calls for WeChat (nothing in the scripts calls them).
    static void BuildPopupManager()
    {
        var canvas = Managers("Popups");
        // The PopupManager that Managers created is found again under the canvas and gets the same
        // buttons as the save screen's manager.
        PopupButtons(canvas, canvas.GetComponentInChildren<PopupManager>());
        var share = new GameObject("ShareManager");
        // ShareSDK is added to the object before ShareManager, so it is already there when
        // ShareManager is added.
        Add<cn.sharesdk.unity3d.ShareSDK>(share);
        var sm = Add<ShareManager>(share);
        // Each sign-in method gets a button of the same name, whose click passes
        // PlatformType.WeChat as its only argument.
        foreach (string method in new[] { "Authorize", "GetUserInfo", "GetCredential" })
            Btn(method, canvas, sm, method, cn.sharesdk.unity3d.PlatformType.WeChat);
    }

    /// <summary>
    /// manager is typed as Object so the same buttons serve PopupManager and PopupManagerForSave;
    /// the calls are bound by method name, so both need methods with these names.
    /// </summary>
    static void PopupButtons(Transform canvas, Object manager)
    {
        Btn("PopupNoReply", canvas, manager, "PopupMessage", "NoReply", "已保存");
        // 3000000000 is beyond int.MaxValue, so the L suffix makes the argument a long rather than
        // a uint.
        Btn("PopupNotification", canvas, manager, "PopupMessage", "Notification", "好友请求", 3000000000L); // its age in ticks: 5 minutes
        Btn("PopupSingle", canvas, manager, "PopupMessage", "Single", "版本已更新", "知道了");
        Btn("PopupChoice", canvas, manager, "PopupMessage", "Choice", "确定删除？", "删除", "取消");
        // The friend data is parsed once when the scene is built, so every click passes the same
        // JsonData; its ext.info holds the friend's fields.
        Btn("PopupFriend", canvas, manager, "PopupFriendMessage", "Friend", LitJson.JsonMapper.ToObject(
            "{\"content\":\"加个好友吧\",\"ext\":{\"info\":{\"headimguri\":\"\",\"nickname\":\"Tom\",\"gender\":\"1\",\"province\":\"\",\"country\":\"中国\"}}}"), "接受", "拒绝");
        Btn("PopupShare", canvas, manager, "PopupShareWindow", "Share", "分享测试结果", "0");
        Btn("PopupLevel", canvas, manager, "PopupLevelChange", "Level", LitJson.JsonMapper.ToObject("{\"ext\":{\"levelChange\":1,\"lastLevel\":2,\"currLevel\":3}}"));
        Btn("PopupHoldOn", canvas, manager, "PopupHodeOnPage", "请稍候…");
        Btn("PopupHide", canvas, manager, "Hide");
    }

    // The older all-in-one pop-up host with its windows, on its own (nothing in the scripts routes to it).
    static void BuildCPopupWindow()
    {
        var canvas = Node("Canvas", null).transform;
        Add<PlantformManager>(new GameObject("PlantformManager"));
        var w = Add<CPopupWindow>(Node("CPopupWindow", canvas));
        var t = w.transform;
        // The window prefabs come from the same builders PopupPage uses, and each call makes a new
        // one.
        w.notification = Notification();
        w.noreply = NoReply();
        w.single = Single();
        w.choice = Choice();
        w.friend = Friend();
        w.share = Share();
        w.level = Level();
        w.hodeon = Hodeon();
        w.BgPanel = Node("BgPanel", t, false);
        // Six hidden slots, filled below in order: 0 a message, 1 one button, 2 two buttons, 3 a
        // friend request, 4 sharing, 5 a level change.
        w.windows = new GameObject[6];
        for (int i = 0; i < 6; i++) w.windows[i] = Node("windows[" + i + "]", t, false);
        var box = w.windows[0].transform;
        w.messagetext0 = Txt("messagetext0", box);
        box = w.windows[1].transform;
        w.messagetext1 = Txt("messagetext1", box);
        // Btn returns the Button, so taking its transform makes the label a child of the button.
        w.positiveb1 = Txt("positiveb1", Btn("button1", box, w, "Choose", 1).transform);
        box = w.windows[2].transform;
        w.messagetext2 = Txt("messagetext2", box);
        w.positiveb2 = Txt("positiveb2", Btn("leftbutton2", box, w, "Choose", 1).transform);
        w.negativeb2 = Txt("negativeb2", Btn("rightbutton2", box, w, "Choose", 0).transform);
        box = w.windows[3].transform;
        w.fportrait = Add<PictureFromUrl>(Img("fportrait", box).gameObject);
        w.fnickname = Txt("fnickname", box);
        w.fgrade = Txt("fgrade", box);
        w.messagetext3 = Txt("messagetext3", box);
        var left = Btn("leftbutton", box, w, "Choose", 1);
        w.leftbutton = (RectTransform)left.transform;
        w.positiveb3 = Txt("positiveb3", left.transform);
        w.split3 = Img("split3", box);
        w.negativeb3 = Txt("negativeb3", Btn("rightbutton3", box, w, "Choose", 0).transform);
        box = w.windows[4].transform;
        w.sharebuttons = new Button[4];
        string[] logos = { "logowechatc", "logowechatq", "logotengxunc", "logoweiboc" }, greys = { "logowechatg", "logowechatqg", "logotengxung", "logoweiboc" };
        for (int i = 0; i < 4; i++)
        {
            // ShareChoose receives 1 to 4 from i + 1; the coloured logo shows when the button is
            // highlighted or pressed, and the grey one when it is disabled.
            w.sharebuttons[i] = Btn("sharebuttons[" + i + "]", box, w, "ShareChoose", i + 1);
            var logo = Global.LoadSprite("Textures/" + logos[i]);
            w.sharebuttons[i].spriteState = new SpriteState { highlightedSprite = logo, pressedSprite = logo, disabledSprite = Global.LoadSprite("Textures/" + greys[i]) };
        }
        w.sharemessage = Add<InputField>(Node("sharemessage", box));
        box = w.windows[5].transform;
        w.titletext = Txt("titletext", box);
        w.lastlevelt = Txt("lastlevelt", box);
        w.currentlevelt = Txt("currentlevelt", box);
        w.lastlevel = Img("lastlevel", box);
        w.currentlevel = Img("currentlevel", box);
        Btn("button5", box, w, "Choose", 1);
        w.ErrorWin = Node("ErrorWin", t, false);
        w.errortext = Txt("errortext", w.ErrorWin.transform);
        w.MessageWin = Node("MessageWin", t, false);
        w.msgtext = Txt("msgtext", w.MessageWin.transform);
        w.timetext = Txt("timetext", w.MessageWin.transform);
        w.HodeOnWin = Node("HodeOnWin", t, false);
        w.hodemsgtext = Txt("hodemsgtext", w.HodeOnWin.transform);
        // buttons for its own forms (nothing in the scripts calls them)
        Btn("ShowError", canvas, w, "SetShow", "网络错误");
        // 900000000 ticks of 100 ns is 90 seconds; the L keeps the argument a long even though the
        // value fits an int.
        Btn("ShowMessage", canvas, w, "SetShow", "新消息", 900000000L); // its age in ticks
        Btn("ShowSingle", canvas, w, "SetShow", "版本已更新", "知道了");
        Btn("ShowChoice", canvas, w, "SetShow", "确定删除？", "删除", "取消");
        Btn("ShowShare", canvas, w, "SetShowShareWindow", "分享测试结果");
        Btn("ShowHoldOn", canvas, w, "ShowHodeOnPage", "请稍候…");
    }

    // ---- the pop-up prefabs ----

    // PopupManager's popuppage: CPopupWindowNew holding a prefab per window type.
    public static GameObject PopupPage()
    {
        // The page is a root object. It becomes a prefab only after all eight window fields are
        // set, and each window has already been made a prefab of its own by Prefab.
        var page = Node("popuppage", null);
        var w = Add<CPopupWindowNew>(page);
        w.notification = Notification();
        w.noreply = NoReply();
        w.single = Single();
        w.choice = Choice();
        w.friend = Friend();
        w.share = Share();
        w.level = Level();
        w.hodeon = Hodeon();
        Engine.MakePrefab(page);
        return page;
    }

    // A window prefab's root (named after the field that holds it) with its hidden Container.
    static T Window<T>(string name, out Transform box) where T : PopWindow
    {
        // The root has no parent, and its Container is created inactive, so a window's content
        // stays hidden until something activates it.
        var window = Add<T>(Node(name, null));
        box = Node("Container", window.transform, false).transform;
        return window;
    }

    static T Prefab<T>(T window) where T : PopWindow
    {
        Engine.MakePrefab(window.gameObject);
        return window;
    }

    static PW_NoReply NoReply()
    {
        // Each builder stores the Container it got from Window in w.Container before filling it.
        var w = Window<PW_NoReply>("noreply", out var box);
        w.Container = box.gameObject;
        w.messagetext = Txt("messagetext", box);
        return Prefab(w);
    }

    static PW_Notification Notification()
    {
        var w = Window<PW_Notification>("notification", out var box);
        w.Container = box.gameObject;
        w.messagetext = Txt("messagetext", box);
        w.timetext = Txt("timetext", box);
        return Prefab(w);
    }

    static PW_Single Single()
    {
        var w = Window<PW_Single>("single", out var box);
        w.Container = box.gameObject;
        w.messagetext = Txt("messagetext", box);
        w.positive = Txt("positive", Btn("button", box, w, "Choose", 1).transform);
        return Prefab(w);
    }

    static PW_Choice Choice()
    {
        var w = Window<PW_Choice>("choice", out var box);
        w.Container = box.gameObject;
        w.messagetext = Txt("messagetext", box);
        // The left button calls Choose(1) and the right one Choose(0); positive and negative are
        // the labels of those two buttons.
        w.positive = Txt("positive", Btn("leftbutton", box, w, "Choose", 1).transform);
        w.negative = Txt("negative", Btn("rightbutton", box, w, "Choose", 0).transform);
        return Prefab(w);
    }

    static PW_Friend Friend()
    {
        var w = Window<PW_Friend>("friend", out var box);
        w.Container = box.gameObject;
        w.portrait = Add<PictureFromUrl>(Img("portrait", box).gameObject);
        w.nickname = Txt("nickname", box);
        w.grade = Txt("grade", box);
        w.messagetext = Txt("messagetext", box);
        var left = Btn("leftbutton", box, w, "Choose", 1);
        // leftbutton keeps the left button's RectTransform and split is kept as an object, while
        // the right button is reached only through its label.
        w.leftbutton = (RectTransform)left.transform;
        w.positive = Txt("positive", left.transform);
        w.split = Img("split", box).gameObject;
        w.negative = Txt("negative", Btn("rightbutton", box, w, "Choose", 0).transform);
        return Prefab(w);
    }

    static PW_Share Share()
    {
        var w = Window<PW_Share>("share", out var box);
        w.Container = box.gameObject;
        w.messagetext = Txt("messagetext", box);
        // The four share buttons pass 1 to 4 to Choose and are kept in fields; cancel passes 0 and
        // is not kept.
        w.wechat = Btn("wechat", box, w, "Choose", 1);
        w.moments = Btn("moments", box, w, "Choose", 2);
        w.qq = Btn("qq", box, w, "Choose", 3);
        w.weibo = Btn("weibo", box, w, "Choose", 4);
        Btn("cancel", box, w, "Choose", 0);
        return Prefab(w);
    }

    static PW_Level Level()
    {
        var w = Window<PW_Level>("level", out var box);
        w.Container = box.gameObject;
        w.title = Txt("title", box);
        w.lastlevel = Img("lastlevel", box);
        w.currentlevel = Img("currentlevel", box);
        // The level window's one button calls Choose(1) and is not kept in a field.
        Btn("button", box, w, "Choose", 1);
        return Prefab(w);
    }

    static PW_Hodeon Hodeon()
    {
        var w = Window<PW_Hodeon>("hodeon", out var box);
        w.Container = box.gameObject;
        w.messagetext = Txt("messagetext", box);
        return Prefab(w);
    }
}
