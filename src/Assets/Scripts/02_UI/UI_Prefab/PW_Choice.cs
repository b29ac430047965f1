/*
 * A two-button choice popup. SetShow fills the message and both button labels from the JSON and
 * keeps that object. SetHide writes the chosen index into that same JSON as result and passes it
 * to the callback.
 */
using UnityEngine;
using UnityEngine.UI;

using LitJson;

public class PW_Choice : PopWindow 
{
	public GameObject Container;

	public Text messagetext;
	public Text positive;//提示
	public Text negative;

	private JsonData popdata;

	public override void SetShow(JsonData data, PopCallback callback)
	{
		key = data ["keyword"].ToString ();
		popdata = data;
		Container.SetActive (true);
		used = true;
		messagetext.text = data ["message"].ToString ();
		positive.text = data ["positive"].ToString ();
		negative.text = data ["negative"].ToString ();
		SetPopCallback (callback);
	}

	public override void SetHide(int index)
	{
		// The used flag makes hiding happen once per show, so a second call does nothing and the
		// callback fires once.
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

	public override void SetHide()
	{
		SetHide (0);
	}

	public override void Choose(int index)
	{
		base.StopAllCoroutines ();
		SetHide (index);
	}

}
