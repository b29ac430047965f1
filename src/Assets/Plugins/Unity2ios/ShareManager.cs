/*
 * Wraps the ShareSDK component on the same GameObject as a singleton. Awake caches the component
 * and hooks its result callbacks to this class's private handlers; the public methods forward
 * authorize, user-info and share requests and log any exception instead of rethrowing it. Results
 * come back later through the handlers: a successful authorization chains into GetUserInfo and
 * GetCredential, and every share result ends with a "ShareCallback" broadcast.
 */
using UnityEngine;
using System;
using System.Collections;
using cn.sharesdk.unity3d;
using LitJson;

public class ShareManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake. GetInstance returns null before that Awake has run, and a later instance
	/// replaces an earlier one.
	/// </summary>
	private static ShareManager _instance = null;

	public static ShareManager GetInstance()
	{
		return _instance;
	}

	public ShareSDK ssdk;

	private bool authorwechat = false;
	private bool authorqq = false;
	private bool authorweibo = false;

	void Awake()
	{
		_instance = this;
		// Needs a ShareSDK component on this same GameObject; without one ssdk is null and the
		// handler assignments below throw.
		ssdk = this.gameObject.GetComponent<ShareSDK>();
		
		// The handlers are hooked here, before any request can be made, so every SDK result
		// reaches this object.
		ssdk.authHandler = AuthResultHandler;
		ssdk.shareHandler = ShareResultHandler;
		ssdk.showUserHandler = GetUserInfoResultHandler;
		ssdk.getFriendsHandler = GetFriendsResultHandler;
		ssdk.followFriendHandler = FollowFriendResultHandler;
	}

	public void Authorize(cn.sharesdk.unity3d.PlatformType platform)
	{
		try 
		{
			ssdk.Authorize(platform);
		}catch(Exception e)
		{
			Utils.print(LogLevel.EXCEPTION, "Authorize failed : {0}", e.ToString());
		}
	}

	public void GetUserInfo(cn.sharesdk.unity3d.PlatformType platform)
	{
		try
		{
			ssdk.GetUserInfo(platform);
		}catch(Exception e)
		{
			Utils.print(LogLevel.EXCEPTION, "GetUserInfo failed : {0}", e.ToString());
		}
	}

	public void GetCredential(cn.sharesdk.unity3d.PlatformType platform)
	{
		// Reads the stored auth info synchronously, with no callback. The reqID passed on is the
		// last id returned by ShareToPlantform, or 0 if nothing has been shared yet.
		Hashtable authInfo = ssdk.GetAuthInfo(platform);
		GetTokenResultHandler(reqID, platform, authInfo);
	}	
	
	int reqID;
	/// <summary>
	/// plantformmode 1 to 4 selects WeChat, WeChatMoments, QZone or SinaWeibo. Any other value
	/// shares nothing and leaves reqID unchanged, but the popup below still opens.
	/// </summary>
	public void ShareToPlantform(int plantformmode, ShareContent content)
	{
		try 
		{
			switch(plantformmode)
			{
			case 1:
				reqID = ssdk.ShareContent(PlatformType.WeChat, content);
				break;
			case 2:
				reqID = ssdk.ShareContent(PlatformType.WeChatMoments, content);
				break;
			case 3:
				reqID = ssdk.ShareContent(PlatformType.QZone, content);
				break;
			case 4:
				reqID = ssdk.ShareContent(PlatformType.SinaWeibo, content);
				break;
			}

			// Opened only after a dispatch that did not throw; an exception skips it and is only
			// logged.
			PopupManager.GetInstance().PopupHodeOnPage("正在跳转…");

		}catch(Exception e)
		{
			Utils.print(LogLevel.EXCEPTION, "Share failed : {0}", e.ToString());
		}
	}

	void AuthResultHandler (int reqID, ResponseState state, PlatformType type, Hashtable result) 
	{
		// On success the user-info request and the credential read both run for the same platform.
		if (state == ResponseState.Success) 
		{
			Utils.print(LogLevel.DEBUG, "授权成功:{0}", type);
			GetUserInfo(type);
			GetCredential(type);
		}
		else if (state == ResponseState.Fail || state == ResponseState.Cancel) 
		{
			Utils.print(LogLevel.DEBUG, "授权失败:{0}", type);
			if (result != null)
			{
				foreach (string key in result.Keys)
				{
					Utils.print(LogLevel.DEBUG, "key:{0} --> value:{1}", key, result[key]);
				}
			}

			// The hold-on popup is hidden only on failure or cancel.
			PopupManager.GetInstance().HideHodeOnPage(new JsonData());
		}

		// All three flags are reset after every auth result, whatever its state.
		authorwechat = false;
		authorqq = false;
		authorweibo = false;
	}

	void GetUserInfoResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result) 
	{
		if (state == ResponseState.Success) 
		{
			Utils.print(LogLevel.DEBUG, "获取第三方用户信息：成功 {0}", MiniJSON.jsonEncode(result));
		}
		else if (state == ResponseState.Fail || state == ResponseState.Cancel) 
		{
			Utils.print(LogLevel.DEBUG, "获取第三方用户信息：失败{0}", type);
			if (result != null)
			{
				foreach (string key in result.Keys)
				{
					Utils.print(LogLevel.DEBUG, "key:{0} --> value:{1}", key, result[key]);
				}
			}
		}
	}

	void ShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
	{
		if (state == ResponseState.Success) 
		{
			Utils.print(LogLevel.DEBUG, "share result :成功,{0}", MiniJSON.jsonEncode(result));
			int longlat = UnityEngine.Random.Range(0, 1000);
			PopupManager.GetInstance().PopupMessage("ShareResult", "分享成功");
		}
		else if (state == ResponseState.Fail || state == ResponseState.Cancel) 
		{
			Utils.print(LogLevel.DEBUG, "share result :失败,平台类型:{0}", type);
			if (result != null)
			{
				foreach (string key in result.Keys)
				{
					// Array values are logged element by element, with the index appended to the
					// key: a key "err" holding two elements logs "err0" and "err1".
					if(result[key].GetType().IsArray)
					{
						Utils.print(LogLevel.DEBUG, "keys count :{0}", ((Array)result[key]).Length);

						for(int i = 0; i < ((Array)result[key]).Length; i++)
						{
							Utils.print(LogLevel.DEBUG, "key:{0} --> value:{1}", key + i, ((Array)result[key]).GetValue(i));
						}
					}
					else
					{
						Utils.print(LogLevel.DEBUG, "key:{0} --> value:{1}", key, result[key]);
					}

				}
			}
		}

		// Broadcast after every share result, success or not, with an empty payload.
		BroadcastManager.GetInstance().BroadCast("ShareCallback", new JsonData());
	}

	void GetFriendsResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
	{

	}

	void FollowFriendResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
	{
		
	}

	void GetTokenResultHandler(int reqID, PlatformType type, Hashtable credential)
	{
		Utils.print(LogLevel.DEBUG, "获取用户token成功 : {0}", type);
	}
}
