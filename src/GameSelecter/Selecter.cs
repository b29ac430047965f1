/*
 * Drives a looping carousel that picks one entry from the keys of Global.GameList. A row or column
 * of item views is placed by a normalized Value, where 1/2 is the centre slot and slots are 1/3
 * apart. Init lays out the items and can animate to a starting index. Drag events feed
 * Sliding(BaseEventData); release feeds EndSlide, which flings and then snaps to a slot; clicks in
 * the outer quarters step one slot. All motion ends in Sliding(float), which shifts every item,
 * wraps items leaving the visible range to the other end with a new list entry, and places them
 * through ApplyOffset. Stop is true when none of the three motion flags is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Selecter : MonoBehaviour
{

    /// <summary>
    /// Item views in slot order; Init gives item i the starting Value 1/6 + i/3, so the second item
    /// sits at 1/2, the centre. The wrap in Sliding moves an item by 4/3 and four list entries,
    /// which matches four items spaced 1/3 apart.
    /// </summary>
    public ItemForSelecter[] itemuis;

    private string selectedstr;
    private int selectedindex;

    /// <summary>
    /// Entry names filled by InitList; Init, SelectPortrait and Sliding call InitList first when it
    /// is empty, and the modulo and index arithmetic below need at least one entry.
    /// </summary>
    public List<string> UIList = new List<string>();
    private RectTransform trans;
    /// <summary>
    /// Scroll-axis length in pixels (width when horizontal, height otherwise); Sliding divides
    /// pixel moves by it to get Value units, so one slot of 1/3 equals fulllength/3 pixels.
    /// </summary>
    private float fulllength;
    private float otherlength;
    /// <summary>
    /// issliding is set by a drag and cleared on release, isbacking marks an ExecuteOffset started
    /// by Init or ClickSelect, and isflying is set while either coroutine moves the items.
    /// </summary>
    private bool issliding = false;
    private bool isbacking = false;
    private bool isflying = false;
    private bool hasinited = false;

    /// <summary>
    /// Read by InitList and Init, so set Horizontal before the first Init.
    /// </summary>
    private bool horizontal = true;


    public bool Horizontal
    {
        get
        {
            return horizontal;
        }

        set
        {
            horizontal = value;
        }
    }

    public string Text
    {
        get
        {
            return selectedstr;
        }

        // The setter changes only the string and leaves Index as it was; SetIndex updates both
        // together.
        set
        {
            selectedstr = value;
        }
    }

    public int Index
    {
        get
        {
            return selectedindex;
        }
    }

    public bool Stop
    {
        get
        {
            if(!issliding && !isbacking && !isflying)
                return true;
            else
                return false;
        }
    }

    /// <summary>
    /// Speed floor in pixels per second: ApplySpeed raises slower releases to it, and ExecuteSpeed
    /// stops decaying at it and snaps to a slot.
    /// </summary>
    private float minspeed = 500;

    private void Awake()
    {
        trans = GetComponent<RectTransform>();
    }

    private void Start()
    {
    }

    private void InitList()
    {
        if (horizontal)
        {
            fulllength = trans.rect.width;
            otherlength = trans.rect.height;
        }

        else
        {
            otherlength = trans.rect.width;
            fulllength = trans.rect.height;
        }
        UIList = new List<string>();
        // Keys are copied in the enumeration order of Global.GameList, and that order defines
        // every list index used here.
        UIList.AddRange(Global.GameList.Keys);
        hasinited = true;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="index"></param>
    public void Init(int index)
    {
        // Returns early on an inactive object, where the StartCoroutine call below could not run.
        if (!isActiveAndEnabled)
            return;

        if (UIList.Count<1)
        {
            InitList();
        }

        for (int i = 0; i < itemuis.Length; i++)
        {
            // Item i shows entry (i - 1) wrapped into range, so item 0 gets the last entry and
            // item 1, centred at Value 1/2, gets entry 0; with 5 entries, items 0 to 3 show 4, 0,
            // 1, 2.
            itemuis[i].SetText(UIList[(i - 1 + UIList.Count) % UIList.Count],(i - 1 + UIList.Count) % UIList.Count);
            itemuis[i].Group = this;
            itemuis[i].Horizontal = horizontal;
            // Items fill the middle half across the scroll axis before SetPos places them along
            // it.
            if(horizontal)
            {
                itemuis[i].GetComponent<RectTransform>().anchorMax = new Vector2(0.75f, 1);
                itemuis[i].GetComponent<RectTransform>().anchorMin = new Vector2(0.25f, 0);
            }
            else
            {
                itemuis[i].GetComponent<RectTransform>().anchorMax = new Vector2(1,0.75f);
                itemuis[i].GetComponent<RectTransform>().anchorMin = new Vector2(0,0.25f);
            }
            itemuis[i].Value = 1f / 6 + i * 1f / 3;
            itemuis[i].SetPos(ApplyOffset(itemuis[i].Value), fulllength, otherlength,false);
        }

        if(index!=0)
        {
            // Takes the shorter way round the loop: with 10 entries, index 8 is past 10/2, so
            // realNum is -2 and the items scroll by +2/3 of fulllength instead of eight slots the
            // other way. This branch leaves selectedindex and selectedstr unchanged.
            index = Mathf.Clamp(index, 0, UIList.Count - 1);
            int realNum = 0;
            if(index>UIList.Count/2)
            {
                realNum = index - UIList.Count;
            }
            else
            {
                realNum = index;
            }
            StartCoroutine(ExecuteOffset(-realNum * 1f / 3 * fulllength));
            isbacking = true;
        }

        else
        {
            selectedstr = UIList[0];
            selectedindex = 0;

        }

    }

    /// <summary>
    /// Finds the first position of val in UIList and goes there through Init; an unknown val falls
    /// back to index 0, which resets the items without animation.
    /// </summary>
    public void SelectPortrait(string val)
    {
        int index = 0;
        if (UIList.Count < 1)
        {
            InitList();
        }
        if (UIList.Contains(val))
        {
            for (int i = 0; i < UIList.Count; i++)
            {
                if (UIList[i] == val)
                {
                    index = i;
                    break;
                }
            }
        }
        Init(index);
    }

    public void Sliding(BaseEventData data)
    {
        // A drag frame cancels any fling or snap coroutine and clears isbacking, so the pointer
        // takes over immediately.
        issliding = true;
        isbacking = false;
        StopAllCoroutines();
        float value = 0;
        if (horizontal)
            value = ((PointerEventData)data).delta.x;
        else
            value = ((PointerEventData)data).delta.y;
        Sliding(value);
    }

    /// <summary>
    /// Core move shared by drags and both coroutines: value arrives in pixels along the scroll axis
    /// and is converted to Value units before every item shifts.
    /// </summary>
    public void Sliding(float value)
    {
        if (UIList.Count<1)
        {
            InitList();
        }
        value /= fulllength;
        for (int i = 0; i < itemuis.Length; i++)
        {
            itemuis[i].Value += value;

            // An item pushed below -1/6 jumps forward 4/3 and shows the entry four further on;
            // e.g. Value -0.2 becomes about 1.133 and entry 2 becomes entry 6, wrapped by
            // UIList.Count. The branch below mirrors this for items passing 7/6, going four
            // entries back.
            if (itemuis[i].Value < -1/6f)
            {
                itemuis[i].Value += 4f / 3;
                int index = itemuis[i].ListIndex;
                index = (index + 4 + UIList.Count) % UIList.Count;
                itemuis[i].SetText(UIList[index], index);
            }

            else if (itemuis[i].Value > 7/6f)
            {
                int index = itemuis[i].ListIndex;
                index = (index - 4 + UIList.Count) % UIList.Count;
                itemuis[i].SetText(UIList[index], index);
                itemuis[i].Value -= 4f / 3;
            }

            itemuis[i].SetPos(ApplyOffset(itemuis[i].Value), fulllength, otherlength,false);

        }
    }

    /// <summary>
    /// Piecewise-linear remap of Value to display position. 0..1/6 maps to 0..0.125 and 5/6..1 maps
    /// to 0.875..1, both with slope 3/4. 1/6..5/6 stretches to 0.125..0.875 with slope 9/8, giving
    /// the centre more room. The pieces meet, and 1/2 maps to (1/3)*9/8 + 0.125 = 0.5; values
    /// outside 0..1 continue with slope 3/4.
    /// </summary>
    private float ApplyOffset(float value)
    {
        float offsetvalue = 0f;
        offsetvalue = value;
        if (offsetvalue <= 1/6f)
        { 
            offsetvalue = offsetvalue * 6f / 8f;
        }
        else if(offsetvalue <= 5/6f)
        {
            offsetvalue = (offsetvalue - 1 / 6f) * 9 / 8f + 0.125f;
        }
        else
        {
            offsetvalue = (offsetvalue - 5 / 6f) * 6 / 8f + 0.875f;
        }
        return offsetvalue;
    }

    /// <summary>
    /// Eases the items by value pixels: each frame moves 20% of what remains, capped at 180 px, and
    /// once a step would be under 1 px it takes the whole remainder, ending the loop. For value 300
    /// the steps start 60, 48, 38.4; a value of 0 skips the loop and broadcasts at once.
    /// </summary>
    private IEnumerator ExecuteOffset(float value)
    {
        isflying = true;
        float myoffset = 0;
        float offset = 0;
        while (Mathf.Abs(myoffset) < Mathf.Abs(value))
        {
            yield return null;
            float curvalue = Mathf.Lerp(myoffset, value, 0.2f);
            offset = curvalue - myoffset;
            if (Mathf.Abs(offset) > 180f)
            {
                offset = Mathf.Sign(offset) * 180f;
            }
            else if(Mathf.Abs(offset) < 1f)
            {
                offset = value - myoffset;
            }
            myoffset += offset;
            Sliding(offset);
        }
        isflying = false;
        isbacking = false;
        // Listeners of "GameSelecter" hear here, and at the end of ExecuteSpeed, that the motion
        // has settled.
        BroadcastManager.GetInstance().BroadCast("GameSelecter");
    }

    public void EndSlide(BaseEventData data)
    {
        issliding = false;
        isbacking = false;
        float value = 0;
        if (horizontal)
            value = ((PointerEventData)data).delta.x;
        else
            value = ((PointerEventData)data).delta.y;
        // The last drag frame's delta divided by Time.deltaTime gives the release speed in pixels
        // per second.
        ApplySpeed(value / Time.deltaTime);
    }

    public void ApplySpeed(float value)
    {
        // Releases at or under minspeed become exactly ±minspeed; Mathf.Sign returns 1 for 0, so a
        // release with no movement goes forward at 500.
        if (Mathf.Abs(value) <= minspeed)
        {
            value = Mathf.Sign(value) * minspeed;
        }
        StartCoroutine(ExecuteSpeed(value));
    }

    /// <summary>
    /// First a fling moves speed*deltaTime each frame while speed decays 15% per frame down to
    /// minspeed; 1000 px/s moves at 1000, 850, 722.5, 614.1 and 522, then drops to 443.7. Then it
    /// finds the first item with Value between 0 and 1 and moves at constant minspeed until that
    /// item reaches the centre of its third.
    /// </summary>
    private IEnumerator ExecuteSpeed(float speed)
    {
        isflying = true;
        bool largespeed = false;
        if(Mathf.Abs(speed) > minspeed)
        {
            largespeed = true;
        }
        float sign = Mathf.Sign(speed);
        while (Mathf.Abs(speed) > minspeed)
        {
            yield return null;
            float offset = speed * Time.deltaTime;
            Sliding(offset);
            speed = Mathf.Lerp(speed, 0f, 0.15f);
        }
        speed = sign * minspeed;

        float targetoffset = 0f;
        for (int i = 0; i < itemuis.Length; i++)
        {
            if(itemuis[i].Value > 0 && itemuis[i].Value < 1)
            {
                float startvalue = itemuis[i].Value;
                // (int)(startvalue * 3) is the third the item is in; e.g. 0.45 lies in third 1, so
                // the end is 1/3 + 1/6 = 0.5 and the target is 0.05*fulllength pixels.
                float endvalue = (int)(startvalue * 3) * 1f / 3f + 1f / 6f;
                targetoffset = endvalue - startvalue;
                targetoffset *= fulllength;
                break;
            }
        }
        if (!targetoffset.Equals(0))
        {
            // When the snap points against the fling, a fast fling carries on to the next slot
            // instead: with fulllength 900 and a target of -30 px under a positive fling, the
            // target becomes 300 - 30 = 270. A slow release reverses speed and returns to the
            // nearer slot.
            if (!Mathf.Sign(targetoffset).Equals(sign))
            {
                if (largespeed)
                {
                    targetoffset = (1 / 3f * fulllength - Mathf.Abs(targetoffset)) * sign;
                }
                else
                {
                    speed = -1 * sign * minspeed;
                }
            }
        }

        float currentoffset = 0;
        while (Mathf.Abs(currentoffset) < Mathf.Abs(targetoffset))
        {
            yield return null;
            float offset = speed * Time.deltaTime ;
            // The last step is trimmed so the total lands exactly on targetoffset.
            if(Mathf.Abs(offset + currentoffset)> Mathf.Abs(targetoffset))
            {
                offset = targetoffset - currentoffset;
            }
            currentoffset += offset;
            Sliding(offset);
        }

        isflying = false;
        BroadcastManager.GetInstance().BroadCast("GameSelecter");
    }

    public void ClickSelect(BaseEventData data)
    {
        // Clicks are ignored during a drag or fling; a running ExecuteOffset from Init or an
        // earlier click is stopped and replaced.
        if (issliding || isflying)
            return;
        isbacking = false;
        StopAllCoroutines();
        float value = 0;
        Vector2 mpos = ((PointerEventData)data).position;
        Vector2 localpos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(trans, mpos, ((PointerEventData)data).pressEventCamera, out localpos);
        // value is the click's fraction along the scroll axis, measured from the rect's minimum
        // edge (rect.x or rect.y).
        if (horizontal)
            value = (localpos.x - trans.rect.x) / trans.rect.width;
        else
            value = (localpos.y - trans.rect.y) / trans.rect.height;
        int offset = 0;
        // Clicks in the outer quarters bring the neighbour on that side to the centre: a click at
        // 0.9 starts ExecuteOffset(-fulllength/3), and one at 0.1 starts the opposite move; the
        // middle half does nothing.
        if (value > 3f / 4)
        {
            offset = -1;
        }
        else if (value < 1f / 4)
        {
            offset = 1;
        }
        else
            offset = 0;
        if (offset!=0)
        {
            StartCoroutine(ExecuteOffset(1 / 3f * offset * fulllength));
            isbacking = true;
        }
    }

    public void SetIndex(int value)
    {
        // Clamps into the list range and sets both index and text; the items themselves don't
        // move.
        value = Mathf.Clamp(value, 0, UIList.Count - 1);
        selectedindex = value;
        selectedstr = UIList[selectedindex];
    }
}
