// The project's missing one-button pop-up (gaps.md §1.3): {message, positive}; the button calls Choose.
using UnityEngine;
using UnityEngine.UI;

using LitJson;

public class PW_Single : PopWindow 
{
	public GameObject Container;

	public Text messagetext;
	public Text positive;

	private JsonData popdata;

	public override void SetShow(JsonData data, PopCallback callback)
	{
		key = data ["keyword"].ToString ();
		popdata = data;
		Container.SetActive (true);
		used = true;
		messagetext.text = data ["message"].ToString ();
		positive.text = data ["positive"].ToString ();
		SetPopCallback (callback);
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
