/*
 * A popup that shows a user's card on the same show and hide cycle as the choice popup. SetShow
 * reads the user under message.ext.info to fill the portrait, nickname and a line of gender plus
 * region, and shows message.content as the text. When negative is empty it falls back to a single
 * full-width button. SetHide stores the chosen index as result and hands the kept JSON to the
 * callback once.
 */
using UnityEngine;
using UnityEngine.UI;

using LitJson;

public class PW_Friend : PopWindow 
{
	public GameObject Container;
	
	public Text messagetext;
	public Text positive;//提示
	public Text negative;
	public PictureFromUrl portrait;
	public Text nickname;
	public Text grade;
	public GameObject split;
	public RectTransform leftbutton;
	
	private JsonData popdata;
	
	public override void SetShow(JsonData data, PopCallback callback)
	{
		key = data ["keyword"].ToString ();
		popdata = data;
		Container.SetActive (true);
		used = true;

		JsonData user = data ["message"] ["ext"] ["info"];
		// The portrait is loaded only when its component exists, is enabled and its object is
		// active.
		if (portrait != null && portrait.enabled == true && portrait.gameObject.activeSelf == true) {
			portrait.SetPicture (user["headimguri"].ToString());
		}

		nickname.text = Global.StringToUTF32 (user ["nickname"].ToString ());

		string gender = user ["gender"].ToString ();
		// Codes 0, 1 and 2 map to labels; any other value is shown as it is.
		if (gender.Equals ("0")) {
			gender = "未知";
		} else if (gender.Equals ("1")) {
			gender = "男";
		} else if (gender.Equals ("2")) {
			gender = "女";
		}
		string province = user ["province"].ToString ();
		// An empty province falls back to country, then to a fixed unknown label, so the region
		// part is never blank.
		if (string.IsNullOrEmpty (province)) {
			province = user ["country"].ToString ();
		}
		if (string.IsNullOrEmpty (province)) {
			province = "未知";
		}
		gender = gender + " " + province;
		grade.text = gender;

		messagetext.text = data ["message"] ["content"].ToString ();
		positive.text = data["positive"].ToString();
		negative.text = data["negative"].ToString();

		// With no negative text, the divider and second label are hidden and the left button
		// stretches to the full width; otherwise it takes the left half.
		if (string.IsNullOrEmpty (data ["negative"].ToString ())) {
			split.SetActive (false);
			negative.enabled = false;
			leftbutton.anchorMax = Vector2.one;
		} else {
			split.SetActive (true);
			negative.enabled = true;
			leftbutton.anchorMax = new Vector2 (0.5f, 1);
		}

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
