/*
 * Drives a wheel of RollingUI labels over a list of strings. Init labels slot i with the entry i -
 * 4 places from the chosen one and sets its angle to 80 - 20 * i. Drags turn pixel deltas into
 * degrees for every label. A release runs a fling coroutine that decelerates and snaps the wheel
 * to the 20° grid, and a tap rotates it by whole steps. Labels that wrap behind the wheel ask
 * ChangeText for the entry one wheel-length away, and the front label calls SetIndex. SetIndex
 * records the selection, or, for an index outside a non-cyclic list, rolls the wheel back to its
 * first or last entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
public class RollingUIGroup : MonoBehaviour
{
    public RollingUI[] rolluis;

    /// <summary>
    /// SetShowList swaps this reference without relabelling; only Init and ChangeText read it into
    /// labels.
    /// </summary>
    List<string> UIList = new List<string>();
    public void SetShowList(List<string> list)
    {
        UIList = list;
    }
    private string selectedstr;
    public string Text
    {
        get { return selectedstr; }
        set { selectedstr = value; }
    }
    private int selectedindex;
    public int Index { get { return selectedindex; } }

    public bool bHorizontalOperation = false;
    public bool bHorizontalLayout = false;
    /// <summary>
    /// Wrap past the ends of the list; Init forces this off for lists shorter than nine entries.
    /// </summary>
    public bool bCycle = false;

    /// <summary>
    /// Wheel diameter as a fraction of this rect; twice RollingUI's 0.45 radius, so pixel-to-degree
    /// conversion matches the drawn wheel.
    /// </summary>
    private float filledrate = 0.9f;

    private float minspeed = 200;

    private RectTransform tran;
    void Start()
    {
        tran = (RectTransform)transform;
    }

    bool isrolling = false;
    bool isbacking = false;
    bool isflying = false;
    public bool Stop
    {
        get
        {
            return !isrolling && !isbacking && !isflying;
        }
    }
    /// <summary>
    /// isbacking is held true while labels are placed, so SetIndex calls fired by SetAngle below do
    /// not start a rollback. index must be within the list, since UIList[index] is read at the end.
    /// </summary>
    public void Init(List<string> list, int index, bool iscycle)
    {
        StopAllCoroutines();
        isbacking = true;
        UIList.Clear();
        UIList = list;
        bCycle = iscycle;
        if (UIList.Count >= 9)
        {
            for (int i = 0; i < rolluis.Length; i++)
            {
                // Cyclic fill: with 12 entries and index 0, slot 0 shows (0 - 4 + 12) % 12 = 8.
                // Blank slots of a non-cyclic list keep index i - 4 + index, which may be
                // negative, so ChangeText can keep counting from it.
                rolluis[i].SetText(UIList[(i - 4 + UIList.Count + index) % UIList.Count], (i - 4 + UIList.Count + index) % UIList.Count);
                if (!bCycle && (i + index < 4 || i + index - 4 > UIList.Count - 1))
                {
                    rolluis[i].SetText(string.Empty, i - 4 + index);
                }
            }
        }
        else
        {
            bCycle = false;
            for (int i = 0; i < rolluis.Length; i++)
            {
                int curindex = i + index - 4;
                if (0 <= curindex && curindex < UIList.Count)
                {
                    rolluis[i].SetText(UIList[curindex], curindex);
                }
                else
                {
                    rolluis[i].SetText(string.Empty, curindex);
                }
            }
        }
        for (int i = 0; i < rolluis.Length; i++)
        {
            // Slot 0 sits at 80°, slot 4 at the front at 0°, and slot 8 at -80°, which SetAngle(0)
            // wraps to 280°.
            rolluis[i].Angle = 80 - i * 20;
            rolluis[i].Group = this;
            rolluis[i].Operation = bHorizontalOperation;
            rolluis[i].Layout = bHorizontalLayout;
            rolluis[i].SetSize();
            rolluis[i].SetAngle(0);
        }
        selectedstr = UIList[index];
        selectedindex = index;
        isbacking = false;
    }

    public void Rolling(BaseEventData data)
    {
        isrolling = true;
        isbacking = false;
        isflying = false;
        StopAllCoroutines();
        float value = 0;
        if (bHorizontalOperation)
            value = ((PointerEventData)data).delta.x;
        else
            value = ((PointerEventData)data).delta.y;

        Rolling(value);
    }

    public void EndRoll(BaseEventData data)
    {
        isrolling = false;
        float value = 0;
        if (bHorizontalOperation)
            value = ((PointerEventData)data).delta.x;
        else
            value = ((PointerEventData)data).delta.y;
        // The last frame's delta divided by frame time gives the release speed in pixels per
        // second.
        ApplySpeed(value / Time.deltaTime);
    }

    /// <summary>
    /// 点击选择
    /// </summary>
    /// <param name="data"></param>
    public void ClickSelect(BaseEventData data)
    {
        if (!Stop)
            return;

        float value = 0;

        Vector2 screenpos = ((PointerEventData)data).position;

        Vector2 localpos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(tran, screenpos, ((PointerEventData)data).pressEventCamera, out localpos);
        if (bHorizontalOperation)
        {
            value = (localpos.x - tran.rect.x) / tran.rect.width;
        }
        else
        {
            value = (localpos.y - tran.rect.y) / tran.rect.height;
        }

        int targetindex = selectedindex;

        if (value > 0.85f)
        {
            targetindex = targetindex - 3;
            if (!bCycle && targetindex < 0)
                targetindex = targetindex + 3;
            else
                targetindex = 3;
            targetindex = targetindex * -1;
        }
        else if (value > 0.72f)
        {
            targetindex = targetindex - 2;
            if (!bCycle && targetindex < 0)
                targetindex = targetindex + 2;
            else
                targetindex = 2;
            targetindex = targetindex * -1;
        }
        else if (value > 0.59f)
        {
            targetindex--;
            if (!bCycle && targetindex < 0)
                targetindex++;
            else
                targetindex = 1;
            targetindex = targetindex * -1;
        }
        else if (value < 0.15f)
        {
            targetindex += 3;
            if (!bCycle && targetindex > UIList.Count - 1)
                targetindex = 2 - targetindex + UIList.Count;
            else
                targetindex = 3;
        }

        else if (value < 0.28f)
        {
            targetindex += 2;
            if (!bCycle && targetindex > UIList.Count - 1)
                targetindex = 1 - targetindex + UIList.Count;
            else
                targetindex = 2;
        }
        else if (value < 0.41f)
        {
            targetindex++;
            if (!bCycle && targetindex > UIList.Count - 1)
                targetindex = -targetindex + UIList.Count;
            else
                targetindex = 1;
        }
        else
        {
            targetindex = 0;
        }
        if (targetindex != 0)
        {
            // Each step is one 20° label slot.
            StartCoroutine(ExecuteAngle(20f * targetindex));
        }
    }

    /// <summary>
    /// 滚动
    /// </summary>
    /// <param name="value"></param>
    public void Rolling(float value)
    {
        float offset = 0;
        if (bHorizontalOperation)
            offset = value * 360 / (Mathf.PI * tran.rect.width * filledrate);
        else
            offset = value * 360 / (Mathf.PI * tran.rect.height * filledrate);
        for (int i = 0; i < rolluis.Length; i++)
        {
            rolluis[i].SetAngle(offset);
        }
    }

    public void ApplySpeed(float value)
    {
        // Mathf.Sign returns 1 for 0, so a zero speed still snaps at +minspeed.
        if (Mathf.Abs(value) <= minspeed)
            value = Mathf.Sign(value) * minspeed;
        StartCoroutine(ExecuteSpeed(value));
    }

    /// <summary>
    /// 根据速度飞行结果
    /// </summary>
    /// <param name="speed"></param>
    /// <returns></returns>
    IEnumerator ExecuteSpeed(float speed)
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
            Rolling(offset);
            speed = Mathf.Lerp(speed, 0, 0.1f);
        }
        speed = sign * minspeed;
        float targetangle = 0;
        for (int i = 0; i < rolluis.Length; i++)
        {
            if (rolluis[i].Index != 4)
            {
                float startvalue = rolluis[i].Angle;
                float endvalue = (int)((startvalue + 10) / 20) * 20;
                targetangle = endvalue - startvalue;
                break;
            }
        }
        if (largespeed)
        {
            if (targetangle != 0 && Mathf.Sign(targetangle) != sign)
                targetangle = (20 - Mathf.Abs(targetangle)) * sign;
        }
        else
        {
            if (targetangle != 0 && Mathf.Sign(targetangle) != sign)
            {
                speed = -1 * sign * minspeed;
            }
        }

        float currentangle = 0;
        float rate = 0;
        // Degrees per pixel, the same factor Rolling applies, so the pixel steps passed to Rolling
        // can be compared with targetangle.
        if (bHorizontalOperation)
        {
            rate = 360 / (Mathf.PI * tran.rect.width * filledrate);
        }
        else
        {
            rate = 360 / (Mathf.PI * tran.rect.height * filledrate);
        }
        while (Mathf.Abs(currentangle) < Mathf.Abs(targetangle))
        {
            yield return null;
            float offset = speed * Time.deltaTime;
            if (Mathf.Abs(offset * rate + currentangle) > Mathf.Abs(targetangle))
            {
                // Shrinks the last step so the wheel stops exactly on the grid.
                offset = (targetangle - currentangle) / rate;
            }
            currentangle = currentangle + offset * rate;
            Rolling(offset);
        }
        isflying = false;
    }

    /// <summary>
    /// Eases toward angle by 20% of the remaining turn per frame; 60° moves 12°, then 9.6°, and so
    /// on. Steps over 180° are capped, and a step under 1° finishes the turn at once so the loop
    /// ends.
    /// </summary>
    IEnumerator ExecuteAngle(float angle)
    {
        isbacking = true;
        float myangle = 0;
        float offset = 0;
        while (Mathf.Abs(myangle) < Mathf.Abs(angle))
        {
            yield return null;
            float curangle = Mathf.Lerp(myangle, angle, 0.2f);
            offset = curangle - myangle;

            if (Mathf.Abs(offset) > 180)
            {
                offset = Mathf.Sign(offset) * 180;
            }
            else if (Mathf.Abs(offset) < 1)
            {
                offset = angle - myangle;
            }
            myangle = myangle + offset;
            for (int i = 0; i < rolluis.Length; i++)
            {
                rolluis[i].SetAngle(offset);
            }
        }
        isbacking = false;
    }

    /// <summary>
    /// A label that crosses the back lands one wheel-length from its old entry. With nine labels
    /// and 12 entries in a cyclic list, ListIndex 10 moving +1 becomes (10 + 9 + 12) % 12 = 7. In a
    /// non-cyclic list, out-of-range positions show empty text but keep their index for later
    /// turns.
    /// </summary>
    public void ChangeText(RollingUI ui, int dir)
    {
        if (bCycle)
        {
            int index = (ui.ListIndex + dir * rolluis.Length + UIList.Count) % UIList.Count;
            ui.SetText(UIList[index], index);
        }
        else
        {
            int index = ui.ListIndex + dir * rolluis.Length;
            if (index > UIList.Count - 1)
            {
                ui.SetText(string.Empty, index);
            }
            else if (index < 0)
            {
                ui.SetText(string.Empty, index);
            }
            else
            {
                ui.SetText(UIList[index], index);
            }

        }
    }
    /// <summary>
    /// A front label past either end of a non-cyclic list triggers a roll back to the nearest real
    /// entry, plus the offset to the 20° grid, unless a drag or another roll is running. With 5
    /// entries, value 6 rolls 20 * (4 - 6) = -40°; value -2 rolls +40°.
    /// </summary>
    public void SetIndex(int value)
    {
        float offset = 0;
        if (value > UIList.Count - 1 && !isrolling && !isbacking)
        {
            for (int i = 0; i < rolluis.Length; i++)
            {
                if (rolluis[i].Index != 4)
                {
                    float startvalue = rolluis[i].Angle;
                    float endvalue = (int)((startvalue + 10) / 20) * 20;
                    offset = endvalue - startvalue;
                    break;
                }
            }
            StopAllCoroutines();
            isbacking = true;
            isflying = false;
            StartCoroutine(ExecuteAngle(20 * (UIList.Count - 1 - value) + offset));
            return;
        }
        if (value < 0 && !isrolling && !isbacking)
        {
            for (int i = 0; i < rolluis.Length; i++)
            {
                if (rolluis[i].Index != 4)
                {
                    float startvalue = rolluis[i].Angle;
                    float endvalue = (int)((startvalue + 10) / 20) * 20;
                    offset = endvalue - startvalue;
                    break;
                }
            }
            StopAllCoroutines();
            isbacking = true;
            isflying = false;
            StartCoroutine(ExecuteAngle(-20 * value + offset));
            return;
        }
        // In-range values are stored directly along with their string.
        value = Mathf.Clamp(value, 0, UIList.Count - 1);
        selectedindex = value;

        selectedstr = UIList[selectedindex];
    }
}
