/*
 * Drives the share popup. Start loads the three platform icons and sizes the labels, then hides
 * both WeChat options when the WeChat client is not valid on the device. Select turns a platform
 * pick into a "Share" broadcast and then hides the panel. Awake stores the instance in a static
 * field, so other scripts can call Show, for example after taking a screenshot.
 */
using UnityEngine;
using UnityEngine.UI;

using cn.sharesdk.unity3d;
using LitJson;

public class AssessmentShareController : MonoBehaviour 
{
	private static AssessmentShareController _instance;

	public Image sharewechat;
	public Image sharewechatcircles;
	public Image shareweibo;

	public Text textwechat;
	public Text textwechatcircles;
	public Text textweibo;
	public Text textcancle;

	public GameObject BG;

	public static AssessmentShareController GetInstance() //获得单例
	{
		return _instance;
	}

	void Awake()
	{
		_instance = this;

	}

	// Use this for initialization
	void Start () 
	{
		sharewechat.sprite = Global.LoadSprite("Assessment/wechat");
		sharewechatcircles.sprite = Global.LoadSprite("Assessment/wechatcircles");
		shareweibo.sprite = Global.LoadSprite("Assessment/weibo");

		textwechat.fontSize = (int)Global.dp2px(15);
		textwechatcircles.fontSize = (int)Global.dp2px(15);
		textweibo.fontSize = (int)Global.dp2px(15);
		textcancle.fontSize = (int)Global.dp2px(18);

		// 过滤掉没有安装微信的用户，可以隐藏掉微信和朋友圈
		bool wechat = ShareManager.GetInstance().ssdk.IsClientValid (PlatformType.WeChat);
		// Both the WeChat icons and their labels follow the same check, so the popup never shows a
		// WeChat label without its icon.
		sharewechat.gameObject.SetActive (wechat);
		sharewechatcircles.gameObject.SetActive (wechat);
		textwechat.gameObject.SetActive (wechat);
		textwechatcircles.gameObject.SetActive (wechat);
	}

	public void Select(int platform)
	{
		JsonData data = new JsonData();
		// The result field carries the platform id passed in by the button, and the broadcast goes
		// out before the panel hides.
		data ["result"] = platform;
		data ["message"] = "测试结果";
		BroadcastManager.GetInstance().BroadCast("Share", data);
		Hide();
	}

	public void Show()
	{
		BG.SetActive (true);
	}

	public void Hide()
	{
		BG.SetActive (false);
	}
}
