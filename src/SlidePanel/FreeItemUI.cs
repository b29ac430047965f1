/*
 * Represents one recycled row of a scrolling list owned by a SlidePanelForFreeList group. The row
 * has a data panel shown only when it holds data and a slide panel that can be dragged across the
 * list axis. SetOffset moves the row along the list and wraps it to the other end, asking the
 * group to change its text when it does. Drags go through OperateUI and ClampPos; on release
 * RecoverPos picks an open or closed target that RecoverAnimation eases to. While dealing is set
 * the row ignores list scrolling.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class FreeItemUI : MonoBehaviour
{
    public int textindex;
    protected bool ishorizontal;


    public GameObject slidepanel;
    public GameObject datapanel;


    private RectTransform tran;
    private RectTransform slidetran;
    public SlidePanelForFreeList group;

    public int ListIndex
    {
        get
        {
            return textindex;
        }

        set
        {
            textindex = value;
        }
    }

    public bool Horizontal
    {
        get
        {
            return ishorizontal;
        }

        set
        {
            ishorizontal = value;
        }
    }

    public SlidePanelForFreeList Group
    {
        set
        {
            group = value;
        }
    }

    /// <summary>
    /// OperateUI and RecoverPos set this, and RecoverAnimation clears it only when the slide panel
    /// ends at 0.
    /// </summary>
    protected bool dealing = false;

    public bool Dealing
    {
        get
        {
            return dealing;
        }

        set
        {
            dealing = value;
        }
    }

    private bool recovering;

    // 记录偏移量
    public float slidespeed;


#region private function | 内部方法

    private void Awake()
    {
        tran = GetComponent<RectTransform>();
        slidetran = slidepanel.GetComponent<RectTransform>();
    }

#endregion


#region public function | 公共方法
    /// <summary>
    /// 设置数据
    /// </summary>
    /// <param name="value">数据值</param>
    /// <param name="index">索引位置</param>
    public virtual void SetData(JsonData value, int index)
    {
        // Shows the data panel for non-null data and hides it for null; OperateUI later refuses to
        // slide rows whose data panel is hidden.
        if (value == null)
        {
            if (datapanel.activeSelf)
                datapanel.SetActive(false);
        }
        else
        {
            if (!datapanel.activeSelf)
                datapanel.SetActive(true);
        }

    }

    /// <summary>
    /// 设置滚动栏的偏移量
    /// </summary>
    /// <param name="value">偏移量值</param>
    public void SetOffset(float value)
    {
        // Rows whose slide panel is being dragged or held open don't follow list scrolling.
        if (dealing)
            return;
        slidespeed = value;
        if (tran==null)
            tran = GetComponent<RectTransform>();
        if(ishorizontal)
        {
            tran.anchoredPosition += new Vector2(value, 0);
            // Horizontal rows wrap between TopPos.x and BottomPos.x - width. Passing the right
            // bound shifts the row left by the span (BottomPos.x - TopPos.x - width) and calls
            // ChangeText with -1; passing the left bound shifts it right by the same amount with
            // +1.
            if (tran.anchoredPosition.x > group.BottomPos.x - tran.rect.width)
            {
                tran.anchoredPosition += new Vector2(group.TopPos.x - group.BottomPos.x + tran.rect.width, 0);
                if (group != null)
                    group.ChangeText(this,-1);
                
            }
            else if (tran.anchoredPosition.x < group.TopPos.x)
            {
                tran.anchoredPosition += new Vector2(group.BottomPos.x - group.TopPos.x - tran.rect.width, 0);
                if (group != null)
                    group.ChangeText(this, 1);
            }
        }
        else
        {
            tran.anchoredPosition += new Vector2(0, value);
            // Vertical rows wrap between BottomPos.y + height and TopPos.y. With TopPos.y 0,
            // BottomPos.y -500 and height 100 the span is 400, so a row pushed to y 10 moves to
            // -390 with ChangeText +1, and one at -410 moves to -10 with -1.
            if (tran.anchoredPosition.y > group.TopPos.y)
            {
                tran.anchoredPosition += new Vector2(0, group.BottomPos.y - group.TopPos.y + tran.rect.height );
                if (group != null)
                    group.ChangeText(this, 1);
            }
            else if (tran.anchoredPosition.y < group.BottomPos.y + tran.rect.height)
            {
                tran.anchoredPosition += new Vector2(0, group.TopPos.y - group.BottomPos.y - tran.rect.height );
                if (group != null)
                    group.ChangeText(this, -1);
            }
        }
    }


    /// <summary>
    /// 触发OperateUI方法
    /// </summary>
    /// <param name="value">偏移量</param>
    public void OperateUI(float value)
    {
        if (!datapanel.activeSelf)
            return;
        // Dragging sets group.Catch and dealing, so this row stops following list scrolling until
        // it recovers.
        group.Catch = true;
        dealing = true;

        // The slide panel moves across the list axis, along y for a horizontal list and along x
        // for a vertical one, and ClampPos then bounds it.
        if (ishorizontal)
            slidetran.anchoredPosition += new Vector2(0, value);
        else
            slidetran.anchoredPosition += new Vector2(value, 0);

        ClampPos();
    }

    /// <summary>
    /// Picks where the slide panel settles and blocks group.CanOperate until RecoverAnimation ends
    /// at 0. A vertical list opens to -height only for a non-positive speed with the panel past
    /// -height/2; height 120 at x -70 with speed -5 opens to -120. A horizontal list opens to its
    /// width only for a positive speed past half the width.
    /// </summary>
    public void RecoverPos(float speed)
    {
        group.CanOperate = false;
        dealing = true;
        float target = 0f;
        if (ishorizontal)
        {
            if (speed > 0)
            {
                if (slidetran.anchoredPosition.y > tran.rect.width / 2)
                {
                    target = tran.rect.width * 1;
                }
                else
                {
                    target = 0;
                }
            }
            else
            {
                target = 0;
            }
        }
        else
        {
            if (speed > 0 || slidetran.anchoredPosition.x > -tran.rect.height/2)
            {
                target = 0;
            }
            else
            {
                target = - tran.rect.height * 1;
            }
        }
        StartCoroutine(RecoverAnimation(target));
    }

    public IEnumerator RecoverAnimation(float target)
    {
        // A recovery already running keeps its own target, and this call's target is dropped.
        if (recovering)
            yield break;

        float startpos = 0f;
        if (ishorizontal)
        {
            startpos = slidetran.anchoredPosition.y;
        }
        else
        {
            startpos = slidetran.anchoredPosition.x;
               
        }
        float curpos = startpos;

        float offset = target - startpos;

        // Each frame moves 40% of the remaining distance; the loop ends after a step of 10 px or
        // less, and the rest is applied in one jump. From 0 to -120 the steps are -48, -28.8,
        // -17.28, -10.37, -6.22, then a final -9.33.
        while(Mathf.Abs(offset) > 10)
        {
            recovering = true;
            yield return null;
            curpos = Mathf.Lerp(startpos, target, 0.4f);
            offset = curpos - startpos;
            if (ishorizontal)
            {
                slidetran.anchoredPosition += new Vector2(0, offset);
                startpos = slidetran.anchoredPosition.y;
            }
            else
            {
                slidetran.anchoredPosition += new Vector2(offset, 0);
                startpos = slidetran.anchoredPosition.x;
            }
        }

        offset = target - startpos;
        if (ishorizontal)
            slidetran.anchoredPosition += new Vector2(0, offset);
        else
            slidetran.anchoredPosition += new Vector2(offset, 0);

        // Only a panel ending exactly at 0 releases the row, clearing dealing and restoring
        // group.CanOperate; an opened panel keeps dealing set and the group blocked.
        if((ishorizontal && slidetran.anchoredPosition.y.Equals(0)) || (!ishorizontal && slidetran.anchoredPosition.x.Equals(0)))
        {
            dealing = false;
            group.CanOperate = true;
        }
        else
            dealing = true;
        recovering = false;
    }

    public void ClampPos()
    {
        // Allows a 20 dp overshoot past the closed position; the open side is limited to the slide
        // panel's width for a horizontal list and to the row's height plus 20 dp for a vertical
        // one.
        float offset = Global.dp2px(20);
        if(ishorizontal)
            slidetran.anchoredPosition = new Vector2(slidetran.anchoredPosition.x, Mathf.Clamp(slidetran.anchoredPosition.y, -offset, slidetran.rect.width * 1));
        else
            slidetran.anchoredPosition = new Vector2(Mathf.Clamp(slidetran.anchoredPosition.x, -tran.rect.height * 1 - offset, offset), slidetran.anchoredPosition.y);
    }

    public void BackToOriginalPos()
    {
        StartCoroutine(RecoverAnimation(0));
    }

    /// <summary>
    /// Unlike BackToOriginalPos, this puts the slide panel at 0 and clears dealing at once;
    /// group.CanOperate returns only when the coroutine started first finishes, and not through
    /// this call if a recovery was already running.
    /// </summary>
    public void BackToOriginalPosImmediately()
    {
        StartCoroutine(RecoverAnimation(0));
        if (ishorizontal)
            slidetran.anchoredPosition = new Vector2(slidetran.anchoredPosition.x, 0);
        else
            slidetran.anchoredPosition = new Vector2(0,slidetran.anchoredPosition.y);
        dealing = false;
    }
#endregion
}
