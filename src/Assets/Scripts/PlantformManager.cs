/*
 * Keeps whether WeChat and QQ are installed, both assumed true from Awake until a JSON status
 * message arrives; PlantformInstalled parses it, updates each flag present and broadcasts the new
 * value so other components can react.
 */
using UnityEngine;
using LitJson;

public class PlantformManager : MonoBehaviour
{
	private static PlantformManager _instance;

	private bool wechatinstalled;

	private bool qqinstalled;

	public static PlantformManager GetInstance ()
	{
		return _instance;
	}

	public bool WechatPlantform {
		get {
			return wechatinstalled;
		}
		set {
			wechatinstalled = value;
		}
	}

	public bool QQPlantform {
		get {
			return qqinstalled;
		}
		set {
			qqinstalled = value;
		}
	}

	void Awake ()
	{
		_instance = this;
		qqinstalled = true;
		wechatinstalled = true;
	}

	/// <summary>
	/// A null or empty message changes nothing, and a key absent from the JSON leaves that flag as
	/// it was.
	/// </summary>
	private void PlantformInstalled (string msg)
	{
		Utils.print (LogLevel.DEBUG, "\tPlantformInstalled: {0}", msg);
		if (!string.IsNullOrEmpty (msg)) {
			JsonData json = JsonMapper.ToObject (msg);
			if (json.Keys.Contains ("wechat")) {
				wechatinstalled = (bool)json ["wechat"];
				BroadcastManager.GetInstance ().BroadCast ("WeChatInstalled", new JsonData (wechatinstalled));
			}
			if (json.Keys.Contains ("qq")) {
				qqinstalled = (bool)json ["qq"];
				BroadcastManager.GetInstance ().BroadCast ("QQInstalled", new JsonData (qqinstalled));
			}
		}
	}
}
