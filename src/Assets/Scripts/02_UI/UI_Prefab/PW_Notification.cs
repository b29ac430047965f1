// The project's missing notification pop-up: {message, spacetime: its age in .NET ticks} with "N分钟前"-style age, closes after 2 s with result 0.
using UnityEngine;
using UnityEngine.UI;

using LitJson;

public class PW_Notification : PopWindow 
{
	public Text messagetext;
	public Text timetext;

	public override void SetShow(JsonData data, PopCallback callback)
	{
		Show (data, callback);
		messagetext.text = data ["message"].ToString ();

		long tlong = (long)data ["spacetime"] / 10000000;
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

		StartCoroutine (AutoClose (2f));
	}
}
