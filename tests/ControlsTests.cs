// Tests run through the host's control scenes: page carousel, grade carousel, value wheels, game carousel, frame animations,
// small controls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ControlsTests : HostTest
{
    /// <summary>
    /// The pointer position used by Fling and by the press on item0: half of the 1080 by 1920 sizes
    /// that the tap coordinates below are worked from.
    /// </summary>
    static readonly Vector2 centre = new Vector2(540, 960);

    /// <summary>
    /// Every lookup in these tests goes through here: the object is found by name, then its
    /// component of type T is returned.
    /// </summary>
    static T Get<T>(string name) => Engine.Find(name).GetComponent<T>();

    // As the host types it (Program.Drag); then a second to settle.
    static void Drag(string name, float dx, float dy)
    {
        // The drag is typed the way the host types it. The following second lets a snapping
        // control finish moving before any assertion reads positions.
        Program.Drag(Engine.Find(name), new Vector2(dx, dy));
        Engine.Run(1);
    }

    // A move of one frame let go while still moving: the end-drag data carries that move (its speed).
    static void Fling(string name, float dx, float dy)
    {
        var go = Engine.Find(name);
        var delta = new Vector2(dx, dy);
        // Press, one drag move and release make up the gesture. At 60 frames a second, a 60 px
        // move is a speed of 3600 px/s.
        Engine.PointerDown(go, centre);
        Engine.Drag(go, delta);
        Engine.PointerUp(go, centre + delta);
        // Each EndDrag entry is invoked by hand with the last move as its delta, so the control
        // sees a release while still moving and can carry on. The two seconds after it let that
        // glide end.
        foreach (var entry in go.GetComponent<EventTrigger>().triggers.Where(e => e.eventID == EventTriggerType.EndDrag))
            entry.callback.Invoke(new PointerEventData(null) { position = centre + delta, delta = delta });
        Engine.Run(2);
    }

    static void TapAt(string name, float x, float y)
    {
        var go = Engine.Find(name);
        // There is a press and a release at one screen point with no move in between, so controls
        // that step by tap position read only where it landed. Screen y counts up from the bottom.
        Engine.PointerDown(go, new Vector2(x, y));
        Engine.PointerUp(go, new Vector2(x, y));
        Engine.Run(1);
    }

    /// <summary>
    /// This hides HostTest.Tap(string). It looks the object up with Engine.Find rather than among
    /// shown objects, and runs half a second so that animated controls, such as the toggle, reach
    /// their end state.
    /// </summary>
    new static void Tap(string name)
    {
        Assert.True(Engine.Click(Engine.Find(name)));
        Engine.Run(0.5f);
    }

    /// <summary>
    /// The match is on a prefix, so any broadcast whose key begins with the given one is also
    /// counted.
    /// </summary>
    List<string> Heard(string key) => output.Where(l => l.StartsWith("broadcast " + key)).ToList();

    // ---- page carousel ----

    static float PageX(int i) => (float)Math.Round(Get<RectTransform>("pagetrans[" + i + "]").anchoredPosition.x, 2);

    /// <summary>
    /// Returns the index of the one dot with the lit colour, or -1 if none is lit. The Assert also
    /// pins the dot count at three, one per page.
    /// </summary>
    static int LitDot()
    {
        Color lit = new Color32(255, 105, 80, 255);
        var dots = Get<PointContainer>("pointcontainer").GetComponentsInChildren<Image>();
        Assert.Equal(3, dots.Length);
        return Array.FindIndex(dots, d => d.color == lit);
    }

    [Fact]
    public void DraggingThePagesSnapsToAPageAndLightsItsDot()
    {
        Start("SlidePanel");
        // Each page is instantiated once, in order, when the scene starts.
        Assert.Equal(new[] { "page stay: page1(Clone)", "page stay: page2(Clone)", "page stay: page3(Clone)" }, output.Where(l => l.StartsWith("page stay")));
        Assert.Equal("page2", Engine.Find("pagetrans[1]").GetComponentInChildren<Text>().text);
        Assert.Equal(0, LitDot());

        // A move of 600 px is more than half of a 1080 px page, so the drag advances one page. The
        // pages are then laid out 1080 px apart around the chosen one.
        Drag("SlidePanel", -600, 0);
        Assert.Equal(1, Get<SlidePanel>("SlidePanel").selectindex);
        Assert.Equal(1, LitDot());
        Assert.Equal(new[] { -1080f, 0f, 1080f }, new[] { PageX(0), PageX(1), PageX(2) });
    }

    [Fact]
    public void PagesSnapBackUnderHalfAPageTurnOnAFlingAndGoRound()
    {
        Start("SlidePanel");
        // A move of 300 px is under half a page, so the pages snap back to page 0.
        Drag("SlidePanel", -300, 0);
        Assert.Equal((0, 0f), (Get<SlidePanel>("SlidePanel").selectindex, PageX(0)));

        // A move of only 50 px still advances a page, because it comes with speed at the release.
        Fling("SlidePanel", -50, 0);
        Assert.Equal((1, 0f), (Get<SlidePanel>("SlidePanel").selectindex, PageX(1)));

        // right from the first page comes the last one
        Drag("SlidePanel", 600, 0);
        // Two right drags from page 1 lead to page 0 and then round to page 2. Page 0 then sits
        // one page width to the right of it.
        Drag("SlidePanel", 600, 0);
        Assert.Equal((2, 0f, 1080f, 2), (Get<SlidePanel>("SlidePanel").selectindex, PageX(2), PageX(0), LitDot()));
    }

    // ---- grade carousel ----

    static List<GradeUI> Grades() => Engine.Find("GradeSelecter").GetComponentsInChildren<GradeUI>().ToList();

    /// <summary>
    /// Single throws unless exactly one grade sits at x = 0, so every call also checks that the
    /// snap landed on a tile.
    /// </summary>
    static GradeUI Centred() => Grades().Single(g => Math.Abs(g.GetComponent<RectTransform>().anchoredPosition.x) < 0.01f);

    [Fact]
    public void TheBroadcastsPlaceSevenGradesAndASlideBroadcastsTheOneChosen()
    {
        Start("GradeSelecter");
        // The tile spacing is (1080 - 60) / 4 = 255 px, so the seven tiles sit at -765, -510 and
        // so on up to 765.
        float space = (1080 - 60) / 4f;
        var grades = Grades();
        Assert.Equal(7, grades.Count);
        Assert.Equal(Enumerable.Range(-3, 7).Select(i => i * space), grades.Select(g => g.GetComponent<RectTransform>().anchoredPosition.x));
        // The list's fourth tile is the centred one and shows "g02", which matches Index 2.
        Assert.Equal(new[] { "g06", "g00", "g01", "g02", "g03", "g04", "g05" }, grades.Select(g => g.GetComponent<Image>().sprite.name));
        Assert.Equal(2, Centred().Index);

        // A move of 200 px is past the half spacing of 127.5 px, so the centre moves one grade on,
        // to Index 3. Only this settled choice is broadcast.
        Drag("GradeSelecter", -200, 0);
        Assert.Equal(new[] { "broadcast GradeLevelUpdate {\"name\":\"G3\"}" }, Heard("GradeLevelUpdate"));
        Assert.Equal(3, Centred().Index);
    }

    [Fact]
    public void GradesSnapToTheNearestGoRoundAndAFlingCarriesOn()
    {
        Start("GradeSelecter");
        // A move of 100 px is under the half spacing, so the same grade stays. As the heard list
        // below shows, the drag still broadcasts it ("G2").
        Drag("GradeSelecter", -100, 0);
        Assert.Equal(2, Centred().Index);
        // 900 / 255 is about 3.53 grades, which rounds to 4. Index 2 - 4 = -2 wraps to 5 of seven.
        Drag("GradeSelecter", 900, 0);   // 3.5 grades to the right, past the first one
        Assert.Equal(5, Centred().Index);
        Assert.Equal("g05", Centred().GetComponent<Image>().sprite.name);
        // Two grades on from 5 is 7, which wraps to 0.
        Fling("GradeSelecter", -60, 0);  // 3600 px/s to the left: two grades on, round to the first
        Assert.Equal(0, Centred().Index);
        Assert.Equal(new[] { "G2", "G5", "K" }, Heard("GradeLevelUpdate").Select(l => l.Split('"')[3]));
    }

    [Fact]
    public void FewerGradesThanTilesRepeatAndGoRound()
    {
        Start("GradeSelecter");
        // These broadcasts replace the scene's grade data with two levels and choose level 0.
        BroadcastManager.GetInstance().BroadCast("LevelData", JsonMapper.ToObject("{\"levels\":[{\"name\":\"K\"},{\"name\":\"G1\"}]}"));
        BroadcastManager.GetInstance().BroadCast("PropertyData", JsonMapper.ToObject("{\"level\":0}"));
        // The seven tiles repeat the two sprites alternately, and the centre tile (the fourth)
        // shows "g00", which matches level 0.
        Assert.Equal(new[] { "g01", "g00", "g01", "g00", "g01", "g00", "g01" }, Grades().Select(g => g.GetComponent<Image>().sprite.name));
        // 650 / 255 is about 2.55, which rounds to 3 steps right. 0 - 3 wraps modulo 2 to Index 1.
        Drag("GradeSelecter", 650, 0);   // 2.5 grades to the right
        Assert.Equal((1, "g01"), (Centred().Index, Centred().GetComponent<Image>().sprite.name));
        Assert.Equal(new[] { "G1" }, Heard("GradeLevelUpdate").Select(l => l.Split('"')[3]));
        Assert.DoesNotContain(output, l => l.StartsWith("exception"));
    }

    // ---- value wheels ----

    // The item at the centre of the drum shows the chosen text.
    static void AssertShows(string group, string text)
    {
        var g = Get<RollingUIGroup>(group);
        Assert.Equal(text, g.Text);
        // The centre of the drum is the item whose Index is 4, the fifth of the nine items listed
        // in the next test.
        var centre = g.rolluis.Single(r => r.Index == 4);
        Assert.Equal(text, centre.GetComponent<Text>().text);
        // The items are set 20 degrees apart, so the angle modulo 20 must be near 0 or near 20.
        // For example, 39.995 gives 19.995, whose distance to 20 is 0.005, and that passes.
        float off = centre.Angle % 20;
        Assert.True(Math.Min(off, 20 - off) < 0.01f, "between two items: " + centre.Angle);
        Assert.True(g.Stop);
    }

    [Fact]
    public void RollingSnapsToAValueAndTappingAboveOrBelowStepsOne()
    {
        Start("RollingUI");
        AssertShows("group1", "1");
        // The first four items are blank because value "1" is first in the list and sits at the
        // centre.
        Assert.Equal(new[] { "", "", "", "", "1", "2", "3", "4", "5" }, Get<RollingUIGroup>("group1").rolluis.Select(r => r.GetComponent<Text>().text));

        // A tap at 35% of the height is below the centre and steps one value on. A tap at 65% is
        // above it and steps one back.
        TapAt("group1", 540, 1920 * 0.35f);   // the item below the centre
        AssertShows("group1", "2");
        Drag("group1", 0, 650);               // two items' worth (and a bit) up
        AssertShows("group1", "4");
        TapAt("group1", 540, 1920 * 0.65f);   // the item above
        AssertShows("group1", "3");
        // Each change of the chosen value is written to the output as "group: value".
        Assert.Contains("group1: 3", output);
    }

    [Fact]
    public void AWheelStopsAtItsEndsUnlessItCycles()
    {
        Start("RollingUI");
        // group1 does not cycle. A tap three items above the first value finds nothing there and
        // leaves "1". A tap three below moves to 1 + 3 = "4".
        TapAt("group1", 540, 1920 * 0.9f);    // three above the first value: nothing there
        AssertShows("group1", "1");
        TapAt("group1", 540, 1920 * 0.1f);    // three below
        AssertShows("group1", "4");
        // A drag far past the end is clamped back to the first value.
        Drag("group1", 0, -1500);             // far past the first value: back to it
        AssertShows("group1", "1");

        // group2 cycles, so stepping back from its first value comes round to its last, "100".
        Drag("group2", 0, -300);
        AssertShows("group2", "100");
        TapAt("group2", 540, 1920 * 0.35f);
        AssertShows("group2", "1");
        // At 3600 px/s, the glide goes three values on, from 1 to 4.
        Fling("group2", 0, 60);               // 3600 px/s: three values on
        AssertShows("group2", "4");
    }

    [Fact]
    public void AWheelOpenedNearItsEndShowsBlanksPastIt()
    {
        Start("RollingUI");
        var group = Get<RollingUIGroup>("group1");
        // The start index is zero-based: index 98 centres "99".
        group.Init(Enumerable.Range(1, 100).Select(i => i.ToString()).ToList(), 98, false);
        Assert.Equal(new[] { "95", "96", "97", "98", "99", "100", "", "", "" }, group.rolluis.Select(r => r.GetComponent<Text>().text));
        AssertShows("group1", "99");
        TapAt("group1", 540, 1920 * 0.35f);   // the item below: the last one
        AssertShows("group1", "100");
        // From "100", three steps back is "97". The items that were blank now hold the values
        // before.
        Drag("group1", 0, -1000);             // three back: the blanks past the end come round as the values before
        AssertShows("group1", "97");
        // The texts are sorted by length and then by text, so the check does not depend on which
        // item holds which value.
        Assert.Equal(new[] { "", "93", "94", "95", "96", "97", "98", "99", "100" }, group.rolluis.Select(r => r.GetComponent<Text>().text).OrderBy(t => t.Length).ThenBy(t => t));
    }

    [Fact]
    public void TappingAWheelPlacedHigherStepsByWhereItIsTapped()
    {
        Load("RollingUI");
        // the viewport over 55%-64% of the screen: the drum spans y 662.4-1622.4
        var wheel = Get<RectTransform>("wheel1");
        (wheel.anchorMin, wheel.anchorMax) = (new Vector2(0, 0.55f), new Vector2(0.5f, 0.64f));
        Engine.Run(0.1f);
        // The tap lands at 662.4 + 336 = 998.4. That is 35% up the drum rather than up the screen,
        // so the step follows the drum's own position.
        TapAt("group1", 540, 662.4f + 960 * 0.35f);   // the item below the centre
        AssertShows("group1", "2");
        TapAt("group1", 540, 662.4f + 960 * 0.65f);   // the item above
        AssertShows("group1", "1");
    }

    [Fact]
    public void TextChoiceOpensAtTheFieldsNumberAndReportsTheOneSlidTo()
    {
        Start("RollingUI");
        // Tapping the field opens the choice list with the field's number, 18, in the middle of
        // the three rows shown.
        Tap("field");
        var choice = TextChoice.GetInstance();
        Assert.True(choice.BGArea.activeSelf);
        Assert.Equal(new[] { "17", "18", "19" }, choice.choices.Select(t => t.text));
        Assert.Equal("18", choice.choosedtext);   // closed now, the caller reads the one shown

        Drag("ListArea", 0, 25);   // five moves of 5 px: 7.5 numbers on
        Assert.Equal("23", choice.choosedtext);
        Assert.Equal(new[] { "22", "23", "24" }, choice.choices.Select(t => t.text));
        // The drag is clamped at the last number, 99, and the row past the end shows blank. The
        // drag back down is clamped at 1.
        Drag("ListArea", 0, 200);
        Assert.Equal("99", choice.choosedtext);
        Assert.Equal(new[] { "98", "99", "" }, choice.choices.Select(t => t.text));
        Drag("ListArea", 0, -400);
        Assert.Equal("1", choice.choosedtext);

        Tap("Close");
        Assert.False(choice.BGArea.activeSelf);
    }

    [Fact]
    public void AHorizontalWheelWidensEvenlyOnBothSides()
    {
        Load("RollingUI");
        Get<SetSizeAndPos>("group2").horizontal = true;
        Engine.Run(0.1f);
        var rect = Get<RectTransform>("group2");
        // 540 / 18 * 41 = 30 * 41 = 1230 px on each side. The vertical offsets stay 0.
        float side = 540 / 18f * 41;   // the viewport is half the screen wide
        Assert.Equal((-side, side), (rect.offsetMin.x, rect.offsetMax.x));
        Assert.Equal((0f, 0f), (rect.offsetMin.y, rect.offsetMax.y));
    }

    // ---- game carousel ----

    static ItemForSelecter Item(int i) => Get<ItemForSelecter>("itemuis[" + i + "]");

    [Fact]
    public void TheGamesShowTheirNamesAndPicturesAndASlideOrATapBroadcasts()
    {
        Start("Selecter");
        var ids = Global.GameList.Keys.ToList();
        // The four items show the last game id and then the first three, so the list comes round
        // before the first one.
        var shown = new[] { ids[^1], ids[0], ids[1], ids[2] };
        Assert.Equal(shown.Select(Global.getGameName), Enumerable.Range(0, 4).Select(i => Item(i).mytext.text));
        Assert.Equal(shown.Select(id => "slt" + id), Enumerable.Range(0, 4).Select(i => Item(i).myimage.sprite.name));
        var selecter = Get<Selecter>("Selecter");
        Assert.Equal("1001", selecter.Text);

        // A single drag gives a single GameSelecter broadcast. The taps below also broadcast once
        // each.
        Drag("Selecter", -250, 0);
        Assert.Equal("1002", selecter.Text);
        Assert.Equal(new[] { "broadcast GameSelecter" }, Heard("GameSelecter"));
        // A tap at 90% of the width steps to the next game, and a tap at 10% steps back.
        TapAt("Selecter", 1080 * 0.9f, 960);
        Assert.Equal("1003", selecter.Text);
        Assert.Equal(2, Heard("GameSelecter").Count());
        TapAt("Selecter", 1080 * 0.1f, 960);
        Assert.Equal("1002", selecter.Text);
    }

    [Fact]
    public void GamesSnapToAThirdAndGoRound()
    {
        Start("Selecter");
        var selecter = Get<Selecter>("Selecter");
        Drag("Selecter", -100, 0);
        Assert.Equal("1001", selecter.Text);
        TapAt("Selecter", 540, 960);           // the middle one: no step
        Assert.Equal("1001", selecter.Text);
        // A move of 400 px to the right goes back one game from "1001" and comes round to "1016".
        Drag("Selecter", 400, 0);
        Assert.Equal("1016", selecter.Text);
        // The items inside the view, with Value strictly between 0 and 1, sit at the centres of
        // three thirds: 1/6, 1/2 and 5/6.
        var values = Enumerable.Range(0, 4).Select(i => (double)Item(i).Value).Where(v => v > 0 && v < 1).OrderBy(v => v);
        Assert.Equal(new[] { 1 / 6.0, 0.5, 5 / 6.0 }, values, new Near(1e-3));
    }

    [Fact]
    public void TappingAGameCarouselOnTheRightHalfStepsByWhereItIsTapped()
    {
        Load("Selecter");
        // With anchorMin.x at 0.5, the carousel spans x from 540 to 1080. Its left quarter is 540
        // to 675 and holds 648; its right quarter is 945 to 1080 and holds 1026.
        Get<RectTransform>("Selecter").anchorMin = new Vector2(0.5f, 0.4f);
        Engine.Run(0.1f);
        var selecter = Get<Selecter>("Selecter");
        TapAt("Selecter", 1080 * 0.6f, 960);   // the left quarter of it: the game before
        Assert.Equal("1016", selecter.Text);
        TapAt("Selecter", 1080 * 0.95f, 960);  // the right quarter: the next one
        Assert.Equal("1001", selecter.Text);
    }

    // ---- frame animations ----

    static string SpriteOf(string name) => Get<Image>(name).sprite?.name;

    [Fact]
    public void FramesStepOverTheClockAndTheRisingOneFinishes()
    {
        Load("Animations");
        // 0.95 s is 57 frames. With 0.4 s a pass over four frames, each frame lasts 0.1 s, which
        // gives ten changes for the loop and eight for the ping-pong.
        var frames = Watch(() => SpriteOf("SpriteAnimation") + "|" + SpriteOf("PingPong"), 0.95f);   // 0.4 s a pass
        Assert.Equal(new[] { 0, 1, 2, 3, 0, 1, 2, 3, 0, 1 }.Select(i => "frame" + i), Changes(frames.Select(f => f.Split('|')[0])));
        Assert.Equal(new[] { 0, 1, 2, 3, 2, 1, 0, 1 }.Select(i => "frame" + i), Changes(frames.Select(f => f.Split('|')[1])));
        // the rising one climbs from a height below over 2 x timer (1 s), then finishes
        Assert.True(Get<RectTransform>("Raising").anchoredPosition.y < 0);
        Assert.DoesNotContain(output, l => l.StartsWith("animation"));
        // By now about 1.15 s have run, past the 1 s rise, so the finish line appears exactly
        // once.
        Engine.Run(0.2f);
        Assert.Equal(new[] { "animation finished: Raising" }, output.Where(l => l.StartsWith("animation")));
        Assert.InRange(Get<RectTransform>("Raising").anchoredPosition.y, 0, 1);
    }

    [Fact]
    public void AutoRunAnimationsStartAgainWhenShownAgain()
    {
        Start("Animations");
        var canvas = Engine.Find("Canvas");
        var wrap = Get<RawImage>("SpriteAnimationWrapTexture");
        var wave = Get<RawImage>("WaveAniation");
        // Hiding and showing the canvas must restart every auto-run animation from its first frame
        // and its first uv offset.
        canvas.SetActive(false);
        Engine.Run(0.1f);
        canvas.SetActive(true);
        var seen = Watch(() => FormattableString.Invariant($"{SpriteOf("SpriteAnimation")}|{wrap.uvRect.x}|{wave.uvRect.x}"), 0.5f);
        Assert.Equal(new[] { 0, 1, 2, 3, 0 }.Select(i => "frame" + i), Changes(seen.Select(s => s.Split('|')[0])));
        // The uv x moves in steps of 0.25, one strip frame each: a frame is a quarter of the
        // texture wide.
        Assert.Equal(new[] { "0", "0.25", "0.5", "0.75", "0" }, Changes(seen.Select(s => s.Split('|')[1])));
        Assert.Equal(new[] { "0", "0.25", "0.5", "0.75", "0" }, Changes(seen.Select(s => s.Split('|')[2])));
        // the rise cut short starts again from below and finishes; once finished, showing it again leaves it up
        Engine.Run(0.6f);
        Assert.Equal(new[] { "animation finished: Raising" }, output.Where(l => l.StartsWith("animation")));
        // Once the rise has finished, showing it again starts no new rise and logs no second
        // finish.
        canvas.SetActive(false);
        canvas.SetActive(true);
        Engine.Run(1.2f);
        Assert.Single(output, l => l.StartsWith("animation"));
        Assert.InRange(Get<RectTransform>("Raising").anchoredPosition.y, 0, 1);
    }

    [Fact]
    public void OnceStopsOnTheLastFrameAndTheStripsMoveTheirUv()
    {
        Load("Animations");
        // With Once, the frames stop on frame3, while the strip set to PingPong runs back down to
        // 0.
        Get<SpriteAnimation>("SpriteAnimation").loopType = SpriteAnimation.LoopType.Once;
        Get<SpriteAnimationWrapTexture>("SpriteAnimationWrapTexture").loopType = SpriteAnimationWrapTexture.LoopType.PingPong;
        var wrap = Get<RawImage>("SpriteAnimationWrapTexture");
        var wave = Get<RawImage>("WaveAniation");
        var seen = Watch(() => FormattableString.Invariant($"{SpriteOf("SpriteAnimation")}|{wrap.uvRect.x}|{wave.uvRect.x}|{wave.uvRect.y}"), 0.85f);
        Assert.Equal(new[] { "frame0", "frame1", "frame2", "frame3" }, Changes(seen.Select(s => s.Split('|')[0])));
        Assert.Equal(new[] { "0", "0.25", "0.5", "0.75", "0.5", "0.25", "0" }, Changes(seen.Select(s => s.Split('|')[1])));
        Assert.Equal(new[] { "0", "0.25", "0.5", "0.75", "0", "0.25", "0.5", "0.75", "0" }, Changes(seen.Select(s => s.Split('|')[2])));
        Assert.Equal((0.25f, 1f), (wrap.uvRect.width, wrap.uvRect.height));
        // each new wave frame is moved down by the rise so far: half a texture a second (timer 1)
        var ys = seen.Select(s => float.Parse(s.Split('|')[3], CultureInfo.InvariantCulture)).Distinct().Skip(1).ToList();
        Assert.True(ys.Zip(ys.Skip(1), (a, b) => b < a).All(down => down));
        Assert.InRange(ys[^1], -0.45f, -0.35f);
        Assert.Equal(new[] { "frame3" }, Watch(() => SpriteOf("SpriteAnimation"), 0.5f));
    }

    [Fact]
    public void FillGrowsToItsValueInStepsAndFinishes()
    {
        Start("Animations");
        var image = Get<Image>("FillSpriteAnimation");
        var fill = Get<FillSpriteAnimation>("FillSpriteAnimation");
        // With no step count, the fill grows in many small steps (more than ten distinct values)
        // and ends at the target, 0.50.
        fill.Play(0.5f, 1);
        var amounts = Watch(() => image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture), 1.2f);
        Assert.Equal("0.50", amounts[^1]);
        Assert.True(amounts.Count > 10);
        Assert.Equal(Image.Type.Filled, image.type);

        // Four steps up to 1 give 0.25 each.
        fill.Play(1, 1, 4);
        Assert.Equal(new[] { "0.00", "0.25", "0.50", "0.75", "1.00" }, Watch(() => image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture), 1.2f));

        Tap("Fill");
        Engine.Run(1);
        Assert.Equal(Image.Type.Sliced, image.type);
        // The three finish lines are the two plays above and the one started by the Fill tap.
        Assert.Equal(3, output.Count(l => l == "animation finished: FillSpriteAnimation"));

        // Four steps up to 0.5 are 0.125 each. The format "0.00" shows 0.125 as "0.13" and 0.375
        // as "0.38".
        fill.Play(0.5f, 1, 4);   // four steps up to half
        Assert.Equal(new[] { "0.00", "0.13", "0.25", "0.38", "0.50" }, Watch(() => image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture), 1.2f));
    }

    // ---- small controls ----

    [Fact]
    public void TheToggleAnimatesToItsStateAndTheHeartsShowTheValue()
    {
        Start("SmallControls");
        var toggle = Get<SlideButton>("SlideButton");
        var circle = Get<RectTransform>("circleicon");
        // The toggle starts off, with the circle at x = -40.
        Assert.Equal((false, -40f), (toggle.state, circle.anchoredPosition.x));

        Tap("SlideButton");
        Assert.True(toggle.state);
        Assert.Equal(40f, circle.anchoredPosition.x);
        // When the toggle is on, the back capsule takes the same lit colour as the page dots and
        // the middle capsule is scaled to 0 wide.
        Assert.Equal(new Color32(255, 105, 80, 255), (Color32)Get<Image>("backcapsule").color);
        Assert.Equal(0f, Get<RectTransform>("midcapsule").localScale.x);
        Tap("SlideButton");
        Assert.Equal((false, -40f, 1f), (toggle.state, circle.anchoredPosition.x, Get<RectTransform>("midcapsule").localScale.x));
        // TurnOn sets the state directly, and the circle follows it to x = 40.
        Tap("TurnOn");
        Assert.Equal((true, 40f), (toggle.state, circle.anchoredPosition.x));

        // A press alone is enough to move item0 to child index 2 of items.
        Engine.PointerDown(Engine.Find("item0"), centre);
        Assert.Equal("item0", Engine.Find("items").transform.GetChild(2).name);

        // Hearts3 fills the first three of the six hearts and leaves the rest empty.
        Tap("Hearts3");
        Assert.Equal(new[] { "iconfillheart", "iconfillheart", "iconfillheart", "iconemptyheart", "iconemptyheart", "iconemptyheart" },
            Engine.Find("HeartContainer").GetComponentsInChildren<Image>().Select(i => i.sprite.name));
        Tap("Hearts6");
        Assert.All(Engine.Find("HeartContainer").GetComponentsInChildren<Image>(), i => Assert.Equal("iconfillheart", i.sprite.name));
        Assert.DoesNotContain(output, l => l.StartsWith("exception"));
    }
}
