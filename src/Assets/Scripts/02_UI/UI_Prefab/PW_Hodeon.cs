// The project's missing "hold on" pop-up (gaps.md §1.3): shows {message} until the "HideHodeOnPage" broadcast or 10 s, then closes with result 0.
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using LitJson;

public class PW_Hodeon : PopWindow 
{
	public GameObject Container;

	public Text messagetext;

	private JsonData popdata;

	private string owner;

	public override void SetShow(JsonData data, PopCallback callback)
	{
		key = data ["keyword"].ToString ();
		popdata = data;
		Container.SetActive (true);
		used = true;
		messagetext.text = data ["message"].ToString ();
		SetPopCallback (callback);
		owner = "PW_Hodeon" + GetHashCode ();
		BroadcastManager.GetInstance ().register (owner, "HideHodeOnPage", HideHodeOnPage);
		StartCoroutine (AutoClose (10f));
	}

	void HideHodeOnPage(JsonData data)
	{
		Choose (0);
	}

	IEnumerator AutoClose(float t)
	{
		yield return new WaitForSeconds (t);
		SetHide (0);
	}

	public override void SetHide(int index)
	{
		if (used) {
			BroadcastManager.GetInstance ().unregister (owner, "HideHodeOnPage");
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
