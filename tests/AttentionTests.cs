// Each attention test played whole through the host's scene, answering from what it shows.
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

public class AttentionTests : HostTest
{
    // The player looks at the screen every frame until the result panel shows; then the upload, whose answer fills the ring.
    (Dictionary<string, string> fields, JsonData answers) Play(Action look)
    {
        // The bound is 30 * 600 = 18000 frames, which is 600 s at 30 fps. If the result panel
        // never shows, the loop still ends and Upload runs on whatever was recorded.
        for (int i = 0; i < 30 * 600 && !UI.ResultPanel.activeSelf; i++)
        {
            // The player looks before the frame is stepped, so a click made in look is handled in
            // the same step.
            look();
            Engine.Step();
        }
        return Upload();
    }

    /// <summary>
    /// activeInHierarchy is used, so a component under a hidden parent counts as not shown.
    /// </summary>
    static bool On(Component c) => c.gameObject.activeInHierarchy;

    // What every test's trials hold under a key, block by block.
    static string[][] Each(JsonData answers, string key) => Enumerable.Range(0, answers.Count)
        .Select(b => Enumerable.Range(0, answers[b]["question"].Count).Select(q => answers[b]["question"][q][key].ToString()).ToArray()).ToArray();

    void AssertResult(string score, string avtime, string rate, string total)
    {
        // The percentage text is always expected to read 100.0%, even in the tests where nothing
        // is correct.
        Assert.Equal((score, avtime, rate, total, "100.0%"),
            (UI.scoretext.text, UI.avtimetext.text, UI.correctratetext.text, UI.totalnumbertext.text, UI.percentagetext.text));
    }

    // ---- AST: the arrow's direction ("方向") or side ("位置"); the first trial is left to time out ----

    [Fact]
    public void ASTPlayedByTheCueWithOneTimeout()
    {
        var t = Start<ASTGameController>("ASTTest", 1);
        int trials = 0, frames = 0;
        var (fields, answers) = Play(() =>
        {
            // Only one arrow shows at a time. None showing means the gap between trials, which
            // resets the frame count so the next arrow starts a new trial.
            var arrow = new[] { t.leftimg, t.centerimg, t.rightimg }.FirstOrDefault(On);
            if (arrow == null) { frames = 0; return; }
            if (frames++ == 0) trials++;
            // Trial 1 is never answered, so it times out. Every later trial is answered once, on
            // its 10th frame.
            if (trials == 1 || frames != 10) return;
            // For "方向" the sprite decides the answer; otherwise the slot the arrow sits in
            // decides.
            bool right = UI.qtext.text == "方向" ? arrow.sprite.name == "abgrightarrow" : arrow == t.rightimg;
            Assert.True(Engine.Click(right ? t.btn2 : t.btn1));
        });
        // 220 = 8 + 8 + 60 + 8 + 40 + 16 + 80, the block sizes below.
        Assert.Equal(220, trials);
        var outcomes = Each(answers, "trialoutcome");
        Assert.Equal(new[] { 8, 8, 60, 8, 40, 16, 80 }, outcomes.Select(b => b.Length));
        // The timed-out first trial is recorded as a commission error with no button pressed.
        Assert.Equal(("commissionerror", "none"), (outcomes[0][0], Each(answers, "buttonpressed")[0][0]));
        Assert.All(outcomes.SelectMany(b => b).Skip(1), o => Assert.Equal("correct", o));
        // 10 frames at 30 fps: every correct answer took 333 ms, so no inhibition and no switch cost
        Assert.Equal(("1001", "1", "150", "333", "0", "0"), (fields["assessmentid"], fields["correctrate"], fields["score"],
            fields["consistentavtime"], fields["InhibitionQuantity"], fields["ConversionQuantity"]));
        AssertResult("150", "0.33s", "100.0%", "220");
    }

    // ---- BLC: cyan asks for the small hexagon, green for the big one ----

    [Fact]
    public void BLCPlayedByTheColourRule()
    {
        var t = Start<BLCGameController>("BLCTest", 2);
        int frames = 0;
        var (fields, answers) = Play(() =>
        {
            if (!On(t.btn1)) { frames = 0; return; }
            // The answer comes on the 8th frame the buttons show: 8 / 30 s ≈ 266 ms, displayed as
            // 0.27s.
            if (++frames != 8) return;
            // The colour is compared as Color32, so the exact bytes are matched rather than float
            // channels.
            bool small = ((Color32)t.btn1.color).Equals(new Color32(44, 227, 229, 255));
            string want = small ? "abgsmallpot" : "abgbigpot";
            Assert.True(Engine.Click((t.btn1.sprite.name == want ? t.btn1 : t.btn2).gameObject));
        });
        Assert.Equal(new[] { 20, 20, 40 }, Each(answers, "correct").Select(b => b.Length));
        Assert.All(Each(answers, "correct").SelectMany(b => b), c => Assert.Equal("yes", c));
        // A switch in the third block with its time still at 266 ms gives a switch cost of 0.
        Assert.Contains("yes", Each(answers, "trialswitch")[2]);
        Assert.Equal(("1002", "1", "150", "266", "266", "0"), (fields["assessmentid"], fields["correctrate"], fields["score"],
            fields["singletaskavtime"], fields["multipletaskavtime"], fields["ConversionQuantity"]));
        AssertResult("150", "0.27s", "100.0%", "80");
    }

    // ---- IST: boxes opened until one colour has 13 of the 25, then that colour chosen ----

    // IST played by opening boxes until one colour has 13, then guessing that colour (`right`) or the other; the boxes
    // opened before each guess go to `opened`.
    (Dictionary<string, string> fields, JsonData answers) PlayIST(ISTGameController t, bool right, List<int> opened)
    {
        int count0 = 0, count1 = 0;
        return Play(() =>
        {
            // The size is checked before opening another box, so once a colour reaches 13 the next
            // frame guesses instead of opening.
            if (Math.Max(count0, count1) >= 13)
            {
                // >= binds tighter than ==, so this reads (count1 >= 13) == right. When right is
                // false, the minority colour's button is pressed.
                Assert.True(Engine.Click(count1 >= 13 == right ? t.btn2 : t.btn1));
                // The boxes opened before this guess are recorded, then the counts are cleared for
                // the next trial.
                opened.Add(count0 + count1);
                count0 = count1 = 0;
                return;
            }
            // An opened box must stop being interactable, or it would be found again. The player
            // waits while no box is left or the game panel is hidden.
            int box = t.btnlist.FindIndex(b => b.interactable);
            if (box < 0 || !On(t.GamePanel.transform)) return;
            Assert.True(Engine.Click(t.btnlist[box].gameObject));
            if (t.imglist[box].sprite.name == "abgbegg") count1++; else count0++;
        });
    }

    [Fact]
    public void ISTPlayedByOpeningBoxesUntilTheMajorityIsSure()
    {
        var t = Start<ISTGameController>("ISTTest", 3);
        var opened = new List<int>();
        var (fields, answers) = PlayIST(t, true, opened);
        // 21 guesses = 1 in the first block + 10 in the second + 10 in the third. That is why the
        // third block's trials come after Skip(11).
        Assert.Equal(21, opened.Count);
        // a box opened each frame: each latency is one frame, the first of a trial too
        Assert.All(Each(answers, "revealed").SelectMany(b => b).Select(JsonMapper.ToObject),
            r => Assert.All(Enumerable.Range(0, r.Count), i => Assert.Equal("33", r[i]["latency"].ToString())));
        Assert.All(Each(answers, "passed").SelectMany(b => b), p => Assert.Equal("yes", p));
        Assert.Equal(opened.Skip(11), Each(answers, "revealed")[2].Select(r => JsonMapper.ToObject(r).Count));
        // fixed: 100 + 10 wins of 100; decreasing: 100 + 10 wins of 250 less 10 a box opened
        int block3 = 100 + opened.Skip(11).Sum(n => 250 - 10 * n);
        Assert.Equal(new[] { "200", "1100", block3.ToString() }, Enumerable.Range(0, 3).Select(b => answers[b]["finalblockpoints"].ToString()));
        // The score is the second and third blocks only; the first block's 200 is left out.
        Assert.Equal(("1004", "1", (1100 + block3).ToString()), (fields["assessmentid"], fields["correctrate"], fields["score"]));
        Assert.Equal("总分：" + block3, t.totals.text);
        Assert.Equal((1100 + block3).ToString(), UI.scoretext.text);
        Assert.Equal(("100.0%", "21"), (UI.correctratetext.text, UI.totalnumbertext.text));
    }

    // Every guess the colour with fewer balls: no correct trial, so the average time is 0.
    [Fact]
    public void ISTWithEveryGuessWrongAveragesZero()
    {
        var (fields, answers) = PlayIST(Start<ISTGameController>("ISTTest", 3), false, new List<int>());
        Assert.All(Each(answers, "passed").SelectMany(b => b), p => Assert.Equal("no", p));
        Assert.Equal(("0", "0"), (fields["correctrate"], fields["averagetime"]));
        Assert.Equal(("0.00s", "0.0%"), (UI.avtimetext.text, UI.correctratetext.text));
    }

    // ---- RTI: touch the lit target; hold the pad, release at the stimulus, then touch. The first trial times out,
    // the second is touched before its stimulus (premature: the stimulus is cancelled) ----

    [Fact]
    public void RTIPlayedAtTheLitLocationWithATimeoutAndAnEarlyTouch()
    {
        var t = Start<RTIGameController>("RTITest", 4);
        var pad = t.holdonbtn.gameObject;
        // btn0img is counted among the stimuli along with imglist.
        var stimuli = t.imglist.Prepend(t.btn0img).ToList();
        bool holding = false, wrong = false, early = false;
        int lit = 0, frames = 0, later = 0;
        GameObject touch = null;
        var (fields, answers) = Play(() =>
        {
            // The hold is cleared when the pad hides, so the pad is pressed again when it shows.
            if (!pad.activeInHierarchy) holding = false;
            if (touch != null)
            {
                // The touch lands 4 frames after the release, which is the 133 ms movement
                // duration asserted below (4 / 30 s).
                if (--later == 0) { Assert.True(Engine.Click(touch)); touch = null; }
                return;
            }
            var shown = stimuli.FirstOrDefault(On);
            if (shown == null)
            {
                frames = 0;
                // the sign "wrong" after the timeout, then a touch while the next stimulus waits
                if (lit == 1 && On(t.correctpanel)) wrong = true;
                else if (wrong && !early) { early = true; Assert.True(Engine.Click(t.btn0.gameObject)); }
                // The pad is pressed whenever it shows and is not already held.
                if (pad.activeInHierarchy && !holding) { Engine.PointerDown(pad, Vector2.zero); holding = true; }
                return;
            }
            if (frames++ == 0) lit++;
            // Trial 1 is left to time out. Every later stimulus is acted on once, on its 5th
            // frame.
            if (lit == 1 || frames != 5) return;
            if (holding)
            {
                Engine.PointerUp(pad, Vector2.zero);
                holding = false;
                // When the prompt ends with "松开按钮", the release alone answers and no touch
                // follows.
                if (UI.qtext.text.EndsWith("松开按钮")) return;
            }
            (touch, later) = (shown.transform.parent.gameObject, 4);
        });
        // 110 trials, but 109 stimuli were lit: the premature trial's stimulus was cancelled
        // before it showed.
        Assert.Equal(109, lit);
        var types = Each(answers, "responsetype");
        Assert.Equal(new[] { 10, 10, 10, 10, 30, 10, 30 }, types.Select(b => b.Length));
        Assert.Equal(new[] { "none", "premature" }, types[0].Take(2));
        Assert.All(types.SelectMany(b => b).Skip(2), r => Assert.Equal("correct", r));
        Assert.Equal("133", Each(answers, "movementduration")[6][0]);
        Assert.Equal(("1007", "1", "150"), (fields["assessmentid"], fields["correctrate"], fields["score"]));
        AssertResult("150", "0.13s", "100.0%", "110");
    }

    // Touching nothing and holding the pad, pressed afresh as it shows and as each trial ends: each trial runs out, "none"
    // without the pad, else "mature".
    [Fact]
    public void RTIWithThePadHeldThroughEveryTrialTimesOutAndAveragesZero()
    {
        var t = Start<RTIGameController>("RTITest", 4);
        var pad = t.holdonbtn.gameObject;
        int pressedat = -1;
        bool shown = false;
        for (int i = 0; i < 60 * 900 && !UI.ResultPanel.activeSelf; i++)
        {
            // The pad is pressed afresh when it shows, and again when the trial number changes. Up
            // comes before down so each press is a new one.
            if (pad.activeInHierarchy && (!shown || pressedat != t.curquenumber))
            {
                Engine.PointerUp(pad, Vector2.zero);
                Engine.PointerDown(pad, Vector2.zero);
                pressedat = t.curquenumber;
            }
            shown = pad.activeInHierarchy;
            Engine.Step();
        }
        var (fields, answers) = Upload();
        var types = Each(answers, "responsetype");
        Assert.Equal(new[] { "none", "none", "mature", "mature", "mature", "mature", "mature" }, types.Select(b => string.Join(",", b.Distinct())));
        Assert.Equal(("0", "0"), (fields["correctrate"], fields["averagetime"]));
        AssertResult("0", "0.00s", "0.0%", "110");
    }

    // ---- RVP: a press when the last three digits shown are a target sequence; two presses too many: one at the
    // first digit (a false alarm), a second one at the last target ----

    [Fact]
    public void RVPPlayedByPressingAtEachTargetSequence()
    {
        var t = Start<RVPGameController>("RVPTest", 3);
        var press = Engine.Find("press");
        string seen = "";
        // A frames value of -1 means no target is pending. A completed sequence sets it to 0, and
        // the count then runs to the press.
        int frames = -1, presses = 0;
        bool alarm = false;
        var (fields, answers) = Play(() =>
        {
            if (!On(t.btn)) { seen = ""; return; }
            string digit = t.btn.sprite.name.Substring(3);
            // Each digit is added once, on the first frame it differs from the last digit seen.
            if (!seen.EndsWith(digit))
            {
                seen += digit;
                var targets = t.imglist1.Concat(t.imglist2).Where(On).Select(i => i.sprite.name.Substring(3));
                // The first three targets shown form one sequence and any others form a second;
                // two is empty when only one sequence shows.
                string one = string.Concat(targets.Take(3)), two = string.Concat(targets.Skip(3));
                // && binds tighter than ||. The empty check keeps EndsWith("") from matching every
                // digit.
                frames = seen.EndsWith(one) || two != "" && seen.EndsWith(two) ? 0 : -1;
            }
            if (frames >= 0 && ++frames == 8) { Assert.True(Engine.Click(press)); presses++; }
            // The assignment inside Assert.True sets alarm, so only one false alarm is made, at
            // the first digit.
            if (!alarm && seen.Length == 1) Assert.True(alarm = Engine.Click(press));
            // After the 28th hit, a second press on frame 12 gives the "multi" below.
            if (presses == 28 && frames == 12) Assert.True(Engine.Click(press));
        });
        Assert.Equal(28, presses);
        var trials = Enumerable.Range(0, 4).Select(b => answers[b]["question"]).ToList();
        Assert.Equal(new[] { 11, 11, 19, 19 }, trials.Select(q => q.Count));
        var pressed = trials.SelectMany(q => Enumerable.Range(0, q.Count).Select(i => q[i]["operate"]))
            .SelectMany(o => Enumerable.Range(0, o.Count).Select(i => o[i]["presstype"].ToString())).Where(p => p != "").ToList();
        Assert.Equal(new[] { "miss" }.Concat(Enumerable.Repeat("hit", 28)).Append("multi"), pressed);
        // 28 of 28 targets, 28 of 30 presses
        Assert.Equal(("1008", "1.000", "140"), (fields["assessmentid"], fields["hitrate"], fields["score"]));
        // 28 hits of 30 presses = 93.3%, while hitrate is 28 of 28 targets.
        AssertResult("140", "0.27s", "93.3%", "300");
    }

    // Each try at a block's filler digits starts afresh: a try that held a target froze the app at the block's start.
    // Nothing pressed: no hit and no press, so a score, rate and average time of 0, not a division by zero.
    [Fact]
    public void RVPBlocksStartWhenAFillerTryHeldATarget()
    {
        Start<RVPGameController>("RVPTest", 8);
        // The run goes on a task so that a hang fails after 20 s instead of blocking the test. The
        // task is left running.
        var run = System.Threading.Tasks.Task.Run(() => Engine.Run(400f));
        Assert.True(run.Wait(TimeSpan.FromSeconds(20)), "frozen");
        Assert.True(UI.ResultPanel.activeSelf);
        Assert.Equal("0", Upload().fields["score"]);
        AssertResult("0", "0.00s", "0.0%", "300");
    }
}
