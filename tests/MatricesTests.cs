// The PASS matrices test and the nonverbal-matrices item generator run through the host's scenes,
// and the frame rules the generator's four-box items rest on.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each fact seeds or starts a scene, lets the host run frames, then reads the shown objects by
/// name and taps them by name.
/// </summary>
public class MatricesTests : HostTest
{
    // The tiles (panels and line panels) in a box: its children.
    static List<Transform> Tiles(string box)
    {
        // The box's children in index order; a box with no children gives an empty list, which is
        // how the question-mark box is checked.
        var t = Shown(box).transform;
        return Enumerable.Range(0, t.childCount).Select(t.GetChild).ToList();
    }

    /// <summary>
    /// The text of the Text component on the object shown under that name.
    /// </summary>
    static string Text(string name) => Shown(name).GetComponent<Text>().text;

    /// <summary>
    /// The six choice texts of the number items, ChoiceTexts[0] to ChoiceTexts[5], in slot order.
    /// </summary>
    static string[] Choices() => Enumerable.Range(0, 6).Select(i => Text("ChoiceTexts[" + i + "]")).ToArray();

    // ---- the PASS matrices test ----

    [Fact]
    public void PassMatrixPlaysEveryItemOfItsFileAndUploadsTheAnswers()
    {
        Start<PassMatrixController>("PassMatrixTest");
        // A tenth of a second is enough to show the instruction and the 3 s countdown; the next
        // 3.5 s runs past it into the first item.
        Engine.Run(0.1f);
        Assert.Equal(("选出应填入问号处的图形或数字", "即将开始，时间：3s"), (UI.qtext.text, UI.Result.text));
        Engine.Run(3.5f);

        // 3×3: eight boxes get a shape each, the answer boxes the right one (slot 2) and the five others
        Assert.All(Enumerable.Range(0, 8), i => Assert.Equal(new[] { "shape" + new[] { "circle", "square", "triangle" }[i % 3] },
            Tiles("NineBoxes" + i).Select(t => t.GetComponent<Image>().sprite.name)));
        // Box 8, the ninth, is where the question mark stands, so it holds no tile.
        Assert.Empty(Tiles("NineBoxes8"));
        // Box 8 would follow the i % 3 pattern as triangle (8 % 3 = 2), so slot 2 is the answer;
        // slots 3 to 5 repeat the triangle.
        Assert.Equal(new[] { "shapecircle", "shapesquare", "shapetriangle", "shapetriangle", "shapetriangle", "shapetriangle" },
            Enumerable.Range(0, 6).Select(i => Tiles("answer" + i).Single().GetComponent<Image>().sprite.name));
        // Slot 2 is the right answer; it comes back as choiceindex 2 for the first item.
        Tap("answer2");

        // 2×2 of lines: the last one (a cross of diagonals) in slot 4; the shapes of the item before are gone
        Assert.Equal(new[] { 1, 2, 1 }, Enumerable.Range(0, 3).Select(i => Tiles("FourBoxes" + i).Single().childCount));
        var panel = (RectTransform)Tiles("answer4").Single();
        var cross = Enumerable.Range(0, panel.childCount).Select(i => (RectTransform)panel.GetChild(i)).ToList();
        // The diagonal's angle in degrees; for a square panel atan2(h, w) gives 45, so the two
        // lines are expected at 45 and -45, compared within the Near tolerance.
        double corner = Math.Atan2(panel.rect.height, panel.rect.width) * 180 / Math.PI;
        Assert.Equal(new[] { corner, -corner }, cross.Select(l => (double)l.eulerAngles.z), new Near());
        // Both lines are anchored at the panel's centre so they cross in its middle.
        Assert.All(cross, l => Assert.Equal((0.5f, 0.5f), (l.anchorMin.x, l.anchorMin.y)));
        Assert.All(Enumerable.Range(0, 6), i => Assert.NotNull(Tiles("answer" + i).Single().GetComponent<DrawLine>()));
        // A wrong tap, which is the one incorrect answer of the seven in the upload.
        Tap("answer0"); // wrong

        // The number items follow, each read from its own holder texts with the '?' where the
        // answer goes; every tap here picks the slot asserted just before it.
        Assert.Equal("2,4,8,16,?", Text("singlequestion"));
        Assert.Equal(new[] { "24", "18", "30", "32", "64", "20" }, Choices());
        Tap("choice3");
        Assert.Equal("3,5,8,7,4,11,6,9,?", string.Join(",", Enumerable.Range(0, 9).Select(i => Text("ThreeHolderTexts[" + i + "]"))));
        Assert.Equal("15", Choices()[1]);
        Tap("choice1");
        Assert.Equal("?", Text("FourHolderTexts[10]"));
        Assert.Equal("4", Choices()[0]);
        Tap("choice0");
        Assert.Equal("?", Text("FiveHolderTexts[14]"));
        Assert.Equal("10", Choices()[5]);
        Tap("choice5");
        Assert.Equal("ABCDAABBCCDDDCBA", string.Concat(Enumerable.Range(0, 16).Select(i => Text("RectSymbolTexts[" + i + "]"))));
        Assert.Equal(new[] { "10", "6", "14", "?", "9" }, Enumerable.Range(0, 5).Select(i => Text("RectSumTexts[" + i + "]")));
        Assert.Equal("10", Choices()[2]);
        Tap("choice2");

        // The posted fields and the answer list sent at the end of the test.
        var (posted, answerlist) = Upload();
        Assert.True(UI.ResultPanel.activeSelf);
        // Six of seven right: 6 / 7 = 85.7 %, and 150 × 6 / 7 ≈ 128.57 shows as 129.
        Assert.Equal(("PMT 测试结果", "129", "85.7%", "7"), (UI.assesst.text, UI.scoretext.text, UI.correctratetext.text, UI.totalnumbertext.text));
        Assert.Equal("100.0%", UI.percentagetext.text);
        Assert.Equal("MatrixTest", SceneManager.GetInstance().curscenename);

        Assert.Equal(("1017", "PASS非言语矩阵"), (posted["assessmentid"], posted["Assessmentname"]));
        // The posted score keeps the unrounded value, checked to three decimals.
        Assert.Equal(150 * 6 / 7f, Number(posted["score"]), 3);
        var items = answerlist[0]["question"];
        Assert.Equal(7, items.Count);
        // The first inspection of the first operation of each item carries the chosen slot and its
        // mark.
        var answers = Enumerable.Range(0, 7).Select(i => items[i]["operation"][0]["inspections"][0]).ToList();
        // The slots tapped above, in item order.
        Assert.Equal(new[] { 2, 0, 3, 1, 0, 5, 2 }, answers.Select(a => (int)a["choiceindex"]));
        Assert.Equal(new[] { "correct", "incorrect", "correct", "correct", "correct", "correct", "correct" },
            answers.Select(a => a["operatecorrect"].ToString()));
    }

    // ---- the nonverbal-matrices item generator ----

    [Fact]
    public void NonverbalMatricesDrawsAnItemOfEachMode()
    {
        // Each mode is seeded with its own number, so every run draws the same item.
        for (int mode = 1; mode <= 27; mode++)
        {
            UnityEngine.Random.InitState(mode);
            Start("NonverbalMatrices" + mode);
            // Nothing the scene logged may start with exception or error.
            Assert.DoesNotContain(output, l => l.StartsWith("exception") || l.StartsWith("error"));
            // Modes 1 to 21 draw a 3×3 item, mode 22 a 2×2 item of frames, and 23 to 27 a number
            // item.
            if (mode <= 21)
            {
                Assert.All(Enumerable.Range(0, 8), i => Assert.NotEmpty(Tiles("NineBoxes" + i)));
                Assert.All(Enumerable.Range(0, 6), i => Assert.NotEmpty(Tiles("answer" + i)));
                Assert.Null(Shown("fourbox"));
            }
            else if (mode == 22)
            {
                Assert.All(Enumerable.Range(0, 3), i => Assert.NotEmpty(Tiles("FourBoxes" + i)));
                Assert.All(Enumerable.Range(0, 6), i => Assert.NotEmpty(Tiles("answer" + i)));
                Assert.Null(Shown("ninebox"));
            }
            else
            {
                Assert.Null(Shown("halfheight"));
                // Each number choice must be a whole number, possibly negative, and the six must
                // differ.
                Assert.All(Choices(), c => Assert.Matches("^-?[0-9]+$", c));
                Assert.Equal(6, Choices().Distinct().Count());
                // The object whose texts must carry the '?' for each number mode; mode 27 uses the
                // rect-sum layout.
                var question = mode switch { 23 => "singlequestion", 24 => "threeholder", 25 => "fourholder", 26 => "fiveholder", _ => "calculaterect" };
                Assert.Contains("?", string.Concat(Shown(question).GetComponentsInChildren<Text>().Select(t => t.text)));
            }
        }
    }

    // Mode 9 (three coloured frames a tile): seeds with which a distractor once came out as the answer.
    [Theory]
    [InlineData(4)]
    [InlineData(17)]
    public void NonverbalMatricesMode9DrawsNoDistractorLikeTheAnswer(int seed)
    {
        // The seed is set before Start so that the draws of that seed repeat.
        UnityEngine.Random.InitState(seed);
        Start("NonverbalMatrices9");
        // One key per option: each tile's sprite name and colour, joined with ';', so options
        // differ if any tile's shape or colour does.
        var options = Enumerable.Range(0, 6).Select(i => string.Join(";", Tiles("answer" + i)
            .Select(t => t.GetComponent<Image>().sprite.name + t.GetComponent<Image>().color)));
        Assert.Equal(6, options.Distinct().Count());
    }

    // ---- the frame rules (the four-box items keep only distractors whose merged outline differs) ----

    static Segment Seg(float x1, float y1, float x2, float y2) => new Segment { startpoint = new Vector2(x1, y1), endpoint = new Vector2(x2, y2) };

    /// <summary>
    /// Left, bottom, right and top sides of the rectangle from (x0, y0) to (x1, y1).
    /// </summary>
    static List<Segment> Square(float x0, float y0, float x1, float y1) =>
        new List<Segment> { Seg(x0, y0, x0, y1), Seg(x0, y0, x1, y0), Seg(x1, y0, x1, y1), Seg(x1, y1, x0, y1) };

    // Mode 22 (frames): no two answer options have the same merged outline (a seed with which two once had).
    [Fact]
    public void NonverbalMatricesMode22DrawsSixDifferentFrames()
    {
        UnityEngine.Random.InitState(376);
        Start("NonverbalMatrices22");
        // Each option tile's anchors, 0 to 1, are scaled to 0 to 100 and turned into a square; all
        // of an option's squares are merged into one outline.
        var frames = Enumerable.Range(0, 6).Select(i => MyUtils.CalculateFrame(Tiles("answer" + i).Cast<RectTransform>()
            .Select(r => Square(r.anchorMin.x * 100, r.anchorMin.y * 100, r.anchorMax.x * 100, r.anchorMax.y * 100)).ToList())).ToList();
        // Every pair a < b: b runs from a + 1 over 5 - a values, so slot 5 is only ever the second
        // of a pair.
        Assert.All(Enumerable.Range(0, 6), a => Assert.All(Enumerable.Range(a + 1, 5 - a), b => Assert.False(MyUtils.IsFrameSame(frames[a], frames[b]))));
    }

    [Fact]
    public void FramesAreTheSameWhateverTheOrderAndDirectionOfTheirSegments()
    {
        var a = new List<Segment> { Seg(0, 0, 100, 0), Seg(0, 0, 0, 100) };
        // The same two segments, swapped in order and reversed in direction, count as the same
        // frame.
        Assert.True(MyUtils.IsFrameSame(a, new List<Segment> { Seg(0, 100, 0, 0), Seg(100, 0, 0, 0) }));
        // A missing segment and a shorter one (0 to 50 against 0 to 100) both make a different
        // frame.
        Assert.False(MyUtils.IsFrameSame(a, new List<Segment> { Seg(0, 0, 100, 0) }));
        Assert.False(MyUtils.IsFrameSame(a, new List<Segment> { Seg(0, 0, 100, 0), Seg(0, 0, 0, 50) }));
    }

    [Fact]
    public void TheOutlineMergesTheSidesThatLieOnOneLine()
    {
        // the square with a strip along its bottom: the strip's bottom and sides lie on the square's sides
        var outline = MyUtils.CalculateFrame(new List<List<Segment>> { Square(0, 0, 100, 100), Square(0, 0, 100, 25) });
        // The merged outline is the square plus the strip's top edge at y = 25; the strip's other
        // sides vanish into the square's.
        Assert.True(MyUtils.IsFrameSame(Square(0, 0, 100, 100).Append(Seg(0, 25, 100, 25)).ToList(), outline));

        // two strips side by side give the same figure as one strip cut in the middle
        var two = MyUtils.CalculateFrame(new List<List<Segment>> { Square(0, 0, 100, 100), Square(0, 0, 50, 25), Square(50, 0, 100, 25) });
        var cut = MyUtils.CalculateFrame(new List<List<Segment>> { Square(0, 0, 100, 100), Square(0, 0, 100, 25), new List<Segment> { Seg(50, 0, 50, 25) } });
        // The middle cut at x = 50 from y 0 to 25 stands for the two strips' shared side.
        Assert.True(MyUtils.IsFrameSame(two, cut));
        // That cut line makes the two-strip outline differ from the single strip's.
        Assert.False(MyUtils.IsFrameSame(two, outline));
    }
}
