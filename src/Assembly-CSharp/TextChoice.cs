/*
 * Scrolling picker that shows a window of labels over a list padded with an empty string at each
 * end; GetInstance returns whichever instance ran Awake last. SetShow builds textstore, selects
 * the entry matching a given value, fills the labels and shows BGArea. Slide, routed from drag
 * events, moves slideoffset by a speed-weighted amount and converts it into curindex, refreshing
 * the labels and choosedtext when the index changes. SetHide only hides BGArea, and callers read
 * choosedtext.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TextChoice : MonoBehaviour
{
	private static TextChoice _instance;

	public List<Text> choices;

	public List<string> textstore;

	public RectTransform ListArea;

	public GameObject BGArea;

	private float slidespeed;

	[HideInInspector]
	public int curindex;

	public int oldindex;

	public float slideoffset;

	[HideInInspector]
	public string choosedtext;

	public static TextChoice GetInstance()
	{
		return TextChoice._instance;
	}

	private void Awake()
	{
		TextChoice._instance = this;
	}

	public void SetShow(Text t)
	{
		// Numeric list: "" then 1 to 99 then "", which is 101 entries, with only indexes 1 to 99
		// selectable.
		this.textstore = new List<string>();
		this.textstore.Add(string.Empty);
		for (int i = 1; i < 100; i++)
		{
			this.textstore.Add(i + string.Empty);
		}
		this.textstore.Add(string.Empty);
		int index = 0;
		if (!string.IsNullOrEmpty(t.text) && this.textstore.Contains(t.text))
		{
			index = this.textstore.IndexOf(t.text);
		}
		this.curindex = index;
		// Clamping to 1..Count-2 keeps the padding entries from being selected; text not in the
		// list selects index 1.
		this.curindex = Mathf.Clamp(this.curindex, 1, this.textstore.Count - 2);
		this.oldindex = this.curindex;
		this.choosedtext = this.textstore[this.curindex];
		// Each entry spans a third of ListArea's height: index 5 with height 300 gives an offset
		// of 500.
		this.slideoffset = this.curindex * 1f / 3f * this.ListArea.rect.height;
		for (int j = 0; j < this.choices.Count; j++)
		{
			// Label j shows entry curindex + j - 1, so the list starts one entry before the
			// selection; the padding keeps this index in range.
			this.choices[j].text = this.textstore[this.curindex + j - 1];
		}
		this.BGArea.SetActive(true);
	}

	public void SetShow(List<string> textlist, string val)
	{
		int index = 0;
		this.textstore = new List<string>();
		this.textstore.Add(string.Empty);
		// Same layout as the numeric overload, but around the caller's list.
		this.textstore.AddRange(textlist);
		this.textstore.Add(string.Empty);
		if (!string.IsNullOrEmpty(val) && this.textstore.Contains(val))
		{
			index = this.textstore.IndexOf(val);
		}
		this.curindex = index;
		this.curindex = Mathf.Clamp(this.curindex, 1, this.textstore.Count - 2);
		this.oldindex = this.curindex;
		this.choosedtext = this.textstore[this.curindex];
		this.slideoffset = this.curindex * 1f / 3f * this.ListArea.rect.height;
		for (int i = 0; i < this.choices.Count; i++)
		{
			this.choices[i].text = this.textstore[this.curindex + i - 1];
		}
		this.BGArea.SetActive(true);
	}

	public void SetHide()
	{
		this.BGArea.SetActive(false);
	}

	public void Slide(BaseEventData e)
	{
		PointerEventData pointerEventData = (PointerEventData)e;
		this.slidespeed = pointerEventData.delta.y * 1f / Time.deltaTime;
		// Movement grows with the square of the speed: delta.y 2 over 0.02 s is a speed of 100,
		// and the offset changes by 10 × 100 × 0.02 = 20.
		this.slideoffset += Mathf.Abs(this.slidespeed / 10f) * this.slidespeed * Time.deltaTime;
		// Converts the offset back to an entry index: offset 500 with height 300 gives 5.
		this.curindex = (int)(this.slideoffset / this.ListArea.rect.height * 3f);
		this.curindex = Mathf.Clamp(this.curindex, 1, this.textstore.Count - 2);
		// Keeps slideoffset between the first and last selectable entry so it cannot drift past
		// the ends.
		this.slideoffset = Mathf.Clamp(this.slideoffset, 1f / 3f * this.ListArea.rect.height, (this.textstore.Count - 2) / 3f * this.ListArea.rect.height);
		if (this.curindex != this.oldindex)
		{
			for (int i = 0; i < this.choices.Count; i++)
			{
				this.choices[i].text = this.textstore[this.curindex + i - 1];
			}
			this.oldindex = this.curindex;
			this.choosedtext = this.textstore[this.curindex];
		}
	}
}
