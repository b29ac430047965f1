// The project's missing notification pop-up (gaps.md §1.3): {message, spacetime in .NET ticks} with "N分钟前"-style age, closes after 2 s with result 0.
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

using LitJson;

public class PW_Notification : PopWindow 
{
	public GameObject Container;

	public Text messagetext;
	public Text timetext;

	private JsonData popdata;

	public override void SetShow(JsonData data, PopCallback callback)
	{
		key = data ["keyword"].ToString ();
		popdata = data;
		Container.SetActive (true);
		used = true;
		messagetext.text = data ["message"].ToString ();

		long tlong = (DateTime.Now.Ticks - (long)data ["spacetime"]) / 10000000;
		string time = string.Empty;
		if (tlong < 10) {
			time = "刚刚";
		} else if (tlong < 60) {
			time = tlong + "秒钟前";
		} else if (tlong < 600) {
			time = tlong / 60 + "分钟前";
		} else if (tlong < 3600) {
			time = tlong / 600 + "0分钟前";
		} else if (tlong < 86400) {
			time = tlong / 3600 + "小时前";
		} else {
			time = tlong / 86400 + "天前";
		}
		timetext.text = time;

		SetPopCallback (callback);
		StartCoroutine (AutoClose (2f));
	}

	IEnumerator AutoClose(float t)
	{
		yield return new WaitForSeconds (t);
		SetHide (0);
	}

	public override void SetHide(int index)
	{
		if (used) {
			Container.SetActive (false);
			used = false;

			popdata ["result"] = index;
			JsonData data = popdata;

			key = string.Empty;
			popdata = new JsonData ();
			onPop (data);
		}
	}
}
