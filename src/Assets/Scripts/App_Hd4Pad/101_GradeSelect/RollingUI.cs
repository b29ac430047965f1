/*
 * Places one text label on a virtual wheel by its angle, where 0° faces the viewer. SetAngle adds
 * a change in degrees and wraps the result into 0–360. A label that enters the back half is turned
 * 180° to the opposite edge, and the group is asked to give it a new text. The label is then
 * projected onto the parent's axis by the sine of its angle and tilted to match. Its step from the
 * front is stored as Index, where 4 is the front; this Index drives both the label's fade and its
 * report of the selection to the group.
 */
using UnityEngine;
using UnityEngine.UI;
public class RollingUI : MonoBehaviour
{
    private float myangle;
    /// <summary>
    /// 所属转轮组的中心为中心，±1,±2，±3,±4（四增肌标远中）
    /// </summary>
    private int myindex;
    /// <summary>
    /// 是该UI对象在字符串列表中的索引
    /// </summary>
    private int textindex;

    public float Angle
    {
        get { return myangle; }
        set { myangle = value; }
    }
    public int Index
    {
        get { return myindex; }
        set { myindex = value; }
    }
    public int ListIndex
    {
        get { return textindex; }
        set { textindex = value; }
    }
    private RollingUIGroup group;
    public RollingUIGroup Group
    {
        set { group = value; }
    }
    private Text mytext;
    void Awake()
    {
        tran = (RectTransform)transform;
        parenttran = (RectTransform)transform.parent;
        mytext = GetComponent<Text>();
    }
    private bool bHorizontalOperation = false;
    public bool Operation { set { bHorizontalOperation = value; } }
    private bool bHorizontalLayout = false;
    public bool Layout { set { bHorizontalLayout = value; } }

    /// <summary>
    /// Projection radius as a fraction of the parent's size, so labels span at most ±45% of it.
    /// </summary>
    private float filledrate = 0.45f;
    RectTransform tran;
    RectTransform parenttran;
    /// <summary>
    /// 设置尺寸
    /// </summary>
    public void SetSize()
    {
        // Layout is rebuilt from the parent's current rect, and the position is reset so that
        // SetAngle can place the label afterwards.
        tran = tran == null ? (RectTransform)transform : tran;
        parenttran = parenttran == null ? (RectTransform)transform.parent : parenttran;
        if (bHorizontalOperation)
        {
            tran.offsetMax = new Vector2(parenttran.rect.width * 0.08f, parenttran.rect.height * 0.5f);
            tran.offsetMin = new Vector2(parenttran.rect.width * 0.08f, -parenttran.rect.height * 0.5f);
        }
        else
        {
            tran.offsetMax = new Vector2(parenttran.rect.width * 0.5f, parenttran.rect.height * 0.08f);
            tran.offsetMin = new Vector2(parenttran.rect.width * 0.5f, -parenttran.rect.height * 0.08f);
        }
        tran.anchoredPosition = Vector2.zero;
    }

    public void SetText(string value, int index)
    {
        mytext = mytext == null ? GetComponent<Text>() : mytext;
        mytext.text = value;
        textindex = index;
    }

    /// <summary>
    /// 设置该UI对象的角度值
    /// </summary>
    /// <param name="value">增加的角度值</param>
    public void SetAngle(float value)
    {
        // Limits one change to ±180° so that a single call cannot wrap the label more than half a
        // turn.
        value = Mathf.Sign(value) * Mathf.Min(180, Mathf.Abs(value));
        myangle = (myangle + value + 360) % 360;
        // Adding 900 is a 180° turn: a label moving forward from 85° to 95° becomes 275°, the far
        // edge on the other side, and takes the text one wheel further on.
        if (myangle > 90 && myangle < 270)
        {
            if (value > 0)
            {
                myangle = (myangle + 900) % 360;
                if (group != null)
                {
                    group.ChangeText(this, 1);
                }
            }
            else
            {
                myangle = (myangle + 900) % 360;
                if (group != null)
                {
                    group.ChangeText(this, -1);
                }
            }
        }
        int side;
        float offangle;
        // Angles in (0, 90) lie on the positive side; everything else is measured back from 360 on
        // the negative side. At exactly 0 this gives sin(360°) = 0, still the centre.
        if (myangle > 0 && myangle < 90)
        {
            side = 1;
            offangle = myangle;
        }
        else
        {
            side = -1;
            offangle = 360 - myangle;
        }
        offangle = offangle * Mathf.PI / 180;
        tran = tran == null ? (RectTransform)transform : tran;
        parenttran = parenttran == null ? (RectTransform)transform.parent : parenttran;

        if (bHorizontalLayout)
        {
            tran.anchoredPosition = new Vector2(parenttran.rect.width * (side * Mathf.Sin(offangle)) * filledrate, 0);
            tran.eulerAngles = new Vector3(0, myangle, 0);
        }
        else
        {
            tran.anchoredPosition = new Vector2(0, parenttran.rect.height * (side * Mathf.Sin(offangle)) * filledrate);
            tran.eulerAngles = new Vector3(myangle, 0, 0);
        }
        if (myangle <= 90 && myangle >= 0)
        {
            // Each 20° band is one step from the front, rounded to the nearest: 0° gives 4, 30°
            // gives 4 - 2 = 2, and 350° gives 4 - (-1) = 5.
            myindex = 4 - (int)((myangle + 10) / 20);
        }
        else if (myangle <= 360 && myangle >= 270)
        {
            myindex = 4 - (int)((myangle - 370) / 20);
        }

        // The front label reports its list index, so the group's selection follows whatever stops
        // at the front.
        if (myindex == 4 && group != null)
        {
            group.SetIndex(textindex);
        }
        // Alpha drops by 50/255 per step from the front, from full at index 4 to 55/255 at indices
        // 0 and 8.
        mytext.color = new Color(mytext.color.r, mytext.color.g, mytext.color.b, (255f - Mathf.Abs(4 - myindex) * 50) / 255);
    }
}
