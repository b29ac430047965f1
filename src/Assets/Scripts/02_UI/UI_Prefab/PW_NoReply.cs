// The project's missing message pop-up without buttons (gaps.md §1.3): shows {message}, closes itself after 2 s with result 0.
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using LitJson;

public class PW_NoReply : PopWindow 
{
	public GameObject Container;

	public Text messagetext;

	private JsonData popdata;

	public override void SetShow(JsonData data, PopCallback callback)
	{
		key = data ["keyword"].ToString ();
		popdata = data;
		Container.SetActive (true);
		used = true;
		messagetext.text = data ["message"].ToString ();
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
