// SRM, SSP and SWM played through the host's scenes from the first frame to the upload and the result panel.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MemoryBTests : HostTest
{
    // Frames until done, at most 10 minutes of the clock.
    static void Until(Func<bool> done)
    {
        // Each pass steps one frame. The frame cap keeps a stalled scene from looping forever.
        for (int i = 0; i < 36000 && !done(); i++) Engine.Step();
        // Asked once more after the loop, so reaching the cap without the condition fails the test
        // instead of passing quietly.
        Assert.True(done());
    }

    void AssertPanel(string title, string score, string rate, string total)
    {
        Assert.True(UI.ResultPanel.activeSelf);
        // One tuple comparison, so a failure shows all four texts at once.
        Assert.Equal((title, score, rate, total), (UI.assesst.text, UI.scoretext.text, UI.correctratetext.text, UI.totalnumbertext.text));
    }

    // ---- SRM: four blocks of five flag pairs; btnp stands on the place shown before ----

    // Where a flag at `place` (0-49, 5 a row) stands.
    static Vector2 PlaceOf(SRMGameController test, int place) =>
        new Vector2((place % 5 - 2) * test.Tran.rect.width / 5, (4.5f - place / 5) * test.Tran.rect.height / 10);

    [Fact]
    public void SrmPlayedWithOneWrongPairUploadsNineteenOfTwenty()
    {
        var test = Start<SRMGameController>("SRMTest");
        var shown = new List<Vector2>();   // where the flags of the presentations stood, one by one
        for (int item = 0; item < 20; item++)
        {
            Until(() =>
            {
                // The presentation phase is btnp shown without btnn. Once btnn shows too, the
                // choice is asked.
                bool presenting = test.btnp.gameObject.activeInHierarchy && !test.btnn.gameObject.activeInHierarchy;
                // A flag stays put over many frames, so a position is added only when it differs
                // from the last one recorded.
                if (presenting && (shown.Count == 0 || !shown[^1].Equals(test.btnp.anchoredPosition))) shown.Add(test.btnp.anchoredPosition);
                return test.btnn.gameObject.activeInHierarchy;
            });
            // item % 5 picks the pair within the current block of five.
            Assert.Equal(PlaceOf(test, (int)test.CurrentQuestion["question"][item % 5]["correctlocation"]), test.btnp.anchoredPosition);
            // Item 7 is the third pair of block 2. It is the one "no" expected below.
            Tap(item == 7 ? test.btnn : test.btnp);
        }
        Until(() => UI.ResultPanel.activeSelf);

        var (fields, answers) = Upload();
        // 142.5 is 150 × 19/20.
        Assert.Equal(("1009", "142.5"), (fields["assessmentid"], fields["score"]));
        Assert.Equal(new[] { 1, 2, 3, 4 }, Enumerable.Range(0, 4).Select(b => (int)answers[b]["problem"]));
        var marks = Enumerable.Range(0, 20).Select(i => (string)answers[i / 5]["question"][i % 5]["correct"]).ToList();
        Assert.Equal(Enumerable.Range(0, 20).Select(i => i == 7 ? "no" : "yes"), marks);
        // block 3 is shown in a random order: each flag's presentation order is when it was shown, and the time since
        // its presentation grows from one flag to the next by the choice, the 2.1 s wait, less 3 s a step shown later
        var block3 = answers[2]["question"];
        // Each block adds five recorded presentations, so block 3's are entries 10-14. A flag's
        // step is its place among them.
        var steps = Enumerable.Range(0, 5).Select(i => shown.Skip(10).Take(5).ToList().IndexOf(PlaceOf(test, (int)block3[i]["correctlocation"]))).ToList();
        // A shuffled order is needed, or the timing check below would prove nothing about
        // ordering.
        Assert.NotEqual(new[] { 0, 1, 2, 3, 4 }, steps);
        Assert.Equal(steps.Select(s => s + 1), Enumerable.Range(0, 5).Select(i => (int)block3[i]["presentationorder"]));
        for (int i = 1; i < 5; i++)
            Assert.Equal((int)block3[i]["choiceduration"] + 2100 - 3000 * (steps[i] - steps[i - 1]),
                (int)block3[i]["timesincepresentation"] - (int)block3[i - 1]["timesincepresentation"]);
        // The panel shows 142.5 as 142. 95.0% is 19/20.
        AssertPanel("SRM 测试结果", "142", "95.0%", "20");
    }

    // ---- SSP: spans 2, 2 (practice), then 3…12; the boxes lit are tapped back in order ----

    // Plays until the result panel; `answer` turns the boxes lit into the boxes tapped (attempt number, span, lit).
    void PlaySsp(SSPGameController test, Func<int, int, List<RectTransform>, List<RectTransform>> answer)
    {
        var lit = new List<RectTransform>();
        int attempt = 0;
        Until(() =>
        {
            var buttons = test.boxeslist2.Select(b => b.GetComponent<Button>()).ToList();
            foreach (var box in test.boxeslist2)
                if (box.GetComponent<Image>().sprite.name == "sspag" && !box.GetComponent<Button>().interactable && lit.LastOrDefault() != box) lit.Add(box);
            // Answer only after the whole span has lit and every box is tappable again.
            if (lit.Count > 0 && lit.Count == (int)test.CurrentQuestion["span"] && buttons.All(b => b.interactable))
            {
                // attempt counts every answered sequence from 1, retries included.
                foreach (var box in answer(++attempt, lit.Count, lit)) Tap(box);
                lit.Clear();
            }
            return UI.ResultPanel.activeSelf;
        });
    }

    /// <summary>
    /// The first visible box that was not lit, used as a wrong tap.
    /// </summary>
    static RectTransform Other(SSPGameController test, List<RectTransform> lit) =>
        test.boxeslist2.First(b => b.gameObject.activeInHierarchy && !lit.Contains(b));

    [Fact]
    public void SspPlayedToSpanTwelveWithOneWrongBoxUploadsSeventySevenOfSeventyEight()
    {
        var test = Start<SSPGameController>("SSPTest");
        // attempt 3 (the first at span 3) starts with a box that was not lit; its retry is right
        PlaySsp(test, (attempt, span, lit) => attempt == 3 ? lit.Skip(1).Prepend(Other(test, lit)).ToList() : lit.ToList());

        var (fields, answers) = Upload();
        Assert.Equal(new[] { 2, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 }, Enumerable.Range(0, 12).Select(i => (int)answers[i]["span"]));
        Assert.Equal("no", (string)answers[1]["assessed"]);
        var span3 = answers[2]["question"];
        // Span 3 holds two questions: the failed attempt and its retry.
        Assert.Equal(("yes", "yes", 2), ((string)answers[2]["assessed"], (string)answers[2]["spanpassed"], span3.Count));
        // The wrong first box does not end the attempt. The two taps after it still count as
        // correct.
        Assert.Equal(new[] { "invalidbox", "correct", "correct" }, Enumerable.Range(0, 3).Select(i => (string)span3[0]["operate"][i]["choicetype"]));
        // a tap a frame (1/30 s) after the one before: each latency is one frame, not the time since the attempt's first tap
        Assert.All(Enumerable.Range(0, 12), i => Assert.Equal(33, (int)answers[11]["question"][0]["operate"][i]["choicelatency"]));
        Assert.Equal("1010", fields["assessmentid"]);
        // The span-2 entries do not count. Span 3 gives 2 of 3 plus 3 of 3, and spans 4-12 give
        // 72, so 77 of 78.
        Assert.Equal(77 / 78.0, Number(fields["correctrate"]), 5);
        Assert.Equal(150 * 77 / 78.0, Number(fields["score"]), 3);
        // 150 × 77/78 ≈ 147.7 is shown as 148.
        AssertPanel("SSP 测试结果", "148", "98.7%", "13");
        // 33 ms per tap.
        Assert.Equal("0.03s", UI.avtimetext.text);
    }

    // Three failed attempts at a span end the test there; the score counts that span.
    [Fact]
    public void SspStopsAfterThreeFailedAttemptsAtASpan()
    {
        var test = Start<SSPGameController>("SSPTest");
        // Every span-4 attempt swaps its last box for an unlit one, so all three attempts fail.
        PlaySsp(test, (attempt, span, lit) => span == 4 ? lit.Take(span - 1).Append(Other(test, lit)).ToList() : lit.ToList());

        var (fields, answers) = Upload();
        // Spans 2, 2, 3 and 4.
        Assert.Equal(4, answers.Count);
        Assert.Equal((4, "no", 3), ((int)answers[3]["span"], (string)answers[3]["spanpassed"], answers[3]["question"].Count));
        // Span 3 gives 3 of 3, plus three span-4 attempts at 3 of 4, so 12 of 15.
        Assert.Equal(12 / 15.0, Number(fields["correctrate"]), 5);
        // The rate is scaled by the span reached over 12: 150 × 0.8 × 4/12 = 40.
        Assert.Equal(150 * 12 / 15.0 * 4 / 12, Number(fields["score"]), 3);
        AssertPanel("SSP 测试结果", "40", "80.0%", "4");
    }

    // ---- SWM: 12 problems of 3…12 boxes; search k's drop is in box boxidnumbers[k], dragged into the bottle ----

    static List<int> Boxes(SWMGameController test) => ((string)test.CurrentQuestion["boxidnumbers"]).Split(',').Select(int.Parse).ToList();

    static void Open(SWMGameController test, int box)
    {
        // Click returns false when the box could not take the click.
        Assert.True(Engine.Click(test.boxeslist2[box].gameObject));
        // Lets the opening show before the next step.
        Engine.Run(0.1f);
    }

    // The drop from the middle of the screen down into the bottle (x 33-67 %, y 5-25 % of the screen).
    static void DropIntoBottle(SWMGameController test, int box)
    {
        var drop = test.imglist[box].gameObject;
        Assert.True(drop.activeInHierarchy);
        Engine.PointerDown(drop, new Vector2(540, 960));
        Engine.Drag(drop, new Vector2(0, -770));
        // 190 is 960 less the 770 dragged.
        Engine.PointerUp(drop, new Vector2(540, 190));
        Engine.EndDrag(drop);
        Engine.Run(0.1f);
        // A drop that reached the bottle is hidden.
        Assert.False(drop.activeInHierarchy);
    }

    static void WaitForProblem(SWMGameController test, int problem) =>
        Until(() => test.GamePanel.activeSelf && (int)test.CurrentQuestion["problemnumber"] == problem);

    [Fact]
    public void SwmPlayedWithOneBetweenErrorUploadsEightySixOfEightySeven()
    {
        var test = Start<SWMGameController>("SWMTest");
        for (int problem = 1; problem <= 12; problem++)
        {
            WaitForProblem(test, problem);
            var boxes = Boxes(test);
            Assert.Equal(new[] { 3, 3, 4, 4, 6, 6, 8, 8, 10, 10, 12, 12 }[problem - 1], boxes.Count);
            for (int k = 0; k < boxes.Count; k++)
            {
                // problem 3, search 2: first the box where search 1's drop was
                if (problem == 3 && k == 1) Open(test, boxes[0]);
                Open(test, boxes[k]);
                DropIntoBottle(test, boxes[k]);
                // Each drop fills one share. With 3 boxes, the first drop gives 1/3.
                Assert.Equal((k + 1f) / boxes.Count, test.water.fillAmount, 4);
            }
        }
        Until(() => UI.ResultPanel.activeSelf);

        var (fields, answers) = Upload();
        Assert.Equal(12, answers.Count);
        // Problem 3, search 2. Its first inspection is the reopened box of search 1, and its
        // second finds the drop.
        var search = answers[2]["operation"][0][1]["inspections"];
        Assert.Equal(("yes", "no", "yes"), ((string)search[0]["betweenerror"], (string)search[0]["tokenfound"], (string)search[1]["tokenfound"]));
        // 3+3+4+4+6+6+8+8+10+10+12+12 = 86 searches.
        Assert.Equal(86, Enumerable.Range(0, 12).Sum(p => answers[p]["operation"][0].Count));
        Assert.Equal("1011", fields["assessmentid"]);
        // 86 searches plus the one extra inspection make 87. 150 × 86/87 ≈ 148.3 is shown as 148.
        Assert.Equal(86 / 87.0, Number(fields["correctrate"]), 5);
        Assert.Equal(150 * 86 / 87.0, Number(fields["score"]), 3);
        AssertPanel("SWM 测试结果", "148", "98.9%", "12");
    }

    // The three error kinds: the same box twice in a row (retouch), a box opened earlier in the search (within), a box
    // whose drop was already found (between); an empty box opened once is none.
    [Fact]
    public void SwmTellsRetouchWithinAndBetweenErrors()
    {
        var test = Start<SWMGameController>("SWMTest");
        WaitForProblem(test, 1);
        var boxes = Boxes(test);
        // Box 1 (none), box 1 again (retouch), box 2 (none), box 1 (within), then box 0, which
        // holds the drop (none).
        foreach (int box in new[] { boxes[1], boxes[1], boxes[2], boxes[1], boxes[0] }) Open(test, box);
        DropIntoBottle(test, boxes[0]);
        // Box 0's drop is already found, so this opening is the between error of search 2.
        Open(test, boxes[0]);
        foreach (int box in boxes.Skip(1).Take(2))
        {
            Open(test, box);
            DropIntoBottle(test, box);
        }
        // Problem 2 starting means problem 1's answers are complete.
        WaitForProblem(test, 2);

        var first = test.AnswerList[0]["operation"][0];
        string Errors(int search, int i)
        {
            var c = first[search]["inspections"][i];
            return (string)c["retoucherror"] + (string)c["withinerror"] + (string)c["betweenerror"];
        }
        Assert.Equal(new[] { "nonono", "yesnono", "nonono", "noyesno", "nonono" }, Enumerable.Range(0, 5).Select(i => Errors(0, i)));
        Assert.Equal("nonoyes", Errors(1, 0));
    }
}
