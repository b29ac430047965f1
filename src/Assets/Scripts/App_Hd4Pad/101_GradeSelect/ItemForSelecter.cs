/*
 * Places one item of a Selecter along a horizontal or vertical axis and lays out its icon, frame
 * and label in dp relative to its own size. SetPos also scales the item from Value and, when the
 * item sits in the middle third, reports its ListIndex to the group. SetText loads the item's
 * thumbnail and name.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemForSelecter : MonoBehaviour {

    public RectTransform tran;

    private bool horizontal = false;
    public bool Horizontal
    {
        get { return horizontal; }
        set { horizontal = value; }
    }

    private float myvalue = 0;
    public float Value
    {
        get { return myvalue; }
        set { myvalue = value; }
    }
    private int textindex;
    public int ListIndex
    {
        get { return textindex; }
        set { textindex = value; }
    }

    public Selecter group;
    public Selecter Group
    {
        set { group = value; }
    }
    public Image myimage;
    public Image myframe;
    public Text mytext;
    // Use this for initialization
    void Start()
    {
        tran = (RectTransform)transform;
    }

    /// <summary>
    /// 设置物体相对于Selecter的位置
    /// </summary>
    /// <param name="rate">偏移比率（0~1区间）</param>
    public void SetPos(float rate, float length, float otherlength, bool isshadow)
    {
        // Rate 0 maps to -length/2 and rate 1 to +length/2; rate 0.25 with length 400 gives -100.
        float distance = (rate - 0.5f) * length;
        if (horizontal)
            tran.anchoredPosition = new Vector2(distance, 0);
        else
            tran.anchoredPosition = new Vector2(0, distance);

        // Anchors are fractions of the item's rect, so a dp offset divided by the rect size gives
        // a box 60 dp wide (64 dp for the frame) centred at 50% across and 60% up.
        myimage.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f + Global.dp2px(30) / tran.rect.width, 0.6f + Global.dp2px(30) / tran.rect.height);
        myimage.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f - Global.dp2px(30) / tran.rect.width, 0.6f - Global.dp2px(30) / tran.rect.height);
        myframe.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f + Global.dp2px(32) / tran.rect.width, 0.6f + Global.dp2px(32) / tran.rect.height);
        myframe.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f - Global.dp2px(32) / tran.rect.width, 0.6f - Global.dp2px(32) / tran.rect.height);
        myframe.sprite = Global.LoadSprite("Textures/bgcircleframe");

        mytext.GetComponent<RectTransform>().anchorMax = new Vector2(1, 0.6f - Global.dp2px(35) / tran.rect.height);
        mytext.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0.6f - Global.dp2px(59) / tran.rect.height);
        mytext.fontSize = (int)Global.dp2px(16);
        SetSize(myvalue);

        // Only an item in the middle third of the range reports its index as the group's
        // selection.
        if (rate > 0.33333333f && rate < 0.66666667f)
        {
            group.SetIndex(textindex);
        }
    }

    /// <summary>
    /// Scale is 0.75 outside (1/6, 5/6) and rises linearly to 1.0 at 0.5; value 0.3 gives 0.5 - 0.2
    /// * 0.375 = 0.425, doubled to 0.85.
    /// </summary>
    void SetSize(float value)
    {
        float minscale = 0.375f;
        if (value > 0.16666667f && value < 0.83333333f)
        {
            minscale = 0.5f - Mathf.Abs(value - 0.5f) * 0.75f / 2;

        }
        float finalscale = minscale * 2;
        tran.localScale = new Vector3(finalscale, finalscale, 1);
    }

    public void SetText(string value, int index)
    {
        Sprite sp = null;
        sp = Global.LoadSprite("Gamethunmbnials/slt" + value);
        // When no sprite loads, the image and label stay as they were, but the list index is still
        // updated.
        if (sp != null)
        {
            myimage.sprite = sp;
            mytext.text = Global.getGameName(value);
        }
        textindex = index;
    }
}
