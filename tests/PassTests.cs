// The PASS assessments played through the host's scenes answering from what is shown: number matching, expressive
// attention, number detection, receptive attention; and two edge cases: one copy of a pair deselected, every answer wrong.
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PassTests : HostTest
{
    // Taps answer(n) for item n while the game panel shows one (null: none shown yet), until the result panel shows; then
    // the posted payload, once the server's rank has come back.
    Dictionary<string, string> Play(AssessmentTest test, Func<int, string> answer)
    {
        int n = 0;
        for (int frames = 0; frames < 20000 && !UI.ResultPanel.activeSelf; frames++)
        {
            // null means nothing to answer this frame. n counts only items answered.
            string button = test.GamePanel.activeSelf ? answer(n + 1) : null;
            if (button == null) Engine.Step();
            else
            {
                n++;
                Tap(button);
            }
        }
        var (posted, _) = Upload();
        Assert.Equal(PlayerPrefs.GetString("GUID"), posted["guid"]);
        // the only score the server has: rank 1 of 1
        Assert.Equal("100.0%", UI.percentagetext.text);
        return posted;
    }

    // The posted numbers, to 5 decimals.
    static void AssertNumbers(Dictionary<string, string> posted, params (string key, double value)[] expected)
    {
        foreach (var (key, value) in expected) Assert.True(Math.Abs(Number(posted[key]) - value) < 1e-5, key + "=" + posted[key]);
    }

    // Each answer came 0.1 s after its item showed (the first of a block sooner): the average times, in ms, near 100.
    static void AssertTimes(Dictionary<string, string> posted, params string[] keys)
    {
        // averagetime is in seconds. The per-mode keys are in milliseconds.
        Assert.InRange(Number(posted["averagetime"]), 0.095, 0.105);
        foreach (var key in keys) Assert.InRange(int.Parse(posted[key]), 95, 105);
    }

    // The result panel: score, correct rate, number of items, average time.
    static void AssertPanel(string score, string rate, string total, string time) =>
        Assert.Equal((score, rate, total, time), (UI.scoretext.text, UI.correctratetext.text, UI.totalnumbertext.text, UI.avtimetext.text));

    // ---- number matching ----

    // The indexes of the two equal numbers of the row shown, or null while no row is shown.
    static int[] Pair(PassNumberMatchController test)
    {
        // Hidden buttons read as "" and so never form a pair.
        var numbers = test.btnlist.Select(b => b.gameObject.activeInHierarchy ? b.GetComponentInChildren<Text>().text : "").ToList();
        // The first button hidden means no row is shown.
        if (numbers[0] == "") return null;
        // Of the six numbers, the two that occur exactly twice.
        return Enumerable.Range(0, 6).Where(i => numbers.Count(x => x == numbers[i]) == 2).ToArray();
    }

    [Fact]
    public void NumberMatchingPlayedThroughWithOneWrongRow()
    {
        var test = Start<PassNumberMatchController>("PassNumberMatchTest");
        int row = 0;
        var posted = Play(test, n =>
        {
            var pair = Pair(test);
            if (pair == null) return null;
            row++;
            int other = Enumerable.Range(0, 6).First(i => !pair.Contains(i));
            // Row 1 selects a wrong number, then deselects it. The test expects this as "select"
            // then "deselect".
            if (row == 1) Tap("btnlist[" + other + "]");   // a wrong number, taken back
            if (row == 1) Tap("btnlist[" + other + "]");
            // Only row 2 is wrong: 39 of 40 is 0.975, and 150 × 0.975 = 146.25.
            Tap("btnlist[" + (row == 2 ? other : pair[0]) + "]");   // row 2: a wrong pair
            return "btnlist[" + pair[1] + "]";
        });
        Assert.Equal(40, row);
        Assert.Equal(("1013", "PASS数字匹配任务"), (posted["assessmentid"], posted["Assessmentname"]));
        AssertNumbers(posted, ("correctrate", 0.975), ("score", 146.25));
        Assert.InRange(Number(posted["averagetime"]), 0.15, 0.25);   // two taps 0.1 s apart
        var blocks = JsonMapper.ToObject(posted["answerlist"]);
        Assert.Equal(5, blocks.Count);
        Assert.Equal(("no", "yes", 8), ((string)blocks[0]["assessed"], (string)blocks[1]["assessed"], blocks[4]["operation"].Count));
        var first = blocks[0]["operation"][0];
        Assert.Equal(new[] { "select", "deselect", "select", "select" }, Enumerable.Range(0, 4).Select(i => (string)first["operation"][i]["inspections"][0]["selecttype"]));
        Assert.Equal(("correct", "incorrect"), ((string)first["correct"], (string)blocks[0]["operation"][1]["correct"]));
        Assert.Equal(5, ((string)blocks[4]["operation"][0]["answer"]).Length);
        AssertPanel("146", "97.5%", "40", Number(posted["averagetime"]).ToString("F2") + "s");
    }

    // Deselecting one copy of a selected pair (several taps in one frame) takes only that copy off the choice list.
    [Fact]
    public void DeselectingOneCopyOfTheSelectedPairKeepsTheOther()
    {
        var test = Start<PassNumberMatchController>("PassNumberMatchTest");
        // Waits out the countdown before reading the first row.
        Engine.Run(3.2f);   // the countdown
        var pair = Pair(test);
        var (a, b) = (test.btnlist[pair[0]].gameObject, test.btnlist[pair[1]].gameObject);
        // Three clicks in one frame: a selected, b selected, a deselected.
        Engine.Click(a);
        Engine.Click(b);
        Engine.Click(a);
        Engine.Run(0.1f);
        // With only b selected, a stays shown.
        Assert.True(a.activeInHierarchy);
        Engine.Click(a);
        Engine.Run(0.1f);
        // Selecting a again completes the pair, which hides it.
        Assert.False(a.activeInHierarchy);
        Assert.Equal(1, test.correctnumber);
    }

    // ---- expressive attention ----

    [Fact]
    public void ExpressiveAttentionPlayedThroughWithThreeWrongAnswers()
    {
        var test = Start<PassExpressiveAttentionController>("PassExpressiveAttentionTest");
        // The inks in the order of names.
        Color[] inks = { new Color32(236, 77, 94, 255), new Color32(247, 175, 33, 255), new Color32(34, 166, 222, 255), new Color32(58, 177, 75, 255) };
        string[] names = { "红", "黄", "蓝", "绿" };
        var posted = Play(test, n =>
        {
            // block 1 the word, block 2 the patch's colour, block 3 the word's ink; nothing once both are cleared
            string q = UI.qtext.text;
            Color ink = q.Contains("图片颜色") ? test.queImage.color : test.queText.color;
            int k = Array.FindIndex(inks, c => c == ink);
            // A prompt without 颜色 is answered with the word itself.
            string name = !q.Contains("颜色") ? test.queText.text : k >= 0 ? names[k] : "";
            int i = test.btntext.FindIndex(b => b.text == name);
            // null when no button has the name, or when both word and patch are cleared.
            if (i < 0 || test.queText.text == "" && test.queImage.color.a == 0) return null;
            // Item 1 falls in the text block (39/40). Items 81 and 82 fall in the mixture block
            // (38/40). In all, 117/120 = 0.975.
            return "btn[" + (n == 1 || n == 81 || n == 82 ? (i + 1) % 4 : i) + "]";
        });
        Assert.Equal("1014", posted["assessmentid"]);
        AssertNumbers(posted, ("correctrate", 0.975), ("score", 146.25), ("textcorrectrate", 0.975), ("colorcorrectrate", 1), ("mixturecorrectrate", 0.95));
        AssertTimes(posted, "textaveragetime", "coloraveragetime", "mixtureaveragetime");
        var blocks = JsonMapper.ToObject(posted["answerlist"]);
        Assert.Equal(("text", "color", "mixture"), ((string)blocks[0]["assessmode"], (string)blocks[1]["assessmode"], (string)blocks[2]["assessmode"]));
        Assert.Equal(40, blocks[2]["operation"][0]["operation"].Count);
        AssertPanel("146", "97.5%", "120", "0.10s");
    }

    // ---- number detection ----

    [Fact]
    public void NumberDetectionPlayedThroughWithOneWrongAnswerInTheLastBlock()
    {
        var test = Start<PassNumberDetectionController>("PassNumberDetectionTest");
        var posted = Play(test, n =>
        {
            string digit = test.queText.text, q = UI.qtext.text;
            if (digit == "") return null;
            // Digits 1-3 count as low.
            bool bold = test.queText.font == test.fontbold, low = "123".Contains(digit);
            // The prompt containing 和 marks bold digits that are not low and plain digits that are
            // low.
            bool mark = q.StartsWith("标记粗体123") ? bold && low : q.StartsWith("标记粗体456") ? bold && !low : q.Contains("和") ? bold != low : !bold && low;
            // Only item 145 is given the opposite answer, so 191 of 192 are right.
            return "btnimg[" + test.btntext.FindIndex(b => b.text == (mark != (n == 145) ? "是" : "否")) + "]";
        });
        Assert.Equal("1015", posted["assessmentid"]);
        AssertNumbers(posted, ("correctrate", 191 / 192.0), ("score", 150 * 191 / 192.0), ("singlecorrectrate", 1), ("multiplecorrectrate", 47 / 48.0));
        AssertTimes(posted, "singleaveragetime", "multipleaveragetime");
        Assert.Equal(4, JsonMapper.ToObject(posted["answerlist"]).Count);
        AssertPanel("149", "99.5%", "192", "0.10s");
    }

    // ---- receptive attention ----

    // Plays receptive attention through, item n answered wrongly where wrong(n).
    Dictionary<string, string> PlayReceptive(Func<int, bool> wrong)
    {
        var test = Start<PassReceptiveAttentionController>("PassReceptiveAttentionTest");
        return Play(test, n =>
        {
            string pair = test.queText.text;
            if (pair == "") return null;
            // The exact-match prompt compares the characters as they are. Otherwise case is
            // ignored.
            bool same = UI.qtext.text.Contains("完全相同") ? pair[0] == pair[1] : char.ToLower(pair[0]) == char.ToLower(pair[1]);
            // wrong(n) flips the right answer.
            return "btnimg[" + test.btntext.FindIndex(b => b.text == (same != wrong(n) ? "是" : "否")) + "]";
        });
    }

    [Fact]
    public void ReceptiveAttentionPlayedThroughWithOneWrongAnswer()
    {
        var posted = PlayReceptive(n => n == 1);
        Assert.Equal("1016", posted["assessmentid"]);
        AssertNumbers(posted, ("correctrate", 127 / 128.0), ("score", 150 * 127 / 128.0), ("exactlysamecorrectrate", 63 / 64.0), ("namesamecorrectrate", 1));
        AssertTimes(posted, "exactlysameaveragetime", "namesameaveragetime");
        AssertPanel("149", "99.2%", "128", "0.10s");
    }

    // Every answer wrong: no correct answer to average, so an average time of 0, not a division by zero.
    [Fact]
    public void ReceptiveAttentionWithEveryAnswerWrongHasNoAverageTime()
    {
        var posted = PlayReceptive(n => true);
        // With no correct answers, the score and the average time are both 0.
        AssertNumbers(posted, ("correctrate", 0), ("score", 0), ("averagetime", 0));
        AssertPanel("0", "0.0%", "128", "0.00s");
    }
}
