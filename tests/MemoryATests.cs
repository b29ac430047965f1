// DMS, PAL and PRM played through the host's scenes, each with one wrong answer among right ones.
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MemoryATests : HostTest
{
    static bool Ended => UI.ResultPanel.activeSelf;

    // Frames until done or the result panel shows, at most 90 s of the clock; false when the test has ended.
    static bool WaitFor(Func<bool> done)
    {
        // 5400 frames are 90 s at 60 frames a second.
        for (int i = 0; i < 5400 && !done() && !Ended; i++) Engine.Step();
        Assert.True(done() || Ended);
        return !Ended;
    }

    // The upload of test `id`; the result panel's texts.
    (Dictionary<string, string> fields, JsonData answers, (string, string, string) panel) Result(string id)
    {
        var (fields, answers) = Upload();
        Assert.Equal(id, fields["assessmentid"]);
        return (fields, answers, (UI.scoretext.text, UI.correctratetext.text, UI.totalnumbertext.text));
    }

    // The box of problem `n` that holds the pattern qimg shows (from the controller's question).
    static int BoxOf(PALGameController pal, int n)
    {
        var problem = pal.CurrentQuestion["question"][n];
        var textures = problem["texturelist"].ToString().Split(',');
        // The sprite name minus its first three characters is found in texturelist, and the box at
        // that position in boxlist is taken.
        return int.Parse(problem["boxlist"].ToString().Split(',')[Array.IndexOf(textures, pal.qimg.sprite.name.Substring(3))]);
    }

    // PAL: 3+3+6+8+10+12 patterns; the second placement is wrong, so problem 1 is shown and asked again.
    [Fact]
    public void PalRepeatsTheProblemWithAWrongPlacementAndUploadsEveryChoice()
    {
        var pal = Start<PALGameController>("PALTest", 5);
        var chosen = new List<int>();
        while (WaitFor(() => pal.qimg.gameObject.activeSelf && pal.choosed == -1))
        {
            int box = BoxOf(pal, pal.curquenumber);
            // The second placement goes to the next box, wrapping from 5 to 0.
            if (chosen.Count == 1) box = (box + 1) % 6;
            // locationchosen counts from 1.
            chosen.Add(box + 1);
            Tap(pal.boxes_12[box].transform);
        }
        var (fields, answers, panel) = Result("1005");
        var problems = answers[0]["question"];
        Assert.Equal(6, problems.Count);
        Assert.Equal(new[] { "no", "yes" }, Enumerable.Range(0, 2).Select(i => problems[0]["attempt"][i]["passed"].ToString()));
        var recorded = new List<int>();
        for (int p = 0; p < 6; p++)
            for (int a = 0; a < problems[p]["attempt"].Count; a++)
                for (int o = 0; o < problems[p]["attempt"][a]["operation"].Count; o++)
                    recorded.Add((int)problems[p]["attempt"][a]["operation"][o]["locationchosen"]);
        Assert.Equal(chosen, recorded);
        // 3+3+6+8+10+12 = 42 placements, plus 3 for the repeat of problem 1.
        Assert.Equal(45, recorded.Count);
        Assert.Equal(44f / 45, Number(fields["correctrate"]), 5);
        // 44 of 45 right: 150 × 44/45 = 146.67, which the panel shows as 147, at 97.8%.
        Assert.Equal(150f * 44 / 45, Number(fields["score"]), 3);
        Assert.Equal(("147", "97.8%", "6"), panel);
    }

    // PRM: 2 blocks of 12 pictures; the 17th choice takes the new picture.
    [Fact]
    public void PrmCountsTheOneWrongChoiceOfTwentyFour()
    {
        var prm = Start<PRMGameController>("PRMTest", 5);
        int n = 0;
        while (WaitFor(() => prm.btnobj1.activeSelf && prm.choosed == 0))
        {
            var shown = new HashSet<string>();
            for (int i = 0; i < 12; i++) shown.Add("prm" + prm.CurrentQuestion["question"][i]["correctstimulus"]);
            // != acts as exclusive or: left when btn1's picture was in the block, except that the
            // 17th choice (n = 16) is turned around.
            bool left = shown.Contains(prm.btn1.sprite.name) != (n++ == 16);
            Tap((left ? prm.btnobj1 : prm.btnobj2).transform);
        }
        var (fields, answers, panel) = Result("1006");
        var correct = Enumerable.Range(0, 24).Select(i => answers[i / 12]["question"][i % 12]["correct"].ToString()).ToList();
        Assert.Equal(Enumerable.Range(0, 24).Select(i => i == 16 ? "no" : "yes"), correct);
        Assert.Equal(23f / 24, Number(fields["correctrate"]), 5);
        // 150 × 23/24 = 143.75, shown as 144, at 95.8%.
        Assert.Equal(("144", "95.8%", "24"), panel);
    }

    // What four pictures show: shape and colour.
    static (string, Color32)[] Looks(List<Image> images) => images.Select(i => (i.sprite.name, (Color32)i.color)).ToArray();

    // DMS: 23 trials, the first three not assessed; trial 10 is first answered wrong, then right. The box matching the
    // sample (shapes and colours) is the one the question names; the right-answer feedback stays up.
    [Fact]
    public void DmsRetriesAfterAWrongBoxAndRatesTheAssessedChoices()
    {
        var dms = Start<DMSGameController>("DMSTest", 5);
        var buttons = new[] { dms.btn1, dms.btn2, dms.btn3, dms.btn4 };
        var boxes = new[] { dms.box1imgs, dms.box2imgs, dms.box3imgs, dms.box4imgs };
        bool missed = false;
        while (WaitFor(() => dms.box1imgs[0].gameObject.activeSelf && dms.choosed == 0))
        {
            int right = (int)dms.CurrentQuestion["question"][dms.curquenumber]["correctbox"];
            Assert.Equal(Looks(dms.qimgs), Looks(boxes[right - 1]));
            if (dms.curquenumber == 9 && !missed)
            {
                missed = true;
                // right is 1-based, so right % 4 is the next button, wrapping from the fourth to
                // the first, and never the right one.
                Tap(buttons[right % 4]);
                continue;
            }
            Tap(buttons[right - 1]);
            Engine.Run(0.1f);
            Assert.Equal("dmsright", dms.correctpanel.gameObject.activeSelf ? dms.correctpanel.sprite.name : "hidden");
        }
        var (fields, answers, panel) = Result("1003");
        Assert.Equal(23, answers.Count);
        var trial = answers[9]["choices"];
        Assert.Equal((2, "no", "yes"), (trial.Count, trial[0]["correct"].ToString(), trial[1]["correct"].ToString()));
        Assert.Equal(("no", "yes"), (answers[9]["firstchoicecorrect"].ToString(), answers[9]["anychoicecorrect"].ToString()));
        // 23 trials minus the first three leave 21 assessed; trial 10's first choice is wrong, so
        // 20 of 21, and 150 × 20/21 = 142.86 shows as 143.
        Assert.Equal(20f / 21, Number(fields["correctrate"]), 5);
        Assert.Equal(("143", "95.2%", "23"), panel);
    }

    // The limits of a retry: a DMS trial ends after four wrong boxes (not counted in the first three trials), a PAL problem
    // after four failed attempts.
    [Fact]
    public void FourWrongTriesEndADmsTrialAndAPalProblem()
    {
        var dms = Start<DMSGameController>("DMSTest", 5);
        for (int i = 0; i < 4; i++)
        {
            WaitFor(() => dms.box1imgs[0].gameObject.activeSelf && dms.choosed == 0);
            Tap(new[] { dms.btn1, dms.btn2, dms.btn3, dms.btn4 }[(int)dms.CurrentQuestion["question"][0]["correctbox"] % 4]);
        }
        Engine.Run(0.1f);
        // The first trial is not assessed, so no assessed trial is counted and anychoicecorrect
        // stays empty.
        Assert.Equal((1, 4, "", 0), (dms.operatejson.Count, dms.operatejson[0]["choices"].Count, dms.operatejson[0]["anychoicecorrect"].ToString(), dms.assessquenumber));

        var pal = Start<PALGameController>("PALTest", 5);
        // Stops once problem 0 has moved on.
        while (pal.curquenumber == 0 && WaitFor(() => pal.qimg.gameObject.activeSelf && pal.choosed == -1 || pal.curquenumber > 0))
            if (pal.curquenumber == 0) Tap(pal.boxes_12[(BoxOf(pal, 0) + 1) % 6].transform);
        Assert.Equal(4, pal.CurrentQuestion["question"][0]["attempt"].Count);
        Assert.Equal((12, 0), (pal.assessquenumber, pal.correctnumber));
    }

    // DMS with only wrong boxes: no correct choice, so the average time is 0.
    [Fact]
    public void DmsWithEveryBoxWrongAveragesZero()
    {
        var dms = Start<DMSGameController>("DMSTest", 5);
        while (WaitFor(() => dms.box1imgs[0].gameObject.activeSelf && dms.choosed == 0))
            Tap(new[] { dms.btn1, dms.btn2, dms.btn3, dms.btn4 }[(int)dms.CurrentQuestion["question"][dms.curquenumber]["correctbox"] % 4]);
        var (fields, _, panel) = Result("1003");
        // With no correct choice, both the rate and the average time come out as "0".
        Assert.Equal(("0", "0"), (fields["correctrate"], fields["averagetime"]));
        Assert.Equal(("0.00s", "0.0%"), (UI.avtimetext.text, panel.Item2));
    }
}
