// The host's scenes for the assessments: the list with the tester dialog, the two older dialogs, and TestScene,
// the scene every test runs in.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Maps the two older dialogs' scene names to their builders.
    /// </summary>
    static void RegisterAssessment()
    {
        Engine.RegisterScene("AssessmentWindow", BuildAssessmentWindow);
        Engine.RegisterScene("AssessmentWindowForTest", BuildAssessmentWindowForTest);
    }

    // ---- the list and the tester dialog ----

    // "AssessmentPageForTest": the list (AssessmentInfoController, SlidePanelForFreeList and its EventTrigger on one object
    // over the whole screen, rows 72dp high, spinners at both ends) and AssessmentWindowNew.
    static void BuildAssessmentPage()
    {
        var canvas = Managers("AssessmentPage");
        var list = Node("List", canvas);
        Add<EventTrigger>(list);
        var panel = Add<SlidePanelForFreeList>(list);
        panel.curprefab = AssessmentRow();
        // Refresh sits on the top edge (y 1) and Load on the bottom edge (y 0). Both are children
        // of the list, so they move with it.
        panel.refreshObj = Spinner("Refresh", list.transform, 1);
        panel.loadObj = Spinner("Load", list.transform, 0);
        Add<AssessmentInfoController>(list);
        TesterDialog(canvas);
    }

    // The row prefab: the swipe layer holding the data panel with the icon, the two names and the arrow.
    static FreeItemUIForAssessment AssessmentRow()
    {
        // It has no parent: the row is a template, turned into a prefab below, and is not a child
        // of the list.
        var row = Add<FreeItemUIForAssessment>(Node("Row", null));
        row.slidepanel = Node("Slide", row.transform);
        row.datapanel = Node("Data", row.slidepanel.transform);
        var data = row.datapanel.transform;
        row.testicon = Img("icon", data);
        row.name1 = Txt("name1", data);
        row.name2 = Txt("name2", data);
        row.goimg = Img("go", data);
        // This comes after every child is attached, so the prefab holds the whole row.
        Engine.MakePrefab(row.gameObject);
        return row;
    }

    // A spinner 48dp high along the top (y 1) or bottom (y 0) edge of the list.
    static GameObject Spinner(string name, Transform list, float y)
    {
        var go = Node(name, list);
        var rect = (RectTransform)go.transform;
        rect.anchorMin = new Vector2(0, y);
        rect.anchorMax = new Vector2(1, y);
        // A width of 0 on top of the 0..1 anchors makes the spinner exactly as wide as the list.
        // 96 is its height.
        rect.sizeDelta = new Vector2(0, 96);
        Add<Image>(go);
        Add<RotateAnimation>(go);
        return go;
    }

    // AssessmentWindowNew: its hidden BGPanel with the gender pictures, the year ruler and Enter.
    static void TesterDialog(Transform canvas)
    {
        var w = Add<AssessmentWindowNew>(Node("AssessmentWindowNew", canvas));
        w.malelight = Global.LoadSprite("Textures/iconmaleh");
        w.malefade = Global.LoadSprite("Textures/iconmalen");
        w.femalelight = Global.LoadSprite("Textures/iconfemaleh");
        w.femalefade = Global.LoadSprite("Textures/iconfemalen");
        // Built inactive, so the dialog starts closed.
        w.BGPanel = Node("BGPanel", w.transform, false);
        var box = DialogBox(w.BGPanel.transform);
        // ChooseGender gets 1 for male and 2 for female. The buttons' Images are kept so the
        // window can swap the light and faded sprites on them.
        w.GenderMale = Btn("Male", box, w, "ChooseGender", 1).image;
        w.GenderFemale = Btn("Female", box, w, "ChooseGender", 2).image;
        // This cast throws InvalidCastException if the node is not a UI object with a
        // RectTransform.
        w.ageselecter = (RectTransform)YearRuler(box).transform;
        w.enterbtn = Btn("Enter", box, w, "EnterPress");
        Btn("Close", box, w, "Close");
    }

    // The dialog's window, 900 px wide in the middle of the screen.
    static Transform DialogBox(Transform parent)
    {
        var rect = (RectTransform)Node("Window", parent).transform;
        rect.anchorMin = rect.anchorMax = new Vector2(0.5f, 0.5f);
        // Both anchors are at the centre, so sizeDelta is the absolute size: 900 × 1200, centred
        // on the screen.
        rect.sizeDelta = new Vector2(900, 1200);
        return rect;
    }

    // AgeSelecter: ListArea takes the drags (900 px wide, so 60 px a year) and holds four year labels and four ticks.
    static AgeSelecter YearRuler(Transform box)
    {
        var a = Add<AgeSelecter>(Node("AgeSelecter", box));
        a.BGArea = a.gameObject;
        a.ListArea = (RectTransform)Node("ListArea", a.transform).transform;
        // With no extra arguments, Slide and SlideEnd receive the drag's BaseEventData.
        On(a.ListArea.gameObject, EventTriggerType.Drag, a, "Slide");
        On(a.ListArea.gameObject, EventTriggerType.EndDrag, a, "SlideEnd");
        a.choices = new List<Text>();
        a.choicelist = new List<RectTransform>();
        a.gradeationlist = new List<RectTransform>();
        // Index i is shared across the lists: choices[i] and choicelist[i] are the same label, as
        // its Text and as its RectTransform, and gradeationlist[i] is that label's tick.
        for (int i = 0; i < 4; i++)
        {
            var year = Txt("year" + i, a.ListArea);
            a.choices.Add(year);
            a.choicelist.Add(year.rectTransform);
            a.gradeationlist.Add(Img("tick" + i, a.ListArea).rectTransform);
        }
        return a;
    }

    // ---- the older dialogs (nothing in the scripts shows them: Open calls Show("ASTTest") as a wired button would) ----

    // AssessmentWindow: gender pictures and six birth-decade buttons.
    static void BuildAssessmentWindow()
    {
        var canvas = Managers("AssessmentPage");
        var w = Add<AssessmentWindow>(Node("AssessmentWindow", canvas));
        // It sits on the canvas, not under the inactive BGPanel, so it can be pressed while the
        // dialog is closed.
        Btn("Open", canvas, w, "Show", "ASTTest");
        w.BGPanel = Node("BGPanel", w.transform, false);
        var box = DialogBox(w.BGPanel.transform);
        w.Gender1 = Btn("Male", box, w, "ChooseGender", 1).image;
        w.Gender2 = Btn("Female", box, w, "ChooseGender", 2).image;
        // The groups are in button order: groups[i] labels button "Ages" + (i + 1), which calls
        // ChooseAges(i + 1). So "10后" goes with ChooseAges(1).
        var groups = new[] { "10后", "00后", "90后", "80后", "70后", "60后" };
        var images = new Image[6];
        var texts = new Text[6];
        for (int i = 0; i < 6; i++)
        {
            var button = Btn("Ages" + (i + 1), box, w, "ChooseAges", i + 1);
            images[i] = button.image;
            texts[i] = Txt("ages" + (i + 1), button.transform);
            texts[i].text = groups[i];
        }
        (w.Ages1, w.Ages2, w.Ages3, w.Ages4, w.Ages5, w.Ages6) = (images[0], images[1], images[2], images[3], images[4], images[5]);
        (w.ages1, w.ages2, w.ages3, w.ages4, w.ages5, w.ages6) = (texts[0], texts[1], texts[2], texts[3], texts[4], texts[5]);
        w.enterbtn = Btn("Enter", box, w, "EnterPress");
        Btn("Close", box, w, "Close");
    }

    // AssessmentWindowForTest: a gender picture with two buttons, the subject id and age fields.
    static void BuildAssessmentWindowForTest()
    {
        var canvas = Managers("AssessmentPage");
        var w = Add<AssessmentWindowForTest>(Node("AssessmentWindowForTest", canvas));
        Btn("Open", canvas, w, "Show", "ASTTest");
        w.BGPanel = Node("BGPanel", w.transform, false);
        var box = DialogBox(w.BGPanel.transform);
        // There is one picture for both genders. The gender buttons keep no Image, so the chosen
        // gender shows only here.
        w.GenderImg = Img("Gender", box);
        Btn("Male", box, w, "ChooseGender", 1);
        Btn("Female", box, w, "ChooseGender", 2);
        // EditSubjectID and EditAges receive the field's text when editing ends.
        w.SubIDInput = TesterField("SubjectID", box, w, "EditSubjectID");
        w.AgeInput = TesterField("Age", box, w, "EditAges");
        w.enterbtn = Btn("Enter", box, w, "EnterPress");
        Btn("Close", box, w, "Close");
    }

    // An InputField whose end of editing calls target.method(text).
    static InputField TesterField(string name, Transform parent, Object target, string method)
    {
        var field = Add<InputField>(Node(name, parent));
        field.onEndEdit.AddPersistentListener(target, method);
        return field;
    }

    // ---- the test scene ----

    // The scene every test runs in: Managers(curscenename), the hidden GamePanel, the HUD with the hidden result panel
    // (AssessmentUIController with all its fields; Back and the result's BackButton call Exit), and the test controller T on
    // "Test", beside GamePanel and not under it (GamePanel is hidden between blocks, which would stop its coroutines).
    // APITool is not here: it comes from "Main" (DontDestroyOnLoad). ShareSheet adds ScreenShot, the share sheet and the
    // result panel's Share button.
    // A test's builder takes the controller, builds its own objects under GamePanel and fills the controller's fields:
    //     static void BuildPAL()
    //     {
    //         var test = TestScene<PALGameController>("PALTest");
    //         var game = test.GamePanel.transform;
    //         test.qimg = Img("qimg", game);
    //         ...
    //     }
    // and registers it in its Register line: Engine.RegisterScene("PALTest", BuildPAL).
    public static T TestScene<T>(string curscenename) where T : AssessmentTest
    {
        var canvas = Managers(curscenename);
        // The test controller must activate GamePanel, because it is built inactive.
        var game = Node("GamePanel", canvas, false);
        var ui = Add<AssessmentUIController>(Node("AssessmentUI", canvas));
        var hud = ui.transform;
        // The canvas from Managers must be a RectTransform, or this cast throws.
        ui.Tran = (RectTransform)canvas;
        ui.BackPanel = (RectTransform)Btn("Back", hud, ui, "Exit").transform;
        ui.ProcessPanel = Img("Process", hud).rectTransform;
        ui.ProcessImg = Ring("ProcessImg", ui.ProcessPanel);
        ui.qtext = Txt("qtext", hud);
        ui.Result = Txt("Result", hud);
        // Result stays inactive until the controller shows it.
        ui.Result.gameObject.SetActive(false);

        var panel = Node("ResultPanel", hud, false).transform;
        ui.ResultPanel = panel.gameObject;
        ui.assesst = Txt("assesst", panel);
        ui.bgimg = Img("bgimg", panel);
        ui.fillimg = Ring("fillimg", panel);
        ui.percentagetext = Txt("percentage", panel);
        ui.t1 = Txt("t1", panel);
        ui.t2 = Txt("t2", panel);
        // Each fixed label (the name ending in t) is set here. The Txt right after it holds the
        // value the controller fills.
        ui.scoret = ResultLabel("scoret", panel, "得分");
        ui.scoretext = Txt("score", panel);
        ui.totalnumbert = ResultLabel("totalnumbert", panel, "题目数");
        ui.totalnumbertext = Txt("totalnumber", panel);
        ui.corratet = ResultLabel("corratet", panel, "正确率");
        ui.correctratetext = Txt("correctrate", panel);
        ui.avtimetext = Txt("avtime", panel);
        // BackButton calls the same Exit as the HUD's Back.
        var back = Btn("BackButton", panel, ui, "Exit");
        ui.backbtnimg = back.image;
        ui.backbtntext = ResultLabel("backbtntext", back.transform, "返回");
        // This must come after the panel is built, because the Share button goes on the result
        // panel.
        ShareSheet(canvas, panel, ui);

        var test = Add<T>(Node("Test", canvas));
        // These are assigned after Add<T>. If the object is active, Unity has already run the
        // controller's Awake, so only Start and later see these fields.
        test.Tran = (RectTransform)canvas;
        test.GamePanel = game;
        return test;
    }

    // The result panel's Share button (AssessmentShare), ScreenShot, ShotSharePicture, ShareManager with its ShareSDK, and
    // the hidden share sheet (AssessmentShareController) whose buttons call Select(1 WeChat, 2 Moments, 4 Weibo, 0 cancel).
    static void ShareSheet(Transform canvas, Transform panel, AssessmentUIController ui)
    {
        Btn("ShareButton", panel, ui, "AssessmentShare");
        // These are new root objects in the scene, not children of the canvas.
        Add<ScreenShot>(new GameObject("ScreenShot"));
        Add<ShotSharePicture>(new GameObject("ShareObj"));
        var share = new GameObject("ShareManager");
        Add<cn.sharesdk.unity3d.ShareSDK>(share);
        Add<ShareManager>(share);
        var s = Add<AssessmentShareController>(Node("AssessmentShare", canvas));
        // The share sheet starts hidden.
        s.BG = Node("BG", s.transform, false);
        var box = s.BG.transform;
        s.sharewechat = Btn("ShareWeChat", box, s, "Select", 1).image;
        s.sharewechatcircles = Btn("ShareMoments", box, s, "Select", 2).image;
        s.shareweibo = Btn("ShareWeibo", box, s, "Select", 4).image;
        s.textwechat = Txt("textwechat", box);
        s.textwechatcircles = Txt("textwechatcircles", box);
        s.textweibo = Txt("textweibo", box);
        // The cancel text lives on its button. The other three texts sit in the box beside their
        // buttons.
        s.textcancle = Txt("textcancle", Btn("ShareCancel", box, s, "Select", 0).transform);
    }

    // A radial Image filled by the code, empty at first.
    static Image Ring(string name, Transform parent)
    {
        var image = Img(name, parent);
        // Image's default fill method is Radial360, so fillAmount 0..1 sweeps a full circle.
        image.type = Image.Type.Filled;
        image.fillAmount = 0;
        return image;
    }

    /// <summary>
    /// A Txt whose text is set here, at build time.
    /// </summary>
    static Text ResultLabel(string name, Transform parent, string text)
    {
        var label = Txt(name, parent);
        label.text = text;
        return label;
    }
}
