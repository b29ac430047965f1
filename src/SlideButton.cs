/*
 * Animates a toggle switch made of a round knob over two stacked capsules: the back capsule
 * carries the on or off colour, the inset middle capsule scales, and the knob slides between the
 * two ends. Start lays out all three rects from this object's size and shows the initial state
 * without animation. SetState makes the same jump later, while Click flips the state and runs
 * timed coroutines. Each part-animation lasts two thirds of the 0.2 s time, and the on and off
 * sequences stagger them by a third, so a full change takes about that time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SlideButton : MonoBehaviour
{


    #region 公共组件
    public RectTransform circleicon;
    public Image midcapsule;
    public Image backcapsule;
    #endregion

    /// <summary>
    /// scale_on is never assigned here, so it stays 0: turning on shrinks the middle capsule to
    /// nothing and leaves the coloured back capsule showing.
    /// </summary>
    private float scale_on;
    private Vector2 pos_on;

    public bool state;

    Color32 color_on = new Color32(255,105,80,255);
    Color32 color_off = new Color32(229, 229, 229, 255);
    Vector2 pos_off;
    float scale_off = 1;
    /// <summary>
    /// Inset in pixels; Start replaces the default 4 with Global.dp2px(2).
    /// </summary>
    float offset = 4;
    float time = 0.2f;
    RectTransform tran;

    // Use this for initialization
    void Start()
    {
        offset = Global.dp2px(2);
        tran = GetComponent<RectTransform>();
        // The knob is a square slightly larger than the short side, and its centre stops half that
        // side in from each end; for a 100x40 switch the knob is 40 + 3*offset wide and rests at x
        // = 30 when on and -30 when off.
        float minsize = Mathf.Min(tran.rect.width, tran.rect.height);
        circleicon.anchorMax = new Vector2(0.5f, 0.5f);
        circleicon.anchorMin = new Vector2(0.5f, 0.5f);
        circleicon.pivot = new Vector2(0.5f, 0.5f);
        circleicon.sizeDelta = new Vector2(minsize + offset * 3, minsize + offset * 3);
        pos_on = new Vector2(tran.rect.width / 2 - minsize / 2, 0);
        pos_off = new Vector2(-tran.rect.width / 2 + minsize / 2, 0);

        RectTransform mrt = midcapsule.GetComponent<RectTransform>();
        mrt.anchorMax = new Vector2(1, 1);
        mrt.anchorMin = new Vector2(0, 0);
        mrt.pivot = new Vector2(0.5f, 0.5f);
        // The middle capsule covers the switch inset by offset on every side, while the back
        // capsule fills it exactly.
        mrt.offsetMax = new Vector2(-offset, -offset);
        mrt.offsetMin = new Vector2(offset, offset);
        RectTransform rt = backcapsule.GetComponent<RectTransform>();
        rt.anchorMax = new Vector2(1, 1);
        rt.anchorMin = new Vector2(0, 0);
        rt.pivot = new Vector2(0.5f, 0.5f);
        rt.offsetMax = Vector2.zero;
        rt.offsetMin = Vector2.zero;

        if (state)
        {
            circleicon.anchoredPosition = pos_on;
            mrt.localScale = Vector3.one * scale_on;
            backcapsule.color = color_on;
        }
        else
        {
            circleicon.anchoredPosition = pos_off;
            mrt.localScale = Vector3.one * scale_off;
            backcapsule.color = color_off;
        }
    }

    /// <summary>
    /// Jumps straight to the given state without animating, writing the same three values Start
    /// uses.
    /// </summary>
    public void SetState(bool b)
    {
        state = b;
        RectTransform crt = circleicon.GetComponent<RectTransform>();
        RectTransform mrt = midcapsule.GetComponent<RectTransform>();
        if (state)
        {
            crt.anchoredPosition = pos_on;
            mrt.localScale = Vector3.one * scale_on;
            backcapsule.color = color_on;
        }
        else
        {
            crt.anchoredPosition = pos_off;
            mrt.localScale = Vector3.one * scale_off;
            backcapsule.color = color_off;
        }
    }

    public void Click()
    {
        state = !state;
        // Stopping all coroutines also stops the Move, Scale and ChangeColor runs of a previous
        // toggle, so the new animations start from wherever those left off.
        StopAllCoroutines();
        if (state)
        {
            StartCoroutine(TurnOn());
        }
        else
        {
            StartCoroutine(TurnOff());
        }
    }

    /// <summary>
    /// Turning on scales the middle capsule first and, a third of the time later, slides the knob
    /// and changes colour; TurnOff runs the same parts in reverse order.
    /// </summary>
    private IEnumerator TurnOn()
    {
        StartCoroutine(Scale(Vector3.one * scale_on));
        yield return new WaitForSeconds(time / 3);
        StartCoroutine(Move(pos_on));
        StartCoroutine(ChangeColor(color_on));
    }

    private IEnumerator TurnOff()
    {
        StartCoroutine(Move(pos_off));
        StartCoroutine(ChangeColor(color_off));
        yield return new WaitForSeconds(time / 3);
        StartCoroutine(Scale(Vector3.one * scale_off));
    }

    private IEnumerator Move(Vector2 pos)
    {
        RectTransform crt = circleicon.GetComponent<RectTransform>();
        bool finish = false;
        // Speed is distance over two thirds of time: for 60 px and time 0.2 it is 60 * 3 / 2 / 0.2
        // = 450 px/s, covering 60 px in about 0.133 s.
        float xs = (pos.x - crt.anchoredPosition.x) / time / 2 * 3f;
        float ys = (pos.y - crt.anchoredPosition.y) / time / 2 * 3f;
        float pasttime = 0;
        Vector2 newpos = crt.anchoredPosition;
        while (!finish)
        {
            yield return null;
            pasttime += Time.deltaTime;
            // Once two thirds of time have passed, the final frame puts the knob exactly on pos,
            // absorbing frame-timing error.
            if (pasttime < time * 2 / 3)
            {
                newpos = new Vector2(crt.anchoredPosition.x + xs * Time.deltaTime, crt.anchoredPosition.y + ys * Time.deltaTime);
            }
            else
            {
                newpos = pos;
                finish = true;
            }
            crt.anchoredPosition = newpos;
        }
    }

    private IEnumerator ChangeColor(Color32 col)
    {
        bool finish = false;
        // Color32 channels are bytes, so dividing by 255 brings the target into Color's 0..1 range
        // before the per-second rate is taken, with the same two-thirds timing and final snap as
        // Move.
        float rs = (col.r * 1f / 255 - backcapsule.color.r) / time * 3 / 2f;
        float gs = (col.g * 1f / 255 - backcapsule.color.g) / time * 3 / 2f;
        float bs = (col.b * 1f / 255 - backcapsule.color.b) / time * 3 / 2f;
        float qs = (col.a * 1f / 255 - backcapsule.color.a) / time * 3 / 2f;
        float pasttime = 0;
        Color newcol = backcapsule.color;
        while (!finish)
        {
            yield return null;
            pasttime += Time.deltaTime;
            if (pasttime < time * 2 / 3)
            {
                newcol = new Color(backcapsule.color.r + rs * Time.deltaTime, backcapsule.color.g + gs * Time.deltaTime, backcapsule.color.b + bs * Time.deltaTime, backcapsule.color.a + qs * Time.deltaTime);
            }
            else
            {
                newcol = new Color(col.r * 1f / 255,col.g * 1f / 255,col.b * 1f / 255,col.a * 1f / 255);
                finish = true;
            }
            backcapsule.color = newcol;
        }
    }

    private IEnumerator Scale(Vector3 val)
    {
        RectTransform mrt = midcapsule.GetComponent<RectTransform>();
        bool finish = false;
        // Same rate and final snap as Move, applied to all three axes of the middle capsule's
        // scale.
        float xs = (val.x - mrt.localScale.x) / time / 2 * 3;
        float ys = (val.y - mrt.localScale.y) / time / 2 * 3;
        float zs = (val.z - mrt.localScale.z) / time / 2 * 3;
        float pasttime = 0;
        Vector3 newscale = mrt.localScale;
        while (!finish)
        {
            yield return null;
            pasttime += Time.deltaTime;
            if (pasttime < time * 2 / 3)
            {
                newscale = new Vector3(mrt.localScale.x + xs * Time.deltaTime, mrt.localScale.y + ys * Time.deltaTime, mrt.localScale.z + zs * Time.deltaTime);
            }
            else
            {
                newscale = val;
                finish = true;
            }
            mrt.localScale = newscale;
        }
    }
}
