// Share pop-up: {message, sharestate}; buttons Choose(1..4) = WeChat, Moments, QQ, Weibo as ShareManager.ShareToPlantform expects, 0 = cancel.
using UnityEngine;
using UnityEngine.UI;

using LitJson;

public class PW_Share : PopWindow 
{
	public Text messagetext;
	public Button wechat;
	public Button moments;
	public Button qq;
	public Button weibo;

	public override void SetShow(JsonData data, PopCallback callback)
	{
		Show (data, callback);
		messagetext.text = data ["message"].ToString ();
		// Moments shares WeChat's availability flag, and a non-interactable Button does not fire
		// its click.
		wechat.interactable = PlantformManager.GetInstance ().WechatPlantform;
		moments.interactable = PlantformManager.GetInstance ().WechatPlantform;
		qq.interactable = PlantformManager.GetInstance ().QQPlantform;
	}
}
