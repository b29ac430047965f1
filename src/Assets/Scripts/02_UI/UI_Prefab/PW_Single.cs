// One-button pop-up: {message, positive}; the button calls Choose.
using UnityEngine;
using UnityEngine.UI;

using LitJson;

public class PW_Single : PopWindow 
{
	public Text messagetext;
	public Text positive;

	public override void SetShow(JsonData data, PopCallback callback)
	{
		Show (data, callback);
		messagetext.text = data ["message"].ToString ();
		// Both message and positive must be present, and the window is already open at this point.
		positive.text = data ["positive"].ToString ();
	}
}
