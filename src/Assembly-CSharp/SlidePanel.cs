/*
 * Horizontal pager whose pages in pagetrans wrap around in a loop, driven by drag events routed to
 * draging and enddrag. Dragging moves every page by the pointer's x delta. Releasing calls Adjust,
 * which picks a snap target from the release speed or from how far the selected page is off
 * centre, and ExecuteDistance glides all pages there. After the glide, the page closest to centre
 * becomes selectindex and its dot in pointcontainer is highlighted. Start lays the pages out one
 * panel width apart.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

// 滑动面板
public class SlidePanel : MonoBehaviour
{
	// 固定配置
	private const float backspeed = 1000;
	/// <summary>
	/// Speeds are in pixels per second: backspeed is the slowest snap glide, and minspeed is the
	/// release speed above which a swipe moves a whole page.
	/// </summary>
	private const float minspeed = 500;

	private RectTransform tran;
	public RectTransform[] pagetrans;
	public int selectindex;
	/// <summary>
	/// Maps each slot in pagetrans to a page index; Start sets it to the identity and nothing else
	/// changes it.
	/// </summary>
	private int[] indexlist;
	public GameObject[] prefabs;
	public PointContainer pointcontainer;

	void Start()
	{
		tran = GetComponent<RectTransform>();
		selectindex = 0;
		indexlist = new int[pagetrans.Length];
		for (int i = 0; i < pagetrans.Length; i++)
		{
			indexlist[i] = i;
			// Page i sits i panel widths to the right, so page 0 starts centred; prefabs must have
			// at least as many entries as pagetrans.
			pagetrans[i].anchoredPosition = new Vector2(tran.rect.width * i, pagetrans[i].anchoredPosition.y);
			pagetrans[i].GetComponent<DynamicPageContainer>().SetNewPage(prefabs[i]);
			if (pagetrans[i].GetComponentInChildren<PageEvent>() != null)
			{
				pagetrans[i].GetComponentInChildren<PageEvent>().DoPageStay();
			}
		}
		pointcontainer.Init(prefabs.Length);
	}

	public void draging(BaseEventData data)
	{
		// Multi-touch drags are ignored so a pinch does not move pages.
		if (Input.touchCount > 1)
		{
			return;
		}
		var pointerdata = (PointerEventData)data;
		Vector2 value = new Vector2(pointerdata.delta.x, 0);
		// Cancels a running snap glide so the finger takes over immediately.
		StopAllCoroutines();
		for (int i = 0; i < pagetrans.Length; i++)
		{
			Move(value, pagetrans[i], i);
		}
	}

	public void enddrag(BaseEventData data)
	{
		var pointerdata = (PointerEventData)data;
		// Converts the last frame's pointer delta into pixels per second for the snap decision.
		Adjust(pointerdata.delta.x / Time.deltaTime);
	}

	private void Move(Vector2 value, RectTransform rt, int index)
	{
		rt.anchoredPosition += value;
		// Keeps pages on a strip from -width to (count-1)·width: with 3 pages of width 100, a page
		// pushed to 210 jumps to -90, and one at -110 jumps to 190.
		if (rt.anchoredPosition.x > tran.rect.width * pagetrans.Length - tran.rect.width)
		{
			rt.anchoredPosition -= new Vector2(tran.rect.width * pagetrans.Length, 0);
		}
		else if (rt.anchoredPosition.x < -tran.rect.width)
		{
			rt.anchoredPosition += new Vector2(tran.rect.width * pagetrans.Length, 0);
		}
	}

	private void Adjust(float speed)
	{
		Vector2 cur = pagetrans[selectindex].anchoredPosition;
		Vector2 aim = Vector2.zero;
		Vector2 targetpos = Vector2.zero;

		// A fast swipe moves the selected page a full width in the swipe direction; otherwise it
		// snaps to -width or +width once it is more than half a width off centre, or back to 0.
		// Example: width 100, speed 200 and cur.x -60 give a target of -100 and an aim of -40.
		if (speed > minspeed)
		{
			targetpos = new Vector2(tran.rect.width, 0);
		}
		else if (speed < -minspeed)
		{
			targetpos = -new Vector2(tran.rect.width, 0);
		}
		else if (cur.x < -tran.rect.width * 0.5f)
		{
			targetpos = -new Vector2(tran.rect.width, 0);
		}
		else if (cur.x > tran.rect.width * 0.5f)
		{
			targetpos = new Vector2(tran.rect.width, 0);
		}

		aim = targetpos - cur;
		// The glide runs at least at backspeed, or faster if the release was faster.
		speed = Mathf.Max(Mathf.Abs(speed), backspeed);
		StartCoroutine(ExecuteDistance(aim, speed));
	}

	private IEnumerator ExecuteDistance(Vector2 value, float speed)
	{
		Vector2 myvalue = Vector2.zero;
		Vector2 offset = Vector2.zero;
		Vector2 curvalue = Vector2.zero;
		// MoveTowards lands exactly on value, so the loop ends after applying exactly the aimed
		// distance in per-frame offsets.
		while (Vector2.Distance(myvalue, value) > 0)
		{
			yield return null;
			curvalue = Vector2.MoveTowards(myvalue, value, speed * Time.deltaTime);
			offset = curvalue - myvalue;
			for (int i = 0; i < pagetrans.Length; i++)
			{
				Move(offset, pagetrans[i], i);
			}
			myvalue += offset;
		}
		// The page within half a width of the centre becomes the selected one.
		for (int i = 0; i < pagetrans.Length; i++)
		{
			if (pagetrans[i].anchoredPosition.x > -tran.rect.width * 0.5f && pagetrans[i].anchoredPosition.x < tran.rect.width * 0.5f)
			{
				SetSelectIndex(indexlist[i]);
				break;
			}
		}
	}

	private void SetSelectIndex(int index)
	{
		selectindex = index;
		pointcontainer.SelectPoint(index);
	}
}
