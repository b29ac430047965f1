/*
 * Shows a wrapping horizontal carousel of seven grade icons over a list of level entries. The list
 * comes from a "LevelData" broadcast, or from the JSON stored in PlayerPrefs under "LevelData"
 * when it is still empty. A "PropertyData" broadcast builds the icons on first use and centres
 * them on the given level. Drag events shift every icon by the pointer delta, and icons that leave
 * one end reappear at the other with a new entry. On release a coroutine decelerates the strip,
 * snaps it to the nearest slot and raises OnStop, which rebroadcasts the centred entry as
 * "GradeLevelUpdate".
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class GradeSelecter : MonoBehaviour {

    public GradeUI gradeuiprefab;

    /// <summary>
    /// Seven icons; slot i starts at x = (i - 3) * space, so slot 3 is the centre and the strip
    /// spans ±3 spacings.
    /// </summary>
    private GradeUI[] gradeuis;
    /// <summary>
    /// Written only by RefreshUIs and SetIndex; sliding and snapping leave it unchanged.
    /// </summary>
    private int selectedindex;
    private RectTransform trans;
    private List<JsonData> DataList = new List<JsonData>();
    public delegate void SlideStopEvent(JsonData data);

    /// <summary>
    /// Raised once per finished fling with the JSON of the centred entry; Awake subscribes
    /// UpdateValues to it.
    /// </summary>
    public event SlideStopEvent OnStop;
    public void DoSlideStop(JsonData data)
    {
        if (OnStop != null)
            OnStop(data);
    }
    public int Index
    {
        get { return selectedindex; }
    }
    /// <summary>
    /// Speed floor in pixels per second: release speeds below it are raised to it, and deceleration
    /// hands over to the snap phase once speed falls to it.
    /// </summary>
    private float minspeed = 200f;
    public bool Stop
    {
        get
        {
            return !issliding && !isbacking && !isflying;
        }
    }
    /// <summary>
    /// The registrations here must keep the same name pairs that OnDestroy unregisters, or
    /// callbacks would reach a destroyed object.
    /// </summary>
    private void Awake()
    {
        OnStop += UpdateValues;
        BroadcastManager.GetInstance().register("GradeSelecter", "LevelData", InitList);
        BroadcastManager.GetInstance().register("GradeSelecter", "PropertyData", SetSelectIndex);
        trans = GetComponent<RectTransform>();
    }

    private void OnDestroy()
    {
        BroadcastManager.GetInstance().unregister("GradeSelecter", "LevelData");
        BroadcastManager.GetInstance().unregister("GradeSelecter", "PropertyData");
    }
    private void UpdateValues(LitJson.JsonData data)
    {
        BroadcastManager.GetInstance().BroadCast("GradeLevelUpdate", data);
    }

    /// <summary>
    /// Replaces the list with a new one, so entries from an earlier broadcast are dropped.
    /// </summary>
    private void InitList(LitJson.JsonData data)
    {
        DataList = new List<JsonData>();
        for (int i = 0; i < data["levels"].Count; i++)
        {
            DataList.Add(data["levels"][i]);
        }
    }
    // Use this for initialization
    void Start () {
        GetComponent<Image>().sprite = Global.LoadSprite("Textures/bgtile");
    }

    bool hasinited = false;
    /// <summary>
    /// Spacing is a quarter of the width minus 30 dp; for example a width of 830 px with dp2px(30)
    /// = 30 gives space 200 and icons at -600 to 600.
    /// </summary>
    private void InitUIs()
    {
        gradeuis = new GradeUI[7];
        space = (trans.rect.width - Global.dp2px(30)) / 4;
        for (int i = 0; i < gradeuis.Length; i++)
        {
            gradeuis[i] = Instantiate(gradeuiprefab);
            RectTransform tr = gradeuis[i].GetComponent<RectTransform>();
            tr.SetParent(trans);

            tr.anchorMax = new Vector2(0.5f, 0.5f);
            tr.anchorMin = new Vector2(0.5f, 0.5f);
            tr.anchoredPosition = new Vector2((i - 3) * space, 0);
            SetUISize(tr);
        }
        hasinited = true;
    }
    #region 布局刷新
    /// <summary>
    /// Icons are created only on the first call, guarded by hasinited, so later calls just recentre
    /// them.
    /// </summary>
    private void SetSelectIndex(JsonData data)
    {
        if (!hasinited)
            InitUIs();
        RefreshUIs((int)data["level"]);
    }
    /// <summary>
    /// Resets all icons to their home slots and labels them around index, loading the stored list
    /// first if none has arrived yet.
    /// </summary>
    public void RefreshUIs(int index)
    {
        if (DataList.Count < 1)
        {
            string localdata = PlayerPrefs.GetString("LevelData");
            JsonData leveldata = JsonMapper.ToObject(localdata);

            for (int i = 0; i < leveldata["levels"].Count; i++)
            {
                DataList.Add(leveldata["levels"][i]);
            }
        }
        for (int i = 0; i < gradeuis.Length; i++)
        {
            if (gradeuis[i] != null)
            {
                gradeuis[i].GetComponent<RectTransform>().anchoredPosition = new Vector2((i - 3) * space, 0);
                SetUISize(gradeuis[i].GetComponent<RectTransform>());
                // C# % keeps the sign of the dividend, so the double modulo keeps negatives in
                // range; with index 0 and 10 entries, slot 0 gets (-3 % 10 + 10) % 10 = 7.
                gradeuis[i].SetShow(DataList[((i - 3 + index) % DataList.Count + DataList.Count) % DataList.Count], ((i - 3 + index) % DataList.Count + DataList.Count) % DataList.Count);
            }
        }
        selectedindex = index;
    }
    #endregion

    #region 滑动方法

    float space = 0;
    bool issliding = false;
    bool isbacking = false;
    /// <summary>
    /// Stops any running fling so it does not keep moving the strip under the finger.
    /// </summary>
    public void Sliding(BaseEventData data)
    {
        issliding = true;
        isbacking = false;
        StopAllCoroutines();
        DoSliding(((PointerEventData)data).delta.x);
    }

    /// <summary>
    /// Moves every icon by value pixels and resizes it by its new distance from the centre.
    /// </summary>
    public void DoSliding(float value)
    {
        if (DataList.Count < 1)
        {
            Utils.print(LogLevel.DEBUG, DataList.Count + " 需要重新获取等级信息");
            string localdata = PlayerPrefs.GetString("LevelData");
            JsonData leveldata = JsonMapper.ToObject(localdata);
            DataList.Clear();
            for (int i = 0; i < leveldata["levels"].Count; i++)
            {
                DataList.Add(leveldata["levels"][i]);
            }
        }
        for (int i = 0; i < gradeuis.Length; i++)
        {
            RectTransform tr = gradeuis[i].GetComponent<RectTransform>();
            tr.anchoredPosition = tr.anchoredPosition + new Vector2(value, 0);
            // Seven icons cover seven spacings, so jumping by 7 * space keeps them evenly spaced.
            // With space 200, an icon dragged to -810 moves to 590 and shows the entry seven
            // places later.
            if (tr.anchoredPosition.x < -space * 4)
            {
                tr.anchoredPosition = tr.anchoredPosition + new Vector2(space * 7, 0);
                int index = (gradeuis[i].Index + 7 + DataList.Count) % DataList.Count;
                gradeuis[i].SetShow(DataList[index], index);
            }
            else if (tr.anchoredPosition.x > space * 4)
            {
                tr.anchoredPosition = tr.anchoredPosition + new Vector2(-space * 7, 0);
                int index = ((gradeuis[i].Index - 7) % DataList.Count + DataList.Count) % DataList.Count;
                gradeuis[i].SetShow(DataList[index], index);
            }
            SetUISize(tr);
        }
    }

    bool isflying;
    public void EndSlide(BaseEventData data)
    {
        issliding = false;
        // The last frame's pointer delta divided by frame time gives the release speed in pixels
        // per second.
        ApplySpeed(((PointerEventData)data).delta.x / Time.deltaTime);
    }

    public void ApplySpeed(float value)
    {
        // Mathf.Sign returns 1 for 0, so a zero release speed becomes +minspeed and the strip
        // still snaps.
        if (Mathf.Abs(value) <= minspeed)
            value = Mathf.Sign(value) * minspeed;
        StartCoroutine(ExecuteSpeed(value));
    }
    /// <summary>
    /// First decays the speed by 20% per frame while it is above minspeed. For example 1000 runs
    /// frames at 1000, 800, 640 … 209.7, then stops at 167.8. It then snaps to a slot at minspeed
    /// and reports the centred entry.
    /// </summary>
    IEnumerator ExecuteSpeed(float speed)
    {
        if (DataList.Count > 0)
        {
            isflying = true;
            bool largespeed = false;
            if (Mathf.Abs(speed) > minspeed)
                largespeed = true;
            float sign = Mathf.Sign(speed);
            while (Mathf.Abs(speed) > minspeed)
            {
                yield return null;
                float offset = speed * Time.deltaTime;
                DoSliding(offset);
                speed = Mathf.Lerp(speed, 0, 0.2f);
            }
            speed = sign * minspeed;
            float targetoffset = 0;
            // Uses the first icon found in [0, space] to measure how far the strip is from a slot
            // boundary.
            for (int i = 0; i < gradeuis.Length; i++)
            {
                if (gradeuis[i].GetComponent<RectTransform>().anchoredPosition.x >= 0)
                {
                    if (gradeuis[i].GetComponent<RectTransform>().anchoredPosition.x <= space)
                    {
                        float startvalue = gradeuis[i].GetComponent<RectTransform>().anchoredPosition.x;
                        // Rounds to 0 or space; with space 200, an icon at 130 rounds to 200,
                        // giving an offset of 70.
                        float endvalue = (int)((startvalue + space / 2) / space) * space;
                        targetoffset = endvalue - startvalue;
                        break;
                    }
                }
            }

            if (!targetoffset.Equals(0))
            {
                // If the snap would move against the fling: after a fast fling the strip carries
                // on to the next slot in the fling's direction (sign -1, offset 70 gives -130).
                // After a slow one the speed is reversed so the strip settles back.
                if (!Mathf.Sign(targetoffset).Equals(sign))
                {
                    if (largespeed)
                    {
                        targetoffset = (space - Mathf.Abs(targetoffset)) * sign;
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
                float offset = speed * Time.deltaTime;
                // Clamps the last step so the total movement lands exactly on targetoffset.
                if (Mathf.Abs(offset + currentoffset) > Mathf.Abs(targetoffset))
                {
                    offset = targetoffset - currentoffset;
                }
                currentoffset = currentoffset + offset;
                DoSliding(offset);
            }
            isflying = false;

            int curindex = 0;
            for (int i = 0; i < gradeuis.Length; i++)
            {
                // Picks the icon within half a spacing of the centre; its Index selects the entry
                // passed to OnStop.
                if (gradeuis[i].GetComponent<RectTransform>().anchoredPosition.x >= -space / 2)
                {
                    if (gradeuis[i].GetComponent<RectTransform>().anchoredPosition.x <= space / 2)
                    {
                        curindex = i;
                        break;
                    }
                }
            }
            curindex = gradeuis[curindex].Index;
            curindex = Mathf.Clamp(curindex, 0, DataList.Count);
            DoSlideStop(DataList[curindex]);
        }
    }

    void SetUISize(RectTransform tr)
    {
        // Full 50 dp at the centre, shrinking 20% per spacing: 40 dp at one spacing and 10 dp at
        // four.
        float value = Global.dp2px(50) * (1 - Mathf.Abs(tr.anchoredPosition.x * 0.2f / space));
        tr.sizeDelta = new Vector2(value, value);
    }
    #endregion

    public void SetIndex(int value)
    {
        value = Mathf.Clamp(value, 0, DataList.Count - 1);
        selectedindex = value;
    }
}
