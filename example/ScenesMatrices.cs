// The host's scenes for the matrices: "PassMatrixTest" and "NonverbalMatrices1".."NonverbalMatrices27"
// (the item generator drawing one item of that mode), both on the same board of boxes, texts and tile prefabs.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void RegisterMatrices()
    {
        Engine.RegisterScene("PassMatrixTest", BuildPassMatrix);
        for (int mode = 1; mode <= 27; mode++)
        {
            // Each lambda needs its own copy. Capturing mode would give every scene the loop's
            // final value, 28.
            int m = mode;
            Engine.RegisterScene("NonverbalMatrices" + m, () => BuildNonverbalMatrices(m));
        }
    }

    // The fields both matrix scripts have under the same names, filled onto a script by name as the inspector would.
    class MatrixBoard
    {
        /// <summary>
        /// The field names and types must match the matrix scripts' public fields exactly.
        /// </summary>
        public RectTransform[] NineBoxes, FourBoxes, AnswerBoxes;
        public GameObject panelprefab, maskpanelprefab, linepanelprefab;
        public GameObject halfheightobj, fullheightobj, threeholderobj, fourholderobj, fiveholderobj, singlequestion, calculaterect,
            fourboxobj, nineboxobj, sixboxobj;
        public Text[] ThreeHolderTexts, FourHolderTexts, FiveHolderTexts, RectSymbolTexts, RectSumTexts, ChoiceTexts;

        public void WireTo(Component script)
        {
            // GetFields lists the public instance fields. A name missing from the script makes
            // GetField return null and SetValue throw, and a type mismatch throws
            // ArgumentException.
            foreach (var field in typeof(MatrixBoard).GetFields())
                script.GetType().GetField(field.Name).SetValue(script, field.GetValue(this));
        }
    }

    // "PassMatrixTest": the test scene with the board under GamePanel; the answer boxes and choices call Choose(0..5).
    static void BuildPassMatrix()
    {
        var test = TestScene<PassMatrixController>("PassMatrixTest");
        // Passing the test makes the answer boxes and choices buttons that call its Choose.
        Board(test.GamePanel.transform, test).WireTo(test);
    }

    // One item of `mode` drawn by NonverbalMatrices on Start, with its picture sets as named sprites.
    static void BuildNonverbalMatrices(int mode)
    {
        var canvas = Node("Canvas", null).transform;
        // With null, the standalone generator gets a board with no buttons.
        var board = Board(Node("Board", canvas).transform, null);
        var m = Add<NonverbalMatrices>(Node("NonverbalMatrices", canvas));
        board.WireTo(m);
        m.mode = mode;
        m.picelements = Sprites("picelements", 9);
        m.piclines = Sprites("piclines", 32);
        m.picframe = Sprites("picframe", 4);
        m.picrotate = Sprites("picrotate", 3);
        m.picsintable = Sprites("picsintable", 9);
        m.picsintable2 = Sprites("picsintable2", 9);
        m.picanchorpoint = Sprites("picanchorpoint", 1)[0];
        m.picmirror = Sprites("picmirror", 1)[0];
        m.tablepic = Sprites("tablepic", 1)[0];
        m.picarrow = Sprites("picarrow", 1)[0];
        m.picdiagonal = Sprites("picdiagonal", 1)[0];
        m.piccross = Sprites("piccross", 1)[0];
    }

    // Sprites named NAME0, NAME1, … (NAME alone for one): the inspector's picture sets.
    static Sprite[] Sprites(string name, int count)
    {
        var sprites = new Sprite[count];
        // With count 1 the name stays bare ("picmirror"). With count 3 the names run
        // "picrotate0".."picrotate2".
        for (int i = 0; i < count; i++) sprites[i] = new Sprite { name = count == 1 ? name : name + i };
        return sprites;
    }

    // The board: the upper half holds the 3×3 and 2×2 boxes over six answer boxes ("answer0".."answer5"); the full-height
    // group holds the number circles, the number row, the 4×4 letter grid with its eight sums, and six choices
    // ("choice0".."choice5", each with its text). With a test, answers and choices are buttons calling Choose(i).
    static MatrixBoard Board(Transform parent, AssessmentTest test)
    {
        var b = new MatrixBoard();
        b.halfheightobj = Node("halfheight", parent);
        var half = b.halfheightobj.transform;
        b.nineboxobj = Box("ninebox", half, 0.1f, 0.4f, 0.9f, 0.95f);
        b.NineBoxes = Grid("NineBoxes", b.nineboxobj.transform, 3, 3, null);
        b.fourboxobj = Box("fourbox", half, 0.2f, 0.45f, 0.8f, 0.9f);
        b.FourBoxes = Grid("FourBoxes", b.fourboxobj.transform, 2, 2, null);
        b.sixboxobj = Box("sixbox", half, 0.05f, 0.05f, 0.95f, 0.35f);
        // Three columns by two rows: answer0..answer2 form the top row, and answer3..answer5 the
        // bottom row.
        b.AnswerBoxes = Grid("answer", b.sixboxobj.transform, 3, 2, test);

        // The full-height group starts hidden and the half-height one starts shown.
        b.fullheightobj = Node("fullheight", parent, false);
        var full = b.fullheightobj.transform;
        // threeholder, fourholder, fiveholder and calculaterect share one rectangle and lie on top
        // of one another.
        b.threeholderobj = Box("threeholder", full, 0.1f, 0.45f, 0.9f, 0.95f);
        // The three, four and five holders get 9, 12 and 15 texts: three times the holder's
        // number.
        b.ThreeHolderTexts = Texts("ThreeHolderTexts", b.threeholderobj.transform, 9);
        b.fourholderobj = Box("fourholder", full, 0.1f, 0.45f, 0.9f, 0.95f);
        b.FourHolderTexts = Texts("FourHolderTexts", b.fourholderobj.transform, 12);
        b.fiveholderobj = Box("fiveholder", full, 0.1f, 0.45f, 0.9f, 0.95f);
        b.FiveHolderTexts = Texts("FiveHolderTexts", b.fiveholderobj.transform, 15);
        b.singlequestion = Add<Text>(Box("singlequestion", full, 0.1f, 0.6f, 0.9f, 0.8f)).gameObject;
        b.calculaterect = Box("calculaterect", full, 0.1f, 0.45f, 0.9f, 0.95f);
        b.RectSymbolTexts = Texts("RectSymbolTexts", b.calculaterect.transform, 16);
        // 16 texts for the 4×4 grid, and 8 sums: 4 rows plus 4 columns.
        b.RectSumTexts = Texts("RectSumTexts", b.calculaterect.transform, 8);
        var choices = Grid("choice", Box("choices", full, 0.05f, 0.05f, 0.95f, 0.35f).transform, 3, 2, test);
        b.ChoiceTexts = new Text[6];
        // ChoiceTexts[i] sits on choice i, so each text is on the button that calls Choose(i).
        for (int i = 0; i < 6; i++) b.ChoiceTexts[i] = Txt("ChoiceTexts[" + i + "]", choices[i]);

        b.panelprefab = Node("panel", null);
        Add<Image>(b.panelprefab);
        Add<PanelPB>(b.panelprefab);
        Engine.MakePrefab(b.panelprefab);
        b.maskpanelprefab = Node("maskpanel", null);
        var pb = Add<PanelPB>(Img("panel", b.maskpanelprefab.transform).gameObject);
        // The mask panel's PanelPB is on its child Image, and MaskPanelPb reaches it through pb.
        Add<MaskPanelPb>(b.maskpanelprefab).pb = pb;
        Engine.MakePrefab(b.maskpanelprefab);
        b.linepanelprefab = Node("linepanel", null);
        Add<DrawLine>(b.linepanelprefab);
        Engine.MakePrefab(b.linepanelprefab);
        return b;
    }

    // cols×rows cells filled row by row from the top, named NAME0, NAME1, …; buttons calling test.Choose(i) when a test is given.
    static RectTransform[] Grid(string name, Transform parent, int cols, int rows, AssessmentTest test)
    {
        var cells = new RectTransform[cols * rows];
        for (int i = 0; i < cells.Length; i++)
        {
            // i / cols is integer division done before the float conversion. With 3 columns and 2
            // rows, i 4 gives x 1 and y 0: the middle of the bottom row, anchored from (1/3, 0) to
            // (2/3, 0.5).
            float x = i % cols, y = rows - 1 - i / cols;
            var cell = Box(name + i, parent, x / cols, y / rows, (x + 1) / cols, (y + 1) / rows);
            if (test != null)
            {
                Add<Image>(cell);
                Add<Button>(cell).onClick.AddPersistentListener(test, "Choose", i);
            }
            cells[i] = (RectTransform)cell.transform;
        }
        return cells;
    }

    /// <summary>
    /// Texts are named NAME[0], NAME[1], and so on, all under the same parent.
    /// </summary>
    static Text[] Texts(string name, Transform parent, int count)
    {
        var texts = new Text[count];
        for (int i = 0; i < count; i++) texts[i] = Txt(name + "[" + i + "]", parent);
        return texts;
    }
}
