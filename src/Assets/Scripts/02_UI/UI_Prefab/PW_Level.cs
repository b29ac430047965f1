// Grade-change pop-up: message.ext {levelChange, lastLevel, currLevel} → title and the two grade icons.
using UnityEngine;
using UnityEngine.UI;

using LitJson;

public class PW_Level : PopWindow 
{
	public Text title;
	public Image lastlevel;
	public Image currentlevel;

	public override void SetShow(JsonData data, PopCallback callback)
	{
		Show (data, callback);

		JsonData ext = data ["message"] ["ext"];
		// Any other levelChange leaves the title text unchanged.
		if ((int)ext ["levelChange"] == 1) {
			title.text = "恭喜您升级啦";
		} else if ((int)ext ["levelChange"] == -1) {
			title.text = "很遗憾，您降级了";
		}
		// Levels shift down by one: level 3 loads GradeIcons/g02, and level 0 or below loads g00.
		int lastlv = Mathf.Max ((int)ext ["lastLevel"] - 1, 0);
		int currlv = Mathf.Max ((int)ext ["currLevel"] - 1, 0);
		lastlevel.sprite = Global.LoadSprite ("GradeIcons/g" + lastlv.ToString ("D2"));
		currentlevel.sprite = Global.LoadSprite ("GradeIcons/g" + currlv.ToString ("D2"));

	}
}
