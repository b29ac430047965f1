// "Hold on" pop-up: shows {message} until the "HideHodeOnPage" broadcast or 10 s, then closes with result 0.
using UnityEngine;
using UnityEngine.UI;

using LitJson;

public class PW_Hodeon : PopWindow 
{
	public Text messagetext;

	private string owner;

	public override void SetShow(JsonData data, PopCallback callback)
	{
		Show (data, callback);
		messagetext.text = data ["message"].ToString ();
		// The hash code gives each instance its own owner key, which SetHide reuses to unregister.
		owner = "PW_Hodeon" + GetHashCode ();
		BroadcastManager.GetInstance ().register (owner, "HideHodeOnPage", HideHodeOnPage);
		StartCoroutine (AutoClose (10f));
	}

	void HideHodeOnPage(JsonData data)
	{
		Choose (0);
	}

	public override void SetHide(int index)
	{
		// This runs only while the window is open, so a repeated close unregisters once.
		if (used) {
			BroadcastManager.GetInstance ().unregister (owner, "HideHodeOnPage");
		}
		base.SetHide (index);
	}
}
