// The list, the tester dialogs, the test scene, the upload and the API client, run through the host's scenes.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test opens a scene through the base class's helpers, feeds it presses, drags, taps or typed
/// text, lets frames pass with Engine.Run or RunUntil, then checks what is shown, what PlayerPrefs
/// holds, what was logged to output or what the test server received.
/// </summary>
public class AssessmentFlowTests : HostTest
{
    static void TypeInto(string name, string text)
    {
        // Ending the edit hands the text to the shown field as if typed. The 0.1 s of frames lets
        // the scene act on it before the caller checks PlayerPrefs or taps Enter.
        Engine.EndEdit(Shown(name), text);
        Engine.Run(0.1f);
    }

    // The list covers the screen and its rows are 72dp (144 px) high: the screen height of row i's middle.
    static float RowY(int i) => 1920 - (i + 0.5f) * 144;

    static void TapRow(int i)
    {
        // A press and release at one point, with no drag between them, is a tap on row i. For row
        // 3 the point's y is 1920 - 3.5 × 144 = 1416.
        var at = new Vector2(540, RowY(i));
        Engine.PointerDown(Shown("List"), at);
        Engine.PointerUp(Shown("List"), at);
        Engine.Run(0.1f);
    }

    /// <summary>
    /// Every object carrying a row component, whether it holds data or not. The list keeps a fixed
    /// pool of them, 15 in the first test, and reuses them for all the names.
    /// </summary>
    static List<FreeItemUIForAssessment> Rows() =>
        Engine.AllObjects().Select(g => g.GetComponent<FreeItemUIForAssessment>()).Where(r => r != null).ToList();

    // The names of the rows holding data, top to bottom.
    static List<string> Names() => Rows().Where(r => r.datapanel.activeSelf)
        .OrderByDescending(r => ((RectTransform)r.transform).anchoredPosition.y).Select(r => r.name1.text).ToList();

    /// <summary>
    /// The eighteen test names in the order the list shows them; tests compare slices of it with
    /// Names().
    /// </summary>
    static readonly string[] AllNames = { "AST", "B/LC", "DMS", "IST", "PAL", "PRM", "RTI", "RVP", "SRM", "SSP", "SWM", "PVS", "PPC", "PNC", "PEA", "PFN", "PRA", "PMT" };

    // ---- the list ----

    [Fact]
    public void TheListShowsTheEighteenTestsReusingItsRowsWhenDragged()
    {
        Start("AssessmentPageForTest");
        Assert.Equal(15, Rows().Count);
        Assert.Equal(AllNames.Take(15), Names());
        // The PAL row's icon is the sprite named for PAL, so each row's picture follows the data
        // it holds.
        Assert.Equal("asslistpal", Rows().Single(r => r.name1.text == "PAL").testicon.sprite.name);

        // A 600 px upward drag is about 4.2 rows. The pool stays at 15 rows, but the shown names
        // move from the first fifteen to the last fifteen, so rows leaving the top were refilled
        // with the later names.
        Program.Drag(Shown("List"), new Vector2(0, 600));
        Engine.Run(0.5f);
        Assert.Equal(15, Rows().Count);
        Assert.Equal(AllNames.Skip(3), Names());
    }

    [Fact]
    public void PressingThePalRowTintsItAndReleasingOpensTheDialogForPalTest()
    {
        Start("AssessmentPageForTest");
        // only the load is looked at here, whatever PALTest holds
        Engine.RegisterScene("PALTest", () => new GameObject("PAL"));
        var pal = Rows().Single(r => r.name1.text == "PAL");
        // RowY(4) is the fifth row, which holds PAL (index 4 in AllNames). While the press is
        // held, the name takes the pressed colour and no dialog shows yet.
        Engine.PointerDown(Shown("List"), new Vector2(540, RowY(4)));
        Assert.Equal(new Color32(44, 227, 229, 255), (Color32)pal.name1.color);
        Assert.Null(Shown("BGPanel"));
        Engine.PointerUp(Shown("List"), new Vector2(540, RowY(4)));
        // On release the name returns to its normal colour. The dialog appears only once Run has
        // let frames pass.
        Assert.Equal(new Color32(30, 99, 103, 255), (Color32)pal.name1.color);
        Engine.Run(0.1f);
        Assert.NotNull(Shown("BGPanel"));
        // Enter loads the scene named after the row with "Test" added: PALTest here, ASTTest for
        // the first row.
        Tap("Enter");
        Assert.Equal("PALTest", Engine.CurrentScene);
    }

    [Fact]
    public void PullingPastTheTopTurnsTheSpinnerUntilTheListIsBack()
    {
        Start("AssessmentPageForTest");
        // Engine.Find is used because the spinner starts inactive, and Shown returns null for
        // objects that are not shown, as with BGPanel before a tap.
        var spinner = Engine.Find("Refresh");
        Assert.False(spinner.activeSelf);
        // Dragging 300 px downward pulls the list past its top. After 0.2 s the spinner is on and
        // turned; 1.5 s later it stands at 0 again.
        Program.Drag(Shown("List"), new Vector2(0, -300));
        Engine.Run(0.2f);
        Assert.True(spinner.activeSelf);
        Assert.NotEqual(0f, spinner.transform.eulerAngles.z);
        Engine.Run(1.5f);
        Assert.Equal(0f, spinner.transform.eulerAngles.z);
        // back at the top; the spare row now waits empty above it
        Assert.Equal(AllNames.Take(14), Names());
        Assert.Null(Shown("BGPanel"));
    }

    /// <summary>
    /// The list's scrolling component, whose fields and methods later tests set or call directly.
    /// </summary>
    static SlidePanelForFreeList List() => Shown("List").GetComponent<SlidePanelForFreeList>();

    [Fact]
    public void PressingTheGlidingListStopsItAndTheNextTapOpensARow()
    {
        Start("AssessmentPageForTest");
        var list = Shown("List");
        // Five 20 px drags, one a frame, move the finger 100 px, which is why the release is at
        // 960 + 100 = 1060.
        Engine.PointerDown(list, new Vector2(540, 960));
        for (int i = 0; i < 5; i++)
        {
            Engine.Drag(list, new Vector2(0, 20));
            Engine.Step();
        }
        Engine.PointerUp(list, new Vector2(540, 1060));
        // let go while moving 20 px a frame: the list glides on, until pressed
        foreach (var entry in list.GetComponent<EventTrigger>().triggers.Where(e => e.eventID == EventTriggerType.EndDrag))
            entry.callback.Invoke(new PointerEventData(null) { position = new Vector2(540, 1060), delta = new Vector2(0, 20) });
        Engine.Run(0.1f);
        // This tap lands while the list still glides, so it only stops it. Row positions are then
        // taken, and a further second of frames must leave them unchanged, with no dialog opened.
        TapRow(3);
        var rows = Rows().Select(r => ((RectTransform)r.transform).anchoredPosition.y).ToList();
        Engine.Run(1);
        Assert.Equal(rows, Rows().Select(r => ((RectTransform)r.transform).anchoredPosition.y));
        Assert.Null(Shown("BGPanel"));

        // On a still list the same tap opens the dialog.
        TapRow(3);
        Assert.NotNull(Shown("BGPanel"));
    }

    [Fact]
    public void AShorterListWithoutALoadSpinnerComesBackFromPastItsEnd()
    {
        Start("AssessmentPageForTest");
        Program.Drag(Shown("List"), new Vector2(0, 600));
        Engine.Run(0.5f);
        // With the load spinner removed and 16 entries given, the list must come back from past
        // its end on its own. Any exception would show as an output line starting with
        // "exception".
        List().loadObj = null;
        List().RefreshInfo(AllNames.Take(16).Select(n => Json("{\"icon\":\"asslistast\",\"name1\":\"" + n + "\",\"name2\":\"\"}")).ToList());
        List().CheckOverState();
        Engine.Run(1);
        Assert.DoesNotContain(output, l => l.StartsWith("exception"));
        // the sixteenth row back at the bottom, and the list answers a tap there
        var last = Rows().Where(r => r.datapanel.activeSelf).OrderBy(r => ((RectTransform)r.transform).anchoredPosition.y).First();
        // Sixteen 144 px rows make 2304 px, 384 more than the 1920 px screen. With the list at its
        // end, the last row's y is -15 × 144 + 384 = -1776.
        Assert.Equal(("PFN", -1776.0), (last.name1.text, System.Math.Round(((RectTransform)last.transform).anchoredPosition.y)));
        // y 72 is the middle of the bottom 144 px, where the sixteenth row now sits.
        Engine.PointerDown(Shown("List"), new Vector2(540, 72));
        Engine.PointerUp(Shown("List"), new Vector2(540, 72));
        Engine.Run(0.1f);
        Assert.NotNull(Shown("BGPanel"));
    }

    [Fact]
    public void AListAboveABottomBarTintsAndOpensTheRowPressed()
    {
        Load("AssessmentPageForTest");
        ((RectTransform)Engine.Find("List").transform).anchorMin = new Vector2(0, 0.1f);   // a 192 px bar below it
        Engine.Run(0.1f);
        var pal = Rows().Single(r => r.name1.text == "PAL");
        Engine.PointerDown(Shown("List"), new Vector2(540, RowY(4)));
        Assert.Equal(new Color32(44, 227, 229, 255), (Color32)pal.name1.color);
        Engine.PointerUp(Shown("List"), new Vector2(540, RowY(4)));
        Engine.Run(0.1f);
        // PALTest is registered only after the tap. It just has to exist by the time Enter loads
        // it.
        Engine.RegisterScene("PALTest", () => new GameObject("PAL"));
        Tap("Enter");
        Assert.Equal("PALTest", Engine.CurrentScene);
    }

    // The same rows side by side (144 px wide): pushed up, a row's swipe layer follows the finger and stays open past half its width.
    [Fact]
    public void ARowOfASideBySideListSwipedUpStaysOpen()
    {
        Load("AssessmentPageForTest");
        List().isHorizontal = true;
        Engine.Run(0.1f);
        var list = Shown("List");
        // The rows now stand side by side, 144 px each. x 560 lies in the fourth row, IST (index
        // 3), and the finger then moves up 5 × 30 = 150 px.
        Engine.PointerDown(list, new Vector2(560, 960));   // the right part of the fourth row (432-576)
        for (int i = 0; i < 5; i++)
        {
            Engine.Drag(list, new Vector2(0, 30));
            Engine.Step();
        }
        var slide = Rows().ToDictionary(r => r.name1.text, r => (RectTransform)r.slidepanel.transform);
        // After those drags the IST swipe layer stands at 90 px, not the full 150 px the finger
        // moved; the test pins this value.
        Assert.Equal(90f, slide["IST"].anchoredPosition.y);
        Engine.PointerUp(list, new Vector2(560, 1110));
        foreach (var entry in list.GetComponent<EventTrigger>().triggers.Where(e => e.eventID == EventTriggerType.EndDrag))
            entry.callback.Invoke(new PointerEventData(null) { position = new Vector2(560, 1110), delta = new Vector2(0, 30) });
        Engine.Run(1);
        // Only the pressed row's swipe layer has moved. Since 90 px is past half of 144, after the
        // release it settles fully open at 144.
        Assert.Equal(new[] { "IST" }, slide.Where(s => s.Value.anchoredPosition.y != 0).Select(s => s.Key));
        Assert.Equal(144f, slide["IST"].anchoredPosition.y);
    }

    // ---- the tester dialog ----

    [Fact]
    public void TheDialogStoresGenderAndTheSnappedYearAndEnterLoadsTheTest()
    {
        Start("AssessmentPageForTest");
        TapRow(0);
        var dialog = AssessmentWindowNew.GetInstance();
        // Tapping Female swaps the sprites of the two gender icons and stores "female" in
        // PlayerPrefs at once, before Enter.
        Assert.Equal(("iconmaleh", "iconfemalen"), (dialog.GenderMale.sprite.name, dialog.GenderFemale.sprite.name));
        Tap("Female");
        Assert.Equal(("iconmalen", "iconfemaleh"), (dialog.GenderMale.sprite.name, dialog.GenderFemale.sprite.name));
        Assert.Equal("female", PlayerPrefs.GetString("AssessTesterGender"));

        // The year starts at 1990 and is stored as an int under AssessTesterAges.
        Assert.Equal(1990, PlayerPrefs.GetInt("AssessTesterAges"));
        // 60 px a year: 290 px to the left is a little less than five years later
        Program.Drag(Shown("ListArea"), new Vector2(-290, 0));
        // -290 / 60 ≈ 4.83 years, snapped to 5, giving 1995.
        Assert.Equal(1995, PlayerPrefs.GetInt("AssessTesterAges"));
        // The slide offset is 95 × 60 = 5700 px, checked to two decimals. Counting 95 years back
        // from 1995, offset 0 stands for 1900.
        Assert.Equal(95 * 60f, UnityEngine.Object.FindObjectOfType<AgeSelecter>().slideoffset, 2);

        Tap("Enter");
        Assert.Equal("ASTTest", Engine.CurrentScene);
    }

    // ---- the older dialogs ----

    [Fact]
    public void TheOlderDialogsStoreTheirValuesAndLoadTheScene()
    {
        Start("AssessmentWindow");
        Tap("Open");
        Tap("Ages3");
        Tap("Female");
        Assert.Equal("bgcirclerect", Shown("Ages3").GetComponent<Image>().sprite.name);
        // This older dialog stores the age under the same key as a string ("ages90"), where the
        // new dialog stores an int year.
        Assert.Equal(("female", "ages90"), (PlayerPrefs.GetString("AssessTesterGender"), PlayerPrefs.GetString("AssessTesterAges")));
        Tap("Enter");
        Assert.Equal("ASTTest", Engine.CurrentScene);

        Start("AssessmentWindowForTest");
        Tap("Open");
        TypeInto("SubjectID", "S01");
        TypeInto("Age", "7");
        Tap("Female");
        Assert.Equal("bgfemale", Shown("Gender").GetComponent<Image>().sprite.name);
        // The second older dialog stores the typed age "7" as a string and also keeps the subject
        // id under SubjectID.
        Assert.Equal(("S01", "7", "female"), (PlayerPrefs.GetString("SubjectID"), PlayerPrefs.GetString("AssessTesterAges"), PlayerPrefs.GetString("AssessTesterGender")));
        Tap("Enter");
        Assert.Equal("ASTTest", Engine.CurrentScene);
    }

    // A mistake the code checks for: Enter before a subject id is given stays disabled, letters typed as the age are ignored.
    [Fact]
    public void EnterWaitsForASubjectIdAndLettersAreNoAge()
    {
        Start("AssessmentWindowForTest");
        Tap("Open");
        // Engine.Click returns false when the button does not take the click, as here while Enter
        // is disabled.
        Assert.False(Engine.Click(Shown("Enter")));
        TypeInto("Age", "abc");
        // Typing letters leaves the age key unset rather than storing them.
        Assert.False(PlayerPrefs.HasKey("AssessTesterAges"));
        TypeInto("Age", "7");
        // An age alone still leaves Enter disabled; only a subject id enables it.
        Assert.False(Engine.Click(Shown("Enter")));
        TypeInto("SubjectID", "S01");
        Tap("Enter");
        Assert.Equal("ASTTest", Engine.CurrentScene);
    }

    // ---- the test scene ----

    [Fact]
    public void TheBaseFlowEndsOnTheResultPanelAndExitGoesBackToTheList()
    {
        // the base class alone in the test scene (every real test has its own scene)
        Start("Main");
        // The scene is built with the base AssessmentTest alone. LoadSceneNow loads it at once, so
        // 0.1 s is enough for the base flow to reach its result panel.
        Engine.RegisterScene("BaseTest", () => Scenes.TestScene<AssessmentTest>("BaseTest"));
        Engine.LoadSceneNow("BaseTest");
        Engine.Run(0.1f);
        var ui = AssessmentUIController.GetInstance();
        // With no questions the result panel shows zeros: score "0", percentage "0%", an empty
        // ring.
        Assert.True(ui.ResultPanel.activeSelf);
        Assert.Equal(("0", "0%", 0f), (ui.scoretext.text, ui.percentagetext.text, ui.fillimg.fillAmount));

        // ResultShow formats seconds to two decimals (1.5 → "1.50s") and the rate as a percentage
        // with one decimal (0.8 → "80.0%").
        ui.ResultShow(120, 1.5f, 0.8f, 20);
        Assert.Equal(("120", "1.50s", "80.0%", "20"), (ui.scoretext.text, ui.avtimetext.text, ui.correctratetext.text, ui.totalnumbertext.text));

        // Back loads the list scene. The engine calls it AssessmentPageForTest, while the game's
        // SceneManager records it as AssessmentPage.
        Tap("BackButton");
        Assert.Equal("AssessmentPageForTest", Engine.CurrentScene);
        Assert.Equal("AssessmentPage", SceneManager.GetInstance().curscenename);
    }

    // A test of two blocks through the base ShowQuestion: each block's answer holds its own operations.
    class TwoBlockTest : AssessmentTest
    {
        /// <summary>
        /// Two entries in questionlist make two blocks. CreatQuestion tags each block's question
        /// with its index, and ShowSingleQuestion records that data as the answer's operation and
        /// yields a frame.
        /// </summary>
        public override void SpecialSceneInit() => questionlist = new List<int> { 1, 2 };
        public override JsonData CreatQuestion(int index, int mode) => Json("{\"question\":[{\"block\":" + index + "}]}");
        public override System.Collections.IEnumerator ShowSingleQuestion(JsonData data)
        {
            RecordOperate(data);
            yield return null;
        }
    }

    [Fact]
    public void EachBlockThroughTheBaseFlowKeepsItsOwnAnswer()
    {
        Start("Main");
        Engine.RegisterScene("TwoBlockTest", () => Scenes.TestScene<TwoBlockTest>("TwoBlockTest"));
        Engine.LoadSceneNow("TwoBlockTest");
        Engine.Run(1f);
        var test = UnityEngine.Object.FindObjectOfType<TwoBlockTest>();
        Assert.True(AssessmentUIController.GetInstance().ResultPanel.activeSelf);
        // AnswerList holds one entry per block, each with only its own block's question; an entry
        // holding both blocks would fail the comparison.
        Assert.Equal(new[] { "[{\"block\":1}]", "[{\"block\":2}]" }, test.AnswerList.Select(a => a["question"].ToJson()));
    }

    // ---- the upload ----

    static JsonData Payload(int score)
    {
        var data = new JsonData();
        data["assessmentid"] = "1005";
        data["Assessmentname"] = "PAL配对联想学习";
        data["gender"] = PlayerPrefs.GetString("AssessTesterGender");
        // The age is read from PlayerPrefs as an int, so it is whatever the loaded tester values
        // put there.
        data["age"] = PlayerPrefs.GetInt("AssessTesterAges");
        data["score"] = score;
        return data;
    }

    [Fact]
    public void AnUploadReachesTheServerWithTheKeptGuidAndTheRankFillsTheRing()
    {
        StartWithServer();
        // LoadForTester supplies the tester values. The later assertion expects female and 2012
        // from the PlayerPrefs that Payload reads.
        LoadForTester("ASTTest");
        Engine.Run(0.1f);
        var test = UnityEngine.Object.FindObjectOfType<AssessmentTest>();
        var ui = AssessmentUIController.GetInstance();

        test.UploadAssessmentData(Payload(120));
        // RunUntil steps frames until the server has the post. The extra 1.5 s lets the ring fill
        // from the answer: full for score 120, half for score 60.
        RunUntil(() => server.Posted("uploadcognitivedata").Count == 1);
        Engine.Run(1.5f);
        Assert.Equal((1f, "100.0%"), (ui.fillimg.fillAmount, ui.percentagetext.text));

        test.UploadAssessmentData(Payload(60));
        RunUntil(() => server.Posted("uploadcognitivedata").Count == 2);
        Engine.Run(1.5f);
        Assert.Equal((0.5f, "50.0%"), (ui.fillimg.fillAmount, ui.percentagetext.text));

        var posted = server.Posted("uploadcognitivedata");
        Assert.Equal(2, posted.Count);
        var last = posted[1];
        Assert.Equal(("1005", "PAL配对联想学习", "female", "2012", "60"), (last["assessmentid"], last["Assessmentname"], last["gender"], last["age"], last["score"]));
        Assert.Equal(PlayerPrefs.GetString("GUID"), last["guid"]);
        // Both uploads carry the same guid, the one kept in PlayerPrefs, together with the version
        // "1.0.0".
        Assert.Equal(posted[0]["guid"], last["guid"]);
        Assert.Equal("1.0.0", last["version"]);
    }

    // ---- the API client ----

    [Fact]
    public void LoginKeepsTheTokenAndSendsItWithTheNextCall()
    {
        // StartWithServer returns the API client pointed at the test server.
        var api = StartWithServer();
        var answers = new List<string>();
        api.Login("tester", "secret", (data, token) => answers.Add(data));
        RunUntil(() => answers.Count == 1);
        Assert.Single(answers);
        string token = (string)JsonMapper.ToObject(answers[0])["result"]["accesstoken"];
        // The access token from the sign-in answer is kept by the client and returned by
        // GetCookie.
        Assert.Equal(token, api.GetCookie());

        api.Logout("tester", (data, t) => answers.Add(data));
        RunUntil(() => answers.Count == 2);
        // The server received exactly two requests, signin then signout, and signout carried the
        // kept token.
        Assert.Equal(new[] { "signin", "signout" }, server.Received.Select(r => r.Name));
        Assert.Equal(("tester", "secret"), (server.Posted("signin")[0]["username"], server.Posted("signin")[0]["password"]));
        Assert.Equal(token, server.Posted("signout")[0]["accesstoken"]);
    }

    [Fact]
    public void AClosedPortReachesTheErrorCallbackAndAnEmptyHostSendsNothing()
    {
        var api = StartWithServer();
        // Port 0 makes the system pick a free port. Stopping the listener at once leaves nothing
        // listening there.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int closed = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        var answers = new List<string>();
        var errors = new List<string>();
        api.SetErrorCallback(errors.Add);
        api.SetHost("localhost:" + closed);
        api.Login("tester", "secret", (data, token) => answers.Add(data));
        RunUntil(() => errors.Count == 1);
        Assert.Single(errors);
        Assert.Contains("POST http://dev2.localhost:" + closed + "/api/signin", output);

        // With an empty host nothing is sent: no error, no answer, and nothing at the server.
        api.SetHost("");
        api.Login("tester", "secret", (data, token) => answers.Add(data));
        Engine.Run(0.2f);
        Assert.Single(errors);
        Assert.Empty(answers);
        // WWW prints a "POST url" line for every request it starts, so a single such line shows
        // only the closed-port request was made.
        Assert.Single(output, l => l.StartsWith("POST"));
        Assert.Empty(server.Received);
    }
}
