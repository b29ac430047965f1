/*
 * Implements a recycling scroll list for JSON records: a pool of item views, one more than fits
 * across the panel, is moved together by drags, and each view's ListIndex selects which entry of a
 * private copy of the data it shows. Pointer events drive Press, Sliding, EndSlide and
 * ReleasePress; flings run ExecuteSpeed, and CheckListIndex measures overscroll that ExecuteOffset
 * eases back, firing the top or bottom event once the pull passes an indicator's height. Side
 * swipes act on single items, and a press on an open item can delete its record through
 * DealWithCatch and DeleteUI. Init registers the pointer callbacks and builds the pool;
 * RefreshInfo and OriginalUIs call it on first use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LitJson;

public class SlidePanelForFreeList : MonoBehaviour
{
    /// <summary>
    /// Click and delete pass the item's data index (ListIndex); press and release pass the pool
    /// slot index found at press time.
    /// </summary>
    public delegate void PressEvent(int index);
    public event PressEvent OnPressed;
    public delegate void ReleaseEvent(int index);
    public event ReleaseEvent OnRelease;
    public delegate void ClickEvent(int index);
    public event ClickEvent OnClick;
    public delegate void DeleteEvent(int index);
    public event DeleteEvent OnDelete;

    /// <summary>
    /// Top fires on a positive snap-back of at least the refresh indicator's height, bottom on a
    /// negative one of at least the load indicator's height; both are raised from ExecuteOffset.
    /// </summary>
    public delegate void SlideToBottomEvent();
    public event SlideToBottomEvent OnSlideBottom;
    public delegate void SlideToTopEvent();
    public event SlideToTopEvent OnSlideTop;

    private RectTransform tran;
    private EventTrigger ev;
    /// <summary>
    /// Number of item lengths that cover the panel, plus one when the panel length is an exact
    /// multiple; Init overwrites this default, and the pool holds one item more than this.
    /// </summary>
    private int listNumber = 5;
    /// <summary>
    /// Private copy of the records; an item shows datalist[ListIndex], or null when that index
    /// falls outside the list.
    /// </summary>
    private List<JsonData> datalist = new List<JsonData>();

    public FreeItemUI[] slideuis;
    public FreeItemUI curprefab;
    public bool refreshable = true;
    public bool loadable = true;
    public bool isHorizontal;
    public GameObject refreshObj;
    public GameObject loadObj;
    /// <summary>
    /// When set, deletion waits for an OnDelete handler to set dodelete: 1 removes the record, any
    /// other nonzero value keeps it.
    /// </summary>
    public bool judgetodelete;
    public int dodelete = 0;
    public bool sideslide = true;

    /// <summary>
    /// Item length minus the remainder of the panel length, the offset of the top-slot item when a
    /// vertical list rests at its end; e.g. a 450 px panel with 100 px items gives 100 - 50 = 50.
    /// </summary>
    private float restsize = 0;
    private float uiwidth;
    private float uiheight;
    private Vector2 topposition;
    private Vector2 bottomposition;
    /// <summary>
    /// Drag distance, 3% of the panel's shorter side, that must be exceeded before a drag is
    /// classified as along or across the list.
    /// </summary>
    private float panlength;
    /// <summary>
    /// Drag movement summed before classification; EndSlide resets it.
    /// </summary>
    private Vector2 distance;

    /// <summary>
    /// judged: drag axis decided; doHorizontal: that axis; adjusting: fling coroutine running;
    /// backing: snap-back or delete animation running, which blocks press and drag; sliding: items
    /// moved since the last EndSlide.
    /// </summary>
    private bool judged;
    private bool doHorizontal;
    private bool adjusting;
    private bool backing;
    private bool sliding;
    /// <summary>
    /// Set when any item reports Dealing; a press then goes to DealWithCatch instead of scrolling.
    /// </summary>
    private bool oncatch;

    public float fontsize = 20;
    /// <summary>
    /// Item length in dp; Init converts it in place with Global.dp2px, so each Init call applies
    /// the conversion again.
    /// </summary>
    public float uisize = 72;

    /// <summary>
    /// Pool slot under the last press, from FindSelectUIIndex; clicks and side swipes act on this
    /// slot.
    /// </summary>
    private int selectedindex;
    private Vector2 pressedpos;

    /// <summary>
    /// Speed in pixels per second at which DeleteUI slides items into the gap.
    /// </summary>
    private float minspeed = 500f;
    /// <summary>
    /// firstinit: RefreshInfo has bound data once, so later calls keep each item's current
    /// ListIndex; hasinited: InitUIs has built the pool.
    /// </summary>
    private bool firstinit;
    private bool hasinited;
    private int pressedindex;

    /// <summary>
    /// Cleared while an open item is handled; ReleasePress restores it once no touches remain, so
    /// no drag or click is processed in between.
    /// </summary>
    private bool canoperate = true;

    public void DoSlideTop()
    {
        if (OnSlideTop != null)
        {
            OnSlideTop();
        }
    }

    public void DoSlideBottom()
    {
        if (OnSlideBottom != null)
        {
            OnSlideBottom();
        }
    }

    public void DoClick(int index)
    {
        if (OnClick != null)
        {
            OnClick(index);
        }
    }

    public void DoPressed(int index)
    {
        if (OnPressed != null)
        {
            OnPressed(index);
        }
    }

    public void DoRelease(int index)
    {
        if (OnRelease != null)
        {
            OnRelease(index);
        }
    }

    public void DoDelete(int index)
    {
        if (OnDelete != null)
        {
            OnDelete(index);
        }
    }

    public int Count
    {
        get { return datalist.Count; }
    }

    public Vector2 TopPos
    {
        get { return topposition; }
    }

    public Vector2 BottomPos
    {
        get { return bottomposition; }
    }

    public int Index
    {
        get { return selectedindex; }
    }

    /// <summary>
    /// True when no drag, fling or animated correction is in progress.
    /// </summary>
    public bool Stop
    {
        get { return !sliding && !adjusting && !backing; }
    }

    public bool Catch //this is a variable for no-swipe
    {
        get { return oncatch; }
        set { oncatch = value; }
    }

    public bool CanOperate
    {
        get { return canoperate; }
        set { canoperate = value; }
    }

    void Awake()
    {
        tran = this.transform as RectTransform;
        ev = this.GetComponent<EventTrigger>();
    }

    /// <summary>
    /// Hides both indicators and parks them one own height up (refresh) or down (load), the rest
    /// offsets that CheckListIndex and ExecuteOffset move them back to.
    /// </summary>
    void OnEnable()
    {
        if (refreshObj != null)
        {
            refreshObj.SetActive(false);
            refreshObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, refreshObj.GetComponent<RectTransform>().rect.height);
        }
        if (loadObj != null)
        {
            loadObj.SetActive(false);
            loadObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -loadObj.GetComponent<RectTransform>().rect.height);
        }
    }

    // Use this for initialization
    public void Init()
    {
        panlength = Mathf.Min(tran.rect.width, tran.rect.height) * 0.03f;
        uisize = Global.dp2px(uisize);
        int listNum = listNumber;
        float tranlength = 0;
        if (isHorizontal)
        {
            tranlength = tran.rect.width;
        }
        else
        {
            tranlength = tran.rect.height;
        }
        // Example: a 450 px panel with 100 px items gives ceil(4.5) = 5; a 400 px panel gives 4,
        // raised to 5 because the last item would end exactly at the edge.
        listNum = Mathf.CeilToInt(tranlength / uisize);
        if ((tranlength % uisize).Equals(0))
        {
            listNum++;
        }
        listNumber = listNum;
        // Entries are appended to the EventTrigger, so each Init call adds another set of
        // callbacks.
        InitTriggers();
        InitUIs();
    }

    /// <summary>
    /// Routes the EventTrigger's drag, end-drag, pointer-down and pointer-up events to this
    /// component's handlers.
    /// </summary>
    private void InitTriggers()
    {
        EventTrigger.Entry dragEvent = new EventTrigger.Entry();
        dragEvent.eventID = EventTriggerType.Drag;
        dragEvent.callback.AddListener(Sliding);
        ev.triggers.Add(dragEvent);

        EventTrigger.Entry endEvent = new EventTrigger.Entry();
        endEvent.eventID = EventTriggerType.EndDrag;
        endEvent.callback.AddListener(EndSlide);
        ev.triggers.Add(endEvent);

        EventTrigger.Entry pressEvent = new EventTrigger.Entry();
        pressEvent.eventID = EventTriggerType.PointerDown;
        pressEvent.callback.AddListener(Press);
        ev.triggers.Add(pressEvent);

        EventTrigger.Entry releaseEvent = new EventTrigger.Entry();
        releaseEvent.eventID = EventTriggerType.PointerUp;
        releaseEvent.callback.AddListener(ReleasePress);
        ev.triggers.Add(releaseEvent);
    }

    public void RefreshInfo(List<JsonData> mslist)
    {
        if (!hasinited)
        {
            Init();
        }
        datalist.Clear();
        // Copies the entries, so later changes to the caller's list reach this panel only through
        // another call.
        datalist.AddRange(mslist.ToArray());

        // The first call binds item i to record i; later calls keep each item's ListIndex, so the
        // scroll position survives a refresh, and items whose index is beyond the new count get
        // null data.
        for (int i = 0; i < slideuis.Length; i++)
        {
            if (firstinit)
            {
                int index = slideuis[i].ListIndex;
                if (index >= 0 && index < datalist.Count)
                {
                    slideuis[i].SetData(datalist[index], index);
                }
                else
                {
                    slideuis[i].SetData(null, index);
                }
            }
            else
            {
                if (i < datalist.Count)
                {
                    slideuis[i].SetData(datalist[i], i);
                }
                else
                {
                    slideuis[i].SetData(null, i);
                }
            }
        }
        firstinit = true;
    }

    public void InitUIs()
    {
        // Pool of listNumber + 1 items, e.g. 6 for a 450 px panel with 100 px items.
        slideuis = new FreeItemUI[listNumber + 1];
        uiwidth = uisize;
        uiheight = uisize;
        if (curprefab != null)
        {
            for (int i = 0; i < slideuis.Length; i++)
            {
                slideuis[i] = Instantiate(curprefab);
                slideuis[i].transform.SetParent(transform, false);
                slideuis[i].Horizontal = isHorizontal;
                slideuis[i].Group = this;
                RectTransform rec = slideuis[i].GetComponent<RectTransform>();
                // The anchors cover one item-sized strip at the start of the panel, and zero
                // sizeDelta makes the item exactly that strip; anchoredPosition then steps i item
                // lengths along the axis, so vertical slot i sits at -i * height.
                if (isHorizontal)
                {
                    rec.anchorMax = new Vector2(uiwidth / tran.rect.width, 1);
                    rec.anchorMin = new Vector2(0, 0);
                    rec.anchoredPosition = new Vector2(i * uiwidth, 0);
                }
                else
                {
                    rec.anchorMax = new Vector2(1, 1);
                    rec.anchorMin = new Vector2(0, 1 - uiheight / tran.rect.height);
                    rec.anchoredPosition = new Vector2(0, -i * uiheight);
                }
                rec.localScale = Vector3.one;
                rec.sizeDelta = Vector2.zero;
            }
        }
        // topposition is one slot before the first item and bottomposition one slot past the last,
        // e.g. +100 and -600 for six 100 px items in a vertical list.
        if (isHorizontal)
        {
            topposition = new Vector2(-uiwidth, 0);
            bottomposition = new Vector2(uiwidth * (listNumber + 1), 0);
            restsize = uiwidth - tran.rect.width % uiwidth;
        }
        else
        {
            topposition = new Vector2(0, uiheight);
            bottomposition = new Vector2(0, -uiheight * (listNumber + 1));
            restsize = uiheight - tran.rect.height % uiheight;
        }
        selectedindex = 0;
        hasinited = true;
    }

    public void OriginalUIs()
    {
        if (!hasinited)
        {
            Init();
        }
        // Puts every item back in its starting slot with ListIndex i and clears its data; the
        // records are kept, and the next RefreshInfo rebinds them by these indices.
        for (int i = 0; i < slideuis.Length; i++)
        {
            RectTransform rec = slideuis[i].GetComponent<RectTransform>();
            if (isHorizontal)
            {
                rec.anchorMax = new Vector2(uiwidth / tran.rect.width, 1);
                rec.anchorMin = new Vector2(0, 0);
                rec.anchoredPosition = new Vector2(i * uiwidth, 0);
            }
            else
            {
                rec.anchorMax = new Vector2(1, 1);
                rec.anchorMin = new Vector2(0, 1 - uiheight / tran.rect.height);
                rec.anchoredPosition = new Vector2(0, -i * uiheight);
            }
            slideuis[i].ListIndex = i;
            slideuis[i].SetData(null, i);
        }
    }

    public void Press(BaseEventData data)
    {
        // Presses are ignored while an animated correction or deletion runs.
        if (backing)
        {
            return;
        }
        judged = false;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(tran, (data as PointerEventData).position, (data as PointerEventData).pressEventCamera, out pressedpos);
        // Converts the local point to distance from the panel's left edge and from its top edge
        // minus half an item height, the form FindSelectUIIndex compares against.
        pressedpos = new Vector2(pressedpos.x - tran.rect.x, tran.rect.y + tran.rect.height - pressedpos.y - uiheight / 2);
        selectedindex = FindSelectUIIndex(pressedpos);
        pressedindex = selectedindex;
        // Any open item diverts this press to DealWithCatch and blocks scrolling until release.
        if (sideslide)
        {
            for (int i = 0; i < slideuis.Length; i++)
            {
                if (slideuis[i].Dealing)
                {
                    oncatch = true;
                    break;
                }
                else
                {
                    oncatch = false;
                }
            }
            if (oncatch)
            {
                StartCoroutine(DealWithCatch(pressedpos));
                canoperate = false;
                return;
            }
        }
        // A press during a fling stops it and treats the gesture as already judged along the list
        // axis, so the release produces no click.
        if (adjusting)
        {
            StopAllCoroutines();
            adjusting = false;
            judged = true;
            doHorizontal = isHorizontal;
        }
        DoPressed(pressedindex);
    }

    public void ReleasePress(BaseEventData data)
    {
        // Only an unjudged press, with operation allowed and no animation running, counts as a
        // click; it reports the data index of the pressed item.
        if (!judged && canoperate && !backing)
        {
            DoClick(slideuis[selectedindex].ListIndex);
        }
        // Operation is re-enabled only when no touches remain; with a mouse, Input.touchCount is
        // 0, so it returns on the first release.
        if (Input.touchCount < 1 && !canoperate)
        {
            canoperate = true;
        }
        DoRelease(pressedindex);
    }

    public void Sliding(BaseEventData data)
    {
        // Multi-touch drags are ignored.
        if (Input.touchCount > 1) return;
        if (!canoperate || backing) return;
        // Once classified, movement along the list axis scrolls all items, and movement across it
        // side-swipes the pressed item.
        if (judged)
        {
            float value = 0;
            if (doHorizontal)
            {
                value = (data as PointerEventData).delta.x;
            }
            else
            {
                value = (data as PointerEventData).delta.y;
            }
            if (doHorizontal == isHorizontal)
            {
                for (int i = 0; i < slideuis.Length; i++)
                {
                    if (slideuis[i].Dealing)
                    {
                        oncatch = true;
                        break;
                    }
                    else
                    {
                        oncatch = false;
                    }
                }
                // An item that becomes open mid-drag stops the scroll for the rest of the gesture.
                if (oncatch)
                {
                    canoperate = false;
                    return;
                }
                // While overscrolled, drag movement is halved, e.g. a 20 px drag moves the items
                // 10 px.
                float answer = CheckListIndex();
                if (!answer.Equals(0))
                {
                    value *= 0.5f;
                }
                Sliding(value);
            }
            else
            {
                if (sideslide)
                {
                    Operate(value, selectedindex);
                }
            }
            // Release is reported on every judged drag event, not only at pointer-up.
            DoRelease(pressedindex);
        }
        else
        {
            // Nothing moves until the summed movement passes panlength on either axis; the larger
            // component then picks the axis, which is forced to the list axis when side swipes are
            // off.
            distance += (data as PointerEventData).delta;
            if (Mathf.Abs(distance.x) > panlength || Mathf.Abs(distance.y) > panlength)
            {
                judged = true;
                if (Mathf.Abs(distance.x) >= Mathf.Abs(distance.y))
                {
                    doHorizontal = true;
                }
                else
                {
                    doHorizontal = false;
                }
                if (!sideslide)
                {
                    doHorizontal = isHorizontal;
                }
            }
        }
    }

    public void EndSlide(BaseEventData data)
    {
        float value = 0;
        if (judged)
        {
            if (doHorizontal)
            {
                value = (data as PointerEventData).delta.x;
            }
            else
            {
                value = (data as PointerEventData).delta.y;
            }
            // Converts the last frame's delta into pixels per second for the fling, e.g. 20 px
            // over 0.016 s gives 1250 px/s; a cross-axis release lets the item settle from its
            // last delta.
            if (doHorizontal == isHorizontal)
            {
                ApplySpeed(value / Time.deltaTime);
            }
            else
            {
                OperateStay(value, selectedindex);
            }
        }

        // Resets the gesture so the next drag is classified from scratch.
        sliding = false;
        judged = false;
        distance = Vector2.zero;
    }

    public IEnumerator DealWithCatch(Vector2 pos)
    {
        // Every open item is sent back; only the pressed one, with the press in range, can raise
        // OnDelete.
        for (int i = 0; i < slideuis.Length; i++)
        {
            if (slideuis[i].Dealing)
            {
                if (i == selectedindex)
                {
                    // Vertical lists require the press to lie within one item height of the
                    // panel's right edge; horizontal lists compare the adjusted y with the item
                    // width.
                    if ((isHorizontal && pos.y < uiwidth) || (!isHorizontal && tran.rect.width - pos.x < uiheight))
                    {
                        dodelete = 0;
                        DoDelete(slideuis[i].ListIndex);
                        // With confirmation on, the coroutine checks once per frame and keeps
                        // waiting while dodelete stays 0.
                        if (judgetodelete)
                        {
                            while (dodelete == 0)
                            {
                                yield return null;
                            }
                        }
                        if ((judgetodelete && dodelete == 1) || !judgetodelete)
                        {
                            // Removes the record at the item's ListIndex, snaps the item closed
                            // and lets DeleteUI close the gap.
                            if (datalist.Count > 1)
                            {
                                datalist.RemoveRange(slideuis[i].ListIndex, 1);
                            }
                            else
                            {
                                datalist.Clear();
                            }
                            slideuis[i].BackToOriginalPosImmediately();
                            StartCoroutine(DeleteUI(i));
                        }
                        else
                        {
                            slideuis[i].BackToOriginalPos();
                        }
                    }
                    else
                    {
                        slideuis[i].BackToOriginalPos();
                    }
                }
                else
                {
                    slideuis[i].BackToOriginalPos();
                }
            }
        }
        yield return null;
    }

    public IEnumerator DeleteUI(int index)
    {
        // backing blocks input until the shift and any final correction finish.
        backing = true;
        bool moveup = true;
        float firstuipos = 0;
        int topnumber = 0;
        int bottomnumber = 0;
        // The item within half a slot of 0 gives the first visible index and its offset.
        for (int i = 0; i < slideuis.Length; i++)
        {
            Vector2 uipos = slideuis[i].GetComponent<RectTransform>().anchoredPosition;
            if ((isHorizontal && uipos.x <= uiwidth * 0.5f && uipos.x >= -uiwidth * 0.5f) ||
                    (!isHorizontal && uipos.y <= uiheight * 0.5f && uipos.y >= -uiheight * 0.5f))
            {
                firstuipos = isHorizontal ? uipos.x : uipos.y;
                topnumber = slideuis[i].ListIndex;
                bottomnumber = topnumber + listNumber;
                break;
            }
        }
        // Items after the deleted one move up by default; items before it move down instead only
        // when the list is scrolled away from the start, bottomnumber exceeds the new count and
        // the top item rests at restsize.
        if (topnumber == 0)
        {
            moveup = true;
        }
        else if (bottomnumber > datalist.Count)
        {
            moveup = false;
        }
        if (!moveup && Mathf.Abs(firstuipos - restsize) > 0.01f)
        {
            moveup = true;
        }
        // filllastpos stays true unless some item already sits more than half a slot before the
        // top slot; toppoint and bottompoint become the outermost item positions.
        bool filllastpos = true;
        float toppoint = 0;
        float bottompoint = 0;
        if (isHorizontal)
        {
            toppoint = uisize;
            bottompoint = 0;
        }
        else
        {
            toppoint = -uisize;
            bottompoint = 0;
        }
        foreach (var ui in slideuis)
        {
            Vector2 uipos = ui.GetComponent<RectTransform>().anchoredPosition;
            if (isHorizontal && uipos.x <= -0.5 * uiwidth)
            {
                filllastpos = false;
            }
            else if (!isHorizontal && uipos.y >= 0.5 * uiheight)
            {
                filllastpos = false;
            }
            if (isHorizontal)
            {
                toppoint = toppoint < uipos.x ? toppoint : uipos.x;
                bottompoint = bottompoint > uipos.x ? bottompoint : uipos.x;
            }
            else
            {
                toppoint = toppoint > uipos.y ? toppoint : uipos.y;
                bottompoint = bottompoint < uipos.y ? bottompoint : uipos.y;
            }
        }
        // movelist holds the items on the side that shifts: beyond the deleted item when moving
        // up, before it otherwise.
        RectTransform rt = slideuis[index].GetComponent<RectTransform>();
        Vector2 deletedpos = rt.anchoredPosition;
        List<int> movelist = new List<int>();
        for (int i = 0; i < slideuis.Length; i++)
        {
            Vector2 uipos = slideuis[i].GetComponent<RectTransform>().anchoredPosition;
            if (moveup && isHorizontal)
            {
                if (uipos.x > deletedpos.x)
                {
                    movelist.Add(i);
                }
            }
            else if (moveup && !isHorizontal)
            {
                if (uipos.y < deletedpos.y)
                {
                    movelist.Add(i);
                }
            }
            else if (!moveup && isHorizontal)
            {
                if (uipos.x < deletedpos.x)
                {
                    movelist.Add(i);
                }
            }
            else if (!moveup && !isHorizontal)
            {
                if (uipos.y > deletedpos.y)
                {
                    movelist.Add(i);
                }
            }
        }
        // The deleted item is recycled: placed one slot before the first item with index topnumber
        // - 1, or one slot past the last with index bottomnumber, and given null data when that
        // index is outside the list.
        int newindex = 0;
        if (filllastpos)
        {
            if (isHorizontal)
            {
                rt.anchoredPosition = new Vector2(toppoint - uiwidth, 0);
            }
            else
            {
                rt.anchoredPosition = new Vector2(0, toppoint + uiheight);
            }
            newindex = topnumber - 1;
        }
        else
        {
            if (isHorizontal)
            {
                rt.anchoredPosition = new Vector2(bottompoint + uiwidth, 0);
            }
            else
            {
                rt.anchoredPosition = new Vector2(0, bottompoint - uiheight);
            }
            newindex = bottomnumber;
        }
        if (newindex <= datalist.Count - 1 && newindex >= 0)
        {
            slideuis[index].SetData(datalist[newindex], newindex);
        }
        else
        {
            slideuis[index].SetData(null, newindex);
        }
        // Slides the chosen items one item length at minspeed, clamping the last step so the total
        // is exact; e.g. 100 px at 500 px/s takes about 0.2 s.
        float currentoffset = 0;
        float target = 0;
        if (isHorizontal && moveup)
        {
            target = -uiwidth;
        }
        else if (isHorizontal && !moveup)
        {
            target = uiwidth;
        }
        else if (!isHorizontal && moveup)
        {
            target = uiheight;
        }
        else if (!isHorizontal && !moveup)
        {
            target = -uiheight;
        }
        int dir = (int) Mathf.Sign(target);
        while (Mathf.Abs(currentoffset) < Mathf.Abs(target))
        {
            yield return null;
            float offset = dir * minspeed * Time.deltaTime;
            if (Mathf.Abs(offset + currentoffset) > Mathf.Abs(target))
            {
                offset = target - currentoffset;
            }
            currentoffset += offset;
            foreach (int i in movelist)
            {
                slideuis[i].SetOffset(offset);
            }
            // The recycled item moves too when it was placed on the shifting side.
            if ((moveup && !filllastpos) || (!moveup && filllastpos))
            {
                slideuis[index].SetOffset(offset);
            }
        }
        // Items beyond the removed record take ListIndex - 1, so each keeps showing the same
        // record now that datalist is one shorter; items before it keep their indices.
        if (moveup)
        {
            foreach (int i in movelist)
            {
                SetSingleUIText(slideuis[i], -1);
            }
            if (!filllastpos)
            {
                SetSingleUIText(slideuis[index], -1);
            }
        }
        else
        {
            // When moving down, the stationary items after the gap are the ones renumbered; the
            // recycled item is renumbered only if it went to the end.
            for (int i = 0; i < slideuis.Length; i++)
            {
                if (movelist.Contains(i))
                {
                    continue;
                }
                else
                {
                    if (i != index)
                    {
                        SetSingleUIText(slideuis[i], -1);
                    }
                    else if (!filllastpos)
                    {
                        SetSingleUIText(slideuis[index], -1);
                    }
                }
            }
        }
        // Any overscroll left by the shift, such as from a list that became too short, is eased
        // back before input resumes.
        float back = CheckListIndex();
        if (!back.Equals(0))
        {
            yield return StartCoroutine(ExecuteOffset(back));
        }
        backing = false;
    }

    /// <summary>
    /// Moves every item by value along the list axis through SetOffset and marks the list as
    /// sliding; a value of 0 moves nothing but still calls SetOffset on each item.
    /// </summary>
    public void Sliding(float value)
    {
        for (int i = 0; i < slideuis.Length; i++)
        {
            slideuis[i].SetOffset(value);
        }
        sliding = true;
    }

    public void Operate(float value, int index)
    {
        slideuis[index].OperateUI(value);
    }

    public void OperateStay(float value, int index)
    {
        slideuis[index].RecoverPos(value);
    }

    int FindSelectUIIndex(Vector2 pos)
    {
        // Falls back to slot 0 when no item matches.
        int result = 0;
        for (int i = 0; i < slideuis.Length; i++)
        {
            Vector2 uipos = slideuis[i].GetComponent<RectTransform>().anchoredPosition;
            if (isHorizontal)
            {
                // Horizontal: an item starting at x takes presses in [x, x + width). Vertical:
                // with 100 px items, a press 130 px from the top gives -pos.y = -80 and matches
                // the item at y = -100, which spans 100 to 200 px down.
                if (uipos.x > pos.x - uiwidth &&
                    uipos.x <= pos.x)
                {
                    result = i;
                    break;
                }
            }
            else
            {
                if (uipos.y > -pos.y - 0.5f * uiheight &&
                    uipos.y < -pos.y + 0.5f * uiheight)
                {
                    result = i;
                    break;
                }
            }
        }
        return result;
    }

    public void ApplySpeed(float value)
    {
        StartCoroutine(ExecuteSpeed(value));
    }

    IEnumerator ExecuteSpeed(float speed)
    {
        // adjusting marks the fling so a new press can cancel it.
        adjusting = true;
        float back = CheckListIndex();
        if (back.Equals(0))
        {
            // Above 60 px/s the speed loses 10% per frame, below that 10 px/s per frame; it drops
            // to zero at once when overscroll appears, and ExecuteOffset then eases that
            // overscroll back.
            while (Mathf.Abs(speed) > 0)
            {
                float offset = 0;
                back = CheckListIndex();
                if (!back.Equals(0))
                {
                    speed = 0;
                }
                else if (Mathf.Abs(speed) > 60)
                {
                    offset = speed * Time.deltaTime;
                    Sliding(offset);
                    speed = Mathf.Lerp(speed, 0, 0.1f);
                }
                else
                {
                    offset = speed * Time.deltaTime;
                    Sliding(offset);
                    speed = Mathf.MoveTowards(speed, 0, 10);
                }
                yield return null;
            }
        }
        if (!back.Equals(0))
        {
            yield return StartCoroutine(ExecuteOffset(back));
        }
        adjusting = false;
    }

    IEnumerator ExecuteOffset(float value)
    {
        backing = true;
        float myvalue = 0;
        float offset = 0;
        float valh = 0;

        // When a pull past the start reaches the refresh indicator's height, the spinner plays,
        // OnSlideTop fires and valh keeps that height in reserve; the end and the load indicator
        // work the same way with negative values.
        bool followslideT = false;
        bool refreshing = false;
        if (value > 0 && refreshable && refreshObj != null && refreshObj.GetComponent<RotateAnimation>() != null)
        {
            refreshObj.SetActive(refreshable);
            followslideT = true;
            if (value >= refreshObj.GetComponent<RectTransform>().rect.height)
            {
                refreshing = true;
                refreshObj.GetComponent<RotateAnimation>().Play();
                DoSlideTop();
                valh = refreshObj.GetComponent<RectTransform>().rect.height;
            }
        }
        bool followslideB = false;
        bool loading = false;
        if (value < 0 && loadable && loadObj != null && loadObj.GetComponent<RotateAnimation>() != null)
        {
            loadObj.SetActive(loadable);
            followslideB = true;
            if (value <= -loadObj.GetComponent<RectTransform>().rect.height)
            {
                loading = true;
                loadObj.GetComponent<RotateAnimation>().Play();
                DoSlideBottom();
                valh = -loadObj.GetComponent<RectTransform>().rect.height;
            }
        }
        // Phase one eases back all but valh, so the indicator stays fully shown for half a second;
        // e.g. value 150 with a 60 px indicator moves 90 px first.
        if (!valh.Equals(0))
        {
            float curtar = value - valh;
            while (Mathf.Abs(myvalue) < Mathf.Abs(curtar))
            {
                yield return null;
                float curvalue = Mathf.Lerp(myvalue, curtar, 0.4f);
                offset = curvalue - myvalue;
                if (Mathf.Abs(offset) < 1)
                {
                    offset = curtar - myvalue;
                }
                myvalue += offset;
                if (!loading)
                {
                    Sliding(offset);
                }
                else
                {
                    Sliding(0);
                }
            }
            yield return new WaitForSeconds(0.5f);
        }
        // Each frame covers 40% of the remaining distance and jumps to the exact end once a step
        // drops below 1 px, e.g. 100 px goes 40, 64, 78.4 and so on; the indicators slide back
        // toward their rest offsets in step.
        while (Mathf.Abs(myvalue) < Mathf.Abs(value))
        {
            yield return null;
            float curvalue = Mathf.Lerp(myvalue, value, 0.4f);
            offset = curvalue - myvalue;
            if (Mathf.Abs(offset) < 1)
            {
                offset = value - myvalue;
            }
            if (followslideT)
            {
                RectTransform refreshtran = refreshObj.GetComponent<RectTransform>();
                float height = Mathf.Max(0, refreshtran.rect.height - value + curvalue);
                refreshtran.anchoredPosition = new Vector2(0, height);
            }
            if (followslideB)
            {
                RectTransform loadtran = loadObj.GetComponent<RectTransform>();
                float height = Mathf.Min(0, curvalue - value - loadtran.rect.height);
                loadtran.anchoredPosition = new Vector2(0, height);
            }
            myvalue += offset;
            // While loading, items receive zero offsets, so only the counter and the load
            // indicator advance.
            if (!loading)
            {
                Sliding(offset);
            }
            else
            {
                Sliding(0);
            }
        }
        // Spinners are stopped only if this run started them.
        Sliding(0);
        if (refreshing && refreshObj.GetComponent<RotateAnimation>() != null)
        {
            refreshObj.GetComponent<RotateAnimation>().Stop();
        }
        if (loading && loadObj.GetComponent<RotateAnimation>() != null)
        {
            loadObj.GetComponent<RotateAnimation>().Stop();
        }
        backing = false;
    }

    /// <summary>
    /// Corrects only a negative overscroll, and only while active and enabled, because
    /// StartCoroutine needs an active object.
    /// </summary>
    public void CheckOverState()
    {
        if (isActiveAndEnabled)
        {
            float back = CheckListIndex();
            if (back < 0)
            {
                StartCoroutine(ExecuteOverStateOffset(back));
            }
        }
    }

    /// <summary>
    /// Uses the same easing as ExecuteOffset, without the refresh stage or events; only the load
    /// indicator is moved.
    /// </summary>
    IEnumerator ExecuteOverStateOffset(float value)
    {
        backing = true;
        float myvalue = 0;
        float offset = 0;

        while (Mathf.Abs(myvalue) < Mathf.Abs(value))
        {
            yield return null;
            float curvalue = Mathf.Lerp(myvalue, value, 0.4f);
            offset = curvalue - myvalue;
            if (Mathf.Abs(offset) < 1)
            {
                offset = value - myvalue;
            }
            if (loadObj != null)
            {
                RectTransform loadtran = loadObj.GetComponent<RectTransform>();
                float height = Mathf.Min(0, curvalue - value - loadtran.rect.height);
                loadtran.anchoredPosition = new Vector2(0, height);
            }
            myvalue += offset;
            Sliding(offset);
        }
        Sliding(0);
        backing = false;
    }

    float CheckListIndex()
    {
        // Returns the offset that would undo the current overscroll, or 0 when there is none; as a
        // side effect it moves the refresh or load indicator to match.
        float back = 0;
        int topnumber = 0;
        int bottomnumber = 0;
        // The item within half a slot of 0 gives the first visible data index, and its offset
        // becomes back.
        for (int i = 0; i < slideuis.Length; i++)
        {
            Vector2 uipos = slideuis[i].GetComponent<RectTransform>().anchoredPosition;
            if (isHorizontal)
            {
                if (uipos.x <= uiwidth * 0.5f && uipos.x >= -uiwidth * 0.5f)
                {
                    back = uipos.x;
                    topnumber = slideuis[i].ListIndex;
                    bottomnumber = topnumber + listNumber;
                    break;
                }
            }
            else
            {
                if (uipos.y <= uiheight * 0.5f && uipos.y >= -uiheight * 0.5f)
                {
                    back = uipos.y;
                    topnumber = slideuis[i].ListIndex;
                    bottomnumber = topnumber + listNumber;
                    break;
                }
            }
        }
        // Vertical example with 100 px items: pulled 30 px past the top, record 0 sits at -30 and
        // the result is +30; pulled 80 px, record -1 sits at +20 and the result is 100 - 20 = 80.
        float vallast = 0;
        if (isHorizontal)
        {
            if (topnumber < 0 || datalist.Count < listNumber)
            {
                vallast = topnumber * uiwidth;
            }
            else if (bottomnumber > datalist.Count - 1)
            {
                vallast = (bottomnumber - datalist.Count) * uiwidth;
            }
        }
        else
        {
            // A list with fewer records than listNumber is always aligned to its start.
            if (topnumber < 0 || datalist.Count < listNumber)
            {
                vallast = -topnumber * uiheight;
            }
            else if (bottomnumber > datalist.Count - 1)
            {
                vallast = (-bottomnumber + datalist.Count) * uiheight;
            }
        }
        // Past the end, restsize is the top item's resting offset: with a 450 px panel, 10 records
        // and 100 px items, record 5 at +50 gives 0, while 30 px further, record 6 at -20 gives
        // -100 + 20 + 50 = -30; vertical results are capped at 0.
        if (topnumber < 0 || datalist.Count < listNumber)
        {
            vallast -= back;
        }
        else if (bottomnumber > datalist.Count - 1)
        {
            if (isHorizontal)
            {
                vallast = vallast - back - restsize;
            }
            else
            {
                vallast = vallast - back + restsize;
                vallast = Mathf.Min(vallast, 0);
            }
        }
        else
        {
            // With record 0 in the top slot, only a pull past the start is corrected.
            if (topnumber == 0)
            {
                if (isHorizontal && back > 0)
                {
                    vallast = -back;
                }
                else if (!isHorizontal && back < 0)
                {
                    vallast = -back;
                }
            }
        }
        // Indicators follow the overscroll: at 0 they sit one own height out and reach 0 once the
        // overscroll equals that height, e.g. a 60 px indicator with 30 px overscroll sits at 30.
        if (vallast > 0 && refreshable)
        {
            if (refreshObj != null)
            {
                RectTransform refreshtran = refreshObj.GetComponent<RectTransform>();
                float height = Mathf.Max(0, (refreshtran.rect.height - vallast));
                refreshtran.anchoredPosition = new Vector2(0, height);
            }
        }
        else if (vallast < 0 && loadable)
        {
            if (loadObj != null)
            {
                RectTransform loadtran = loadObj.GetComponent<RectTransform>();
                float height = Mathf.Min(0, (-vallast - loadtran.rect.height));
                loadtran.anchoredPosition = new Vector2(0, height);
            }
        }
        return vallast;
    }


    /// <summary>
    /// Moves an item's data index by a whole pool length in direction dir, e.g. pool 6, ListIndex
    /// 2, dir 1 gives 8, and binds null outside the data; each call also unloads unused assets and
    /// forces a garbage collection.
    /// </summary>
    public void ChangeText(FreeItemUI ui, int dir)
    {
        int index = ui.ListIndex + dir * slideuis.Length;
        if (index > datalist.Count - 1 || index < 0)
        {
            ui.SetData(null, index);
        }
        else
        {
            ui.SetData(datalist[index], index);
        }
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    /// <summary>
    /// Shifts an item's index by offset and rebinds it, with null outside the data; DeleteUI uses
    /// -1 so an item follows its record after a removal.
    /// </summary>
    void SetSingleUIText(FreeItemUI ui, int offset)
    {
        int index = ui.ListIndex;
        index += offset;
        if (index <= datalist.Count - 1 && index >= 0)
        {
            ui.SetData(datalist[index], index);
        }
        else
        {
            ui.SetData(null, index);
        }
    }
}
