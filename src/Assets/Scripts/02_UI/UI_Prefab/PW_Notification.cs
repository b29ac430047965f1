// Notification pop-up: {message, spacetime: its age in .NET ticks} with "N分钟前"-style age, closes after 2 s with result 0.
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

		// Ticks become seconds at 10,000,000 per second, so 1,500,000,000 ticks is 150 s, shown as
		// 2分钟前.
		long seconds = (long)data ["spacetime"] / 10000000;
		string time = string.Empty;
		if (seconds < 10) {
			time = "刚刚";
		} else if (seconds < 60) {
			time = seconds + "秒钟前";
		} else if (seconds < 600) {
			time = seconds / 60 + "分钟前";
		} else if (seconds < 3600) {
			// From 10 minutes on, the age rounds down to tens: 1500 s shows as 20分钟前.
			time = seconds / 600 + "0分钟前";
		} else if (seconds < 86400) {
			time = seconds / 3600 + "小时前";
		} else {
			time = seconds / 86400 + "天前";
		}
		timetext.text = time;

		StartCoroutine (AutoClose (2f));
	}
}
