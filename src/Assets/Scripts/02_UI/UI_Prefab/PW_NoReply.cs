// Message pop-up without buttons: shows {message}, closes itself after 2 s with result 0.
using UnityEngine;
using UnityEngine.UI;

using LitJson;

public class PW_NoReply : PopWindow 
{
	public Text messagetext;

	public override void SetShow(JsonData data, PopCallback callback)
	{
		Show (data, callback);
		messagetext.text = data ["message"].ToString ();
		// With no buttons, only this timer or a HidePopWin broadcast closes it.
		StartCoroutine (AutoClose (2f));
	}
}
