/*
 * Holds the UI slots, sprite sets and colour tables of the nonverbal matrices item generator, and
 * builds its fixed geometry. That geometry is segment sets between the nine anchor points of a 3×3
 * grid, in fractions of a line panel, plus four permutations for the tiles of a 2×2 grid. Start
 * fills these in order, clockwise first because the centre lines read it, and last hands mode to
 * CreatQuestion.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//非言语矩阵题目生成器的界面和素材字段、线段集、变换规则，以及启动时画出一道题
public partial class NonverbalMatrices : MonoBehaviour
{
    //要画的题型（1-27），由场景设定
    public int mode = 1;

    private Color tilecolor;
    private Sprite tiletexture;

    // 九宫格每格
    public RectTransform[] NineBoxes;
    // 四宫格每格
    public RectTransform[] FourBoxes;
    // 答案区域的每个选项框
    public RectTransform[] AnswerBoxes;

    // 面板预设
    public GameObject panelprefab;
    public GameObject maskpanelprefab;
    public GameObject linepanelprefab;

    // 题目根节点
    public GameObject halfheightobj;
    public GameObject fullheightobj;

    // 圆形节点题目根节点
    public GameObject threeholderobj;
    public GameObject fourholderobj;
    public GameObject fiveholderobj;
    public GameObject singlequestion;
    public GameObject calculaterect;

    // ninebox和fourbox根节点
    public GameObject fourboxobj;
    public GameObject nineboxobj;
    // 下方答案区域
    public GameObject sixboxobj;

    // 圆形节点数值文本
    public Text[] ThreeHolderTexts;
    public Text[] FourHolderTexts;
    public Text[] FiveHolderTexts;
    // 四边形节点象征字母文本
    public Text[] RectSymbolTexts;
    public Text[] RectSumTexts;
    // 选项文本
    public Text[] ChoiceTexts;

    // 图形素材
    public Sprite[] picelements;
    public Sprite[] piclines;
    public Sprite[] picframe;
    public Sprite[] picrotate;
    public Sprite[] picsintable;
    public Sprite[] picsintable2;
    public Sprite picanchorpoint;
    public Sprite picmirror;
    public Sprite tablepic;
    public Sprite picarrow;
    public Sprite picdiagonal;
    public Sprite piccross;

    // 颜色：comparecolorstore两两一组（浅、深）
    private Color32[] colorstore = new Color32[] { new Color32(236, 77, 94, 255), new Color32(247, 175, 33, 255), new Color32(34, 166, 222, 255), new Color32(58, 177, 75, 255), new Color32(155, 89, 182, 255), new Color32(50, 86, 91, 255) };
    /// <summary>
    /// The dark colour of each pair equals colorstore entries 0, 2 and 3 in turn, for example
    /// 236,77,94.
    /// </summary>
    private Color32[] comparecolorstore = new Color32[] { new Color32(250, 190, 196, 255), new Color32(236, 77, 94, 255), new Color32(166, 219, 242, 255), new Color32(34, 166, 222, 255), new Color32(180, 226, 187, 255), new Color32(58, 177, 75, 255) };
    private Color32[] lineframecolorstore = new Color32[] { new Color32(248, 209, 86, 255), new Color32(234, 150, 140, 255), new Color32(110, 190, 230, 255) };
    // 折叠题的缩放
    private float[] foldsize = new float[] { 0.4f, 0.6f, 0.8f, 1f };
    // 旋转方向，乘以45度
    private int rotatescale = 1;

    // 3×3格外圈，顺时针
    private int[] clockwise;

    // 3×3锚点间的线段，坐标为线面板宽高的比例（左下为0,0）
    // listline0-3：从四个角各连到不相邻的5个点
    private List<Segment> listline0;
    private List<Segment> listline1;
    private List<Segment> listline2;
    private List<Segment> listline3;
    // listline4：中心连到外圈8个点（顺时针）
    private List<Segment> listline4;
    // listline5：过中心的4条直线
    private List<Segment> listline5;
    // listline6：相邻点之间的20条短线（横6、竖6、斜8）
    private List<Segment> listline6;

    // 2×2格的变换规则：第j块移到的位置（0左上 1右上 2左下 3右下）
    private List<List<int>> changerule;

    void Start()
    {
        // The cells run from top-left: 0,1,2 along the top, then 5 and 8 down the right, then 7,6
        // back along the bottom, then 3 up the left. The centre cell 4 is left out, and an entry
        // four steps on is always the opposite cell.
        clockwise = new int[] { 0, 1, 2, 5, 8, 7, 6, 3 };
        InitLineList();
        ChangeRule();
        CreatQuestion(mode);
    }

    // 3×3锚点，index同GetLocate_9：0为左上，按行
    Vector2 AnchorPoint(int index)
    {
        // x comes from the column and y from the row. The row is found by integer division before
        // scaling, and y is flipped so row 0 sits at the top. Example: index 5 is column 2, row 1,
        // giving (1, 0.5).
        return new Vector2(index % 3 * 0.5f, 1 - index / 3 * 0.5f);
    }

    Segment Line(Vector2 a, Vector2 b)
    {
        Segment se;
        se.startpoint = a;
        se.endpoint = b;
        return se;
    }

    // 从角c到对面两条边上的5个点，按角度顺序
    List<Segment> CornerLines(Vector2 c)
    {
        // f is the opposite corner. For c=(0,0) the ends are (1,0), (1,0.5), (1,1), (0.5,1) and
        // (0,1), which are every anchor except c and the three next to it.
        Vector2 f = new Vector2(1 - c.x, 1 - c.y);
        List<Segment> res = new List<Segment>();
        res.Add(Line(c, new Vector2(f.x, c.y)));
        res.Add(Line(c, new Vector2(f.x, 0.5f)));
        res.Add(Line(c, f));
        res.Add(Line(c, new Vector2(0.5f, f.y)));
        res.Add(Line(c, new Vector2(c.x, f.y)));
        return res;
    }

    void InitLineList()
    {
        // The corners are taken bottom-left, bottom-right, top-right, then top-left, since y grows
        // upward here.
        listline0 = CornerLines(new Vector2(0, 0));
        listline1 = CornerLines(new Vector2(1, 0));
        listline2 = CornerLines(new Vector2(1, 1));
        listline3 = CornerLines(new Vector2(0, 1));

        Vector2 center = AnchorPoint(4);
        listline4 = new List<Segment>();
        listline5 = new List<Segment>();
        for (int i = 0; i < 8; i++)
        {
            listline4.Add(Line(center, AnchorPoint(clockwise[i])));
            if (i < 4)
            {
                // Only the first four steps are used, because i and i+4 are opposite cells (0 and
                // 8, 1 and 7, 2 and 6, 5 and 3), so going on would add each line twice.
                listline5.Add(Line(AnchorPoint(clockwise[i]), AnchorPoint(clockwise[i + 4])));
            }
        }

        listline6 = new List<Segment>();
        for (int row = 0; row < 3; row++)
        {
            for (int col = 0; col < 2; col++)
            {
                listline6.Add(Line(AnchorPoint(row * 3 + col), AnchorPoint(row * 3 + col + 1)));
            }
        }
        for (int row = 0; row < 2; row++)
        {
            for (int col = 0; col < 3; col++)
            {
                listline6.Add(Line(AnchorPoint(row * 3 + col), AnchorPoint(row * 3 + col + 3)));
            }
        }
        for (int row = 0; row < 2; row++)
        {
            for (int col = 0; col < 2; col++)
            {
                // Each of the four small squares adds its top-left to bottom-right diagonal first,
                // then its other diagonal, after the 12 straight lines.
                listline6.Add(Line(AnchorPoint(row * 3 + col), AnchorPoint(row * 3 + col + 4)));
                listline6.Add(Line(AnchorPoint(row * 3 + col + 1), AnchorPoint(row * 3 + col + 3)));
            }
        }
    }

    void ChangeRule()
    {
        // Entry j is the place piece j moves to. So the first rule sends top-left to top-right,
        // top-right to bottom-right, bottom-left to top-left and bottom-right to bottom-left.
        changerule = new List<List<int>>();
        changerule.Add(new List<int>() { 1, 3, 0, 2 });//顺时针转
        changerule.Add(new List<int>() { 2, 0, 3, 1 });//逆时针转
        changerule.Add(new List<int>() { 1, 0, 3, 2 });//左右互换
        changerule.Add(new List<int>() { 2, 3, 0, 1 });//上下互换
    }
}
