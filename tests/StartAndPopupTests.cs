// Start and privacy gate, back key, links and pop-up windows, run through the host's scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the start scene, the back key and the popup managers through the host. The tests check
/// texts, scene changes and the answers broadcast under each pop-up's keyword.
/// </summary>
public class StartAndPopupTests : HostTest
{
    /// <summary>
    /// Filled by Listen in the order the answers arrive.
    /// </summary>
    readonly List<string> heard = new List<string>();

    // Records "keyword=result" for each answer broadcast under these keywords.
    void Listen(params string[] keys)
    {
        // Registered under the owner "test"; each answer is the broadcast data's result field.
        foreach (var key in keys) BroadcastManager.GetInstance().register("test", key, d => heard.Add(key + "=" + d["result"]));
    }

    static void Escape()
    {
        Engine.PressKey(KeyCode.Escape);
        // Frames run after the key so its handler acts before the test looks.
        Engine.Run(0.1f);
    }

    // ---- start and privacy gate, links ----

    [Fact]
    public void FirstStartShowsTheAgreementAndAgreeingGoesToTheList()
    {
        Start("Main");
        // A start with no saved agreement shows the agreement window.
        Assert.NotNull(Shown("window"));
        // Disagreeing stays on Main and stores nothing, so the window comes back on the next
        // start.
        Tap("Disagree");
        Assert.Equal("Main", Engine.CurrentScene);
        Assert.False(PlayerPrefs.HasKey("AgreementState"));

        Tap("Agree");
        // Agreeing stores AgreementState 1 and loads the list.
        Assert.Equal(1, PlayerPrefs.GetInt("AgreementState"));
        Assert.Equal("AssessmentPageForTest", Engine.CurrentScene);
        // SceneManager keeps its own name for the list scene, which differs from the host's scene
        // name.
        Assert.Equal("AssessmentPage", SceneManager.GetInstance().curscenename);
    }

    [Fact]
    public void ALaterStartGoesStraightToTheList()
    {
        // Both starts share this data folder, so the stored agreement survives between them.
        string data = Directory.CreateTempSubdirectory("host-test").FullName;
        Start("Main", data);
        Tap("Agree");

        Start("Main", data);
        // With AgreementState stored, the list loads with no taps.
        Assert.Equal("AssessmentPageForTest", Engine.CurrentScene);
        Assert.DoesNotContain(output, l => l.StartsWith("exception"));
    }

    [Fact]
    public void TheLinksOpenTheirAddresses()
    {
        Start("Main");
        Tap("AgreementLink");
        Tap("PolicyLink");
        Tap("HelpLink");
        Tap("AssessmentHelpLink");
        // The addresses are logged in the order they were tapped.
        Assert.Equal(new[]
        {
            "open url: http://www.assessment-vendor.example/privacy-policy",
            "open url: http://www.company.example/privacy-policy",
            "open url: http://blog.company.example/brainpkchang-jian-wen-ti-jie-da/",
            "open url: http://blog.company.example/guan-yu-brainpkren-zhi-ping-gu-ce-shi/",
        }, output.Where(l => l.StartsWith("open url")));
    }

    // ---- back key ----

    [Fact]
    public void EscapeOnTheListAsksToQuitAndOneQuits()
    {
        Start("AssessmentPageForTest");
        Escape();
        var w = Open<PW_Choice>();
        // positive holds the quit text and negative the cancel text, so leftbutton quits and
        // rightbutton cancels.
        Assert.Equal(("确定退出？", "退出", "取消"), (w.messagetext.text, w.positive.text, w.negative.text));
        Tap("rightbutton");
        Assert.False(w.Container.activeSelf);
        // Cancelling closes the window without quitting.
        Assert.False(Engine.QuitRequested);

        Escape();
        Tap("leftbutton");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void EscapeInATestPausesTheClockUntilAnswered()
    {
        Start("ASTTest");
        Escape();
        Assert.Equal("确定退出测试？", Open<PW_Choice>().messagetext.text);
        // The question pauses time at 0 until it is answered.
        Assert.Equal(0f, Time.timeScale);
        Tap("rightbutton");
        // Cancelling restores time and stays in the test.
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("ASTTest", Engine.CurrentScene);

        Escape();
        Tap("leftbutton");
        // Quitting also restores time, then goes back to the list.
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("AssessmentPageForTest", Engine.CurrentScene);
    }

    // ---- PopupManager ----

    [Fact]
    public void MessageFormsShowTheirTexts()
    {
        Start("AssessmentPageForTest");
        var pm = PopupManager.GetInstance();
        pm.PopupMessage("one", "only one button", "OK");
        Assert.Equal(("only one button", "OK"), (Open<PW_Single>().messagetext.text, Open<PW_Single>().positive.text));

        pm.PopupMessage("two", "two buttons", "Yes", "No");
        // The JSON form takes its text from content.
        pm.PopupMessage("ext", Json("{\"content\":\"from data\",\"ext\":{}}"), "Go", "Stay");
        var texts = Engine.AllObjects().Select(g => g.GetComponent<PW_Choice>()).Where(w => w != null && w.used)
            .Select(w => w.messagetext.text + "|" + w.positive.text + "|" + w.negative.text);
        // Both choice windows are in use at once, in the order they were asked for.
        Assert.Equal(new[] { "two buttons|Yes|No", "from data|Go|Stay" }, texts);
    }

    [Fact]
    public void FriendShareAndLevelFormsShowTheirContent()
    {
        Start("AssessmentPageForTest");
        var pm = PopupManager.GetInstance();
        pm.PopupFriendMessage("friend", Json("{\"content\":\"be friends?\",\"ext\":{\"info\":{\"headimguri\":\"\",\"nickname\":\"Tom\",\"gender\":\"1\",\"province\":\"\",\"country\":\"China\"}}}"), "Accept");
        var f = Open<PW_Friend>();
        // Gender "1" reads as 男; with an empty province, the line shows the gender and the
        // country.
        Assert.Equal(("be friends?", "Tom", "男 China", "Accept"), (f.messagetext.text, f.nickname.text, f.grade.text, f.positive.text));
        // The friend form's split object stays hidden.
        Assert.False(f.split.activeSelf);

        pm.PopupShareWindow("share", "share your score", "0");
        Assert.Equal("share your score", Open<PW_Share>().messagetext.text);
        // In this scene the share window's wechat button is enabled.
        Assert.True(Open<PW_Share>().wechat.interactable);

        pm.PopupLevelChange("level", Json("{\"ext\":{\"levelChange\":-1,\"lastLevel\":3,\"currLevel\":2}}"));
        // A levelChange of -1 gives the demotion title.
        Assert.Equal("很遗憾，您降级了", Open<PW_Level>().title.text);
    }

    [Fact]
    public void AButtonsResultReachesTheKeywordListener()
    {
        Start("AssessmentPageForTest");
        Listen("ask", "share");
        PopupManager.GetInstance().PopupMessage("ask", "sure?", "Yes", "No");
        Tap("leftbutton");
        PopupManager.GetInstance().PopupMessage("ask", "sure?", "Yes", "No");
        Tap("rightbutton");
        PopupManager.GetInstance().PopupShareWindow("share", "share", "0");
        Tap("qq");
        // leftbutton answers 1, rightbutton 0, and the share window's qq button 3.
        Assert.Equal(new[] { "ask=1", "ask=0", "share=3" }, heard);
    }

    [Fact]
    public void SinglePopupsShowOneAfterTheOther()
    {
        Start("AssessmentPageForTest");
        Listen("first", "second");
        var pm = PopupManager.GetInstance();
        pm.PopupMessage("first", "saved");
        // The third argument is the message's age in ticks, five minutes here.
        pm.PopupMessage("second", "a friend wrote", 5 * TimeSpan.TicksPerMinute);
        Engine.Run(0.1f);
        Assert.Equal("saved", Open<PW_NoReply>().messagetext.text);
        // The notification waits while the first pop-up is open.
        Assert.DoesNotContain(Engine.AllObjects(), g => g.GetComponent<PW_Notification>() != null);

        Engine.Run(2f);
        // After about two seconds the no-reply pop-up closes with answer 0, and the notification
        // takes its place.
        Assert.Equal(new[] { "first=0" }, heard);
        var n = Open<PW_Notification>();
        // Five minutes of ticks show as 5分钟前.
        Assert.Equal(("a friend wrote", "5分钟前"), (n.messagetext.text, n.timetext.text));

        Engine.Run(2f);
        Assert.Equal(new[] { "first=0", "second=0" }, heard);
        // The notification likewise closes after two seconds with answer 0.
        Assert.False(n.Container.activeSelf);
    }

    [Fact]
    public void AQueuedPopupWithoutAWindowIsAnsweredZero()
    {
        Start("AssessmentPageForTest");
        Listen("multi", "typo", "next");
        var pm = PopupManager.GetInstance();
        // A task of type multiple is answered 0 without opening a window.
        pm.AddTask(Json("{\"keyword\":\"multi\",\"type\":\"multiple\",\"poptype\":\"single\",\"message\":\"m\"}"));
        // a mistake the code checks for: a type no window knows
        pm.AddTask(Json("{\"keyword\":\"typo\",\"type\":\"toast\",\"poptype\":\"single\",\"message\":\"m\"}"));
        pm.PopupMessage("next", "after them");
        Engine.Run(0.2f);
        // Both queued tasks are answered 0 before the next pop-up shows.
        Assert.Equal(new[] { "multi=0", "typo=0" }, heard);
        // The unknown type is logged with its name.
        Assert.Contains("未知弹窗类型 : toast", output);
        Assert.Equal("after them", Open<PW_NoReply>().messagetext.text);
    }

    [Fact]
    public void HideClosesEveryOpenWindow()
    {
        Start("AssessmentPageForTest");
        Listen("ask", "HodeOn");
        PopupManager.GetInstance().PopupMessage("ask", "sure?", "Yes", "No");
        PopupManager.GetInstance().PopupHodeOnPage("wait");
        Engine.Run(0.1f);
        var windows = new[] { Open<PW_Choice>().Container, Open<PW_Hodeon>().Container };
        // Hide closes both windows and answers each keyword with 0, the hold-on page under HodeOn.
        PopupManager.GetInstance().Hide();
        Assert.All(windows, w => Assert.False(w.activeSelf));
        Assert.Equal(new[] { "ask=0", "HodeOn=0" }, heard);
    }

    [Fact]
    public void TheHoldOnPageClosesOnShareCallbackOrAfterTenSeconds()
    {
        Start("AssessmentPageForTest");
        Listen("HodeOn");
        var pm = PopupManager.GetInstance();
        pm.PopupHodeOnPage("sharing…");
        var w = Open<PW_Hodeon>();
        Assert.Equal("sharing…", w.messagetext.text);
        // A ShareCallback broadcast closes the hold-on page at once and answers HodeOn with 0.
        BroadcastManager.GetInstance().BroadCast("ShareCallback", new JsonData());
        Assert.False(w.Container.activeSelf);

        pm.PopupHodeOnPage("still sharing");
        // The page's own timer closes it somewhere between 9.5 and 10.5 seconds.
        Engine.Run(9.5f);
        Assert.True(w.Container.activeSelf);
        Engine.Run(1f);
        Assert.False(w.Container.activeSelf);
        Assert.Equal(new[] { "HodeOn=0", "HodeOn=0" }, heard);
    }

    // ---- CPopupWindow and PopupManagerForSave ----

    [Fact]
    public void CPopupWindowRoutesToTheSameWindowsAndShowsItsOwn()
    {
        Start("CPopupWindow");
        var cpw = UnityEngine.Object.FindObjectOfType<CPopupWindow>();
        var answers = new List<int>();
        // The callback receives the result directly, and the window is built under the
        // CPopupWindow.
        cpw.PopupMessage(Json("{\"keyword\":\"k\",\"message\":\"routed\",\"positive\":\"Y\",\"negative\":\"N\",\"type\":\"choice\",\"poptype\":\"single\"}"), d => answers.Add((int)d["result"]));
        var w = Open<PW_Choice>();
        Assert.Same(cpw.transform, w.transform.parent);
        Assert.Equal("routed", w.messagetext.text);
        Tap("leftbutton");
        Assert.Equal(new[] { 1 }, answers);

        // A single text opens an error window that closes after about two seconds.
        cpw.SetShow("no network");
        Assert.Equal("no network", cpw.errortext.text);
        Assert.True(cpw.ErrorWin.activeSelf);
        Engine.Run(2.1f);
        Assert.False(cpw.ErrorWin.activeSelf);

        // A text with ticks opens the message window, with 3 hours shown as 3小时前.
        cpw.SetShow("new message", 3 * TimeSpan.TicksPerHour);
        Assert.True(cpw.MessageWin.activeSelf);
        Assert.Equal(("new message", "3小时前"), (cpw.msgtext.text, cpw.timetext.text));

        // A text with two button labels opens windows[2], and leftbutton2 closes it along with the
        // background panel.
        cpw.SetShow("sure?", "Y", "N");
        Tap("leftbutton2");
        Assert.False(cpw.windows[2].activeSelf || cpw.BgPanel.activeSelf);

        // the share window gives each button its pressed and grey pictures, also to a button that had none
        cpw.sharebuttons[1].spriteState = new UnityEngine.UI.SpriteState();
        cpw.SetShowShareWindow("share");
        var state = cpw.sharebuttons[1].spriteState;
        // The highlighted and pressed pictures are the same, and disabled has its own.
        Assert.Equal(("logowechatq", "logowechatq", "logowechatqg"), (state.highlightedSprite?.name, state.pressedSprite?.name, state.disabledSprite?.name));
    }

    // The hold-on page's timer closes only the hold-on page: an error shown meanwhile still goes after its two seconds.
    [Fact]
    public void CPopupWindowHoldOnTimerLeavesTheOtherWindowsTimers()
    {
        Start("CPopupWindow");
        var cpw = UnityEngine.Object.FindObjectOfType<CPopupWindow>();
        // The hold-on page starts at 0 s and the error follows at 9 s.
        cpw.ShowHodeOnPage("wait");
        Engine.Run(9f);
        cpw.SetShow("no network");
        Engine.Run(1.5f);
        // At 10.5 s the hold-on page's ten seconds are over, while the error has had only 1.5 s.
        Assert.False(cpw.HodeOnWin.activeSelf);
        Engine.Run(1f);
        // At 11.5 s the error's own two seconds have run out.
        Assert.False(cpw.ErrorWin.activeSelf);
    }

    [Fact]
    public void PopupManagerForSaveQueuesChoicesAndAnswersUnderItsOwnName()
    {
        Start("PopupManagerForSave");
        Listen("a", "b", "HodeOn");
        var pm = PopupManagerForSave.GetInstance();
        pm.PopupMessage("a", "first", "Y", "N");
        pm.PopupMessage("b", "second", "Y", "N");
        // The second choice waits until the first is answered.
        Assert.Equal("first", Open<PW_Choice>().messagetext.text);
        Tap("leftbutton");
        Assert.Equal("second", Open<PW_Choice>().messagetext.text);
        Tap("rightbutton");

        pm.PopupHodeOnPage("saving");
        // ShareCallback closes this manager's hold-on page too, answered under HodeOn.
        BroadcastManager.GetInstance().BroadCast("ShareCallback", new JsonData());
        Assert.Equal(new[] { "a=1", "b=0", "HodeOn=0" }, heard);
    }
}
