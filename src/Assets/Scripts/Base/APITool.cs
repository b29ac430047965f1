/*
 * Wraps the game's server endpoints in one Unity component. Each public wrapper packs its
 * arguments into a LitJson object and passes it, with an APIType, to StartAPI. StartAPI starts the
 * Process coroutine, which builds the URL from the host and the endpoint's entry in apiMap. It
 * posts the fields as a WWWForm together with the stored access token and the app version, then
 * waits frame by frame up to the timeout. Finished responses go to the caller's DataCallback as
 * raw text, while HTTP errors and timeouts go to one shared error handler instead. A successful
 * Login stores the returned access token, and later requests carry it; while the host is empty
 * every wrapper does nothing.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using LitJson;

public class APITool : MonoBehaviour
{
    //! API 列表
    public enum APIType
    {
        /// <summary>
        /// Numbering starts at 1 and each later member takes the next value. Members are keys into
        /// apiMap, so a new member needs a matching entry added in Awake, or Process throws when it
        /// indexes the map.
        /// </summary>
        Login = 1,
        Logout,
        Register,
        Hasuser,
        Searchuser,
        Getinvitecode,
        Searchuserbycode,
        Requestfriendbycode,
        Userinfo,
        Updateuserinfo,
        Updateuserpwd,
        Resetuserpwd,
        Userproperty,
        Messagedata,
        Updatemessage,
        Cleanmessage,
        Frienddata,
        Removefriend,
        Requestfriend,
        Approvefriend,
        Ranklist,
        Personalrank,
        Requestfriendpk,
        Uploaddata,
        Uploadheadimage,
        Sendpklog,
        Getpksummary,
        Getpkchallenge,
        Getpkchallengecount,
        Maxscore,
        Getquestion,
        Getusersettings,
        Setusersettings,
        Levelinfo,
        Gameinfo,
        Gamestatistic,
        Getuserprop, // cache user profile
        Oauthwechat,
        Oauthqq,
        Oauthweibo, 
        Pushnotification,
        CreatShare,
        PKRoom,
        CheckVersion,
        Gettips,
        Getsharetips,  
        Gettrainingsuggestion,
        Getsurveylist,
        Submitsurvey,
        Push,
        Getuserinboxunread,
        Getuserinbox,
        Getuserinboxmsg,
        Senduserinboxmsg,
        Deluserinbox,
        Deluserinboxmsg,
        Readuserinboxmsg,
        Updateassessmentdata,
    };

    /// <summary>
    /// Write-only. Process reads the field on every waiting frame, so a new value also applies to
    /// requests that are already waiting.
    /// </summary>
    public float TimeOut { set { timeout = value; } }
    /// <summary>
    /// Receives the raw response text and a token. Calls routed through StartAPI get
    /// Utils.getToken() taken when the response arrives, while direct StartThread callers get back
    /// the token they passed in.
    /// </summary>
    public delegate void DataCallback(string data, long token);
    /// <summary>
    /// Shared by all requests: this one handler receives HTTP errors and timeouts from every
    /// endpoint, and it is given only the error text, not which call failed.
    /// </summary>
    public ErrorCallback _error_callback;
    public delegate void ErrorCallback(string error);

    /// <summary>
    /// Seconds to wait for a response before it is reported as "timeout".
    /// </summary>
    private float timeout = 6f;
    /// <summary>
    /// Set in Awake to the most recently awakened instance; it stays null until then.
    /// </summary>
    private static APITool _instance = null;
    /// <summary>
    /// Maps each endpoint either to a relative path placed after /api/ or to a full http address
    /// that is used as is.
    /// </summary>
    private Dictionary<APIType, string> apiMap = new Dictionary<APIType, string>();

    /// <summary>
    /// Serialized so the host can be set in the inspector. While it is empty, every wrapper returns
    /// without sending anything.
    /// </summary>
    [SerializeField]
    private string _host = string.Empty;
    /// <summary>
    /// Holds the access token. It is empty until Login succeeds or SetCookie is called, and it is
    /// sent as the accesstoken field of every form.
    /// </summary>
    private string _cookie = string.Empty;
    
    public APITool()
    { }

    /// <summary>
    /// Returns the instance registered in Awake and never creates one.
    /// </summary>
    public static APITool GetInstance()
    {
        return _instance;
    }

    void Awake()
    {
        // Keeps the object, and with it any request coroutines still running, alive across scene
        // loads.
        DontDestroyOnLoad(this);
        _instance = this;

        // Dictionary.Add throws on a duplicate key, so each endpoint may appear only once.
        apiMap.Add(APIType.Register, "signup");
        apiMap.Add(APIType.Login, "signin");
        apiMap.Add(APIType.Logout, "signout");
        apiMap.Add(APIType.Hasuser, "hasuser");
        apiMap.Add(APIType.Searchuser, "searchuserone");
        apiMap.Add(APIType.Getinvitecode, "getinvitecode");
        apiMap.Add(APIType.Searchuserbycode, "searchuserbycode");
        apiMap.Add(APIType.Requestfriendbycode, "requestfriendbycode");
        apiMap.Add(APIType.Userinfo, "userinfo");
        apiMap.Add(APIType.Updateuserinfo, "updateuserinfo");
        apiMap.Add(APIType.Updateuserpwd, "updateuserpwd");
        apiMap.Add(APIType.Resetuserpwd, "resetuserpwd");
        apiMap.Add(APIType.Userproperty, "userproperty");
        apiMap.Add(APIType.Messagedata, "messages");
        apiMap.Add(APIType.Updatemessage, "updatemessage");
        apiMap.Add(APIType.Cleanmessage, "cleanmessage");
        apiMap.Add(APIType.Frienddata, "friends");
        apiMap.Add(APIType.Removefriend, "removefriend");
        apiMap.Add(APIType.Requestfriend, "requestfriend");
        apiMap.Add(APIType.Approvefriend, "approvefriend");
        apiMap.Add(APIType.Ranklist, "ranklist");
        apiMap.Add(APIType.Personalrank, "rank");
        apiMap.Add(APIType.Requestfriendpk, "requestfriendpk");
        apiMap.Add(APIType.Uploaddata, "uploaddata");
        apiMap.Add(APIType.Uploadheadimage, "uploadAvatar");
        apiMap.Add(APIType.Sendpklog, "sendpklog");
        apiMap.Add(APIType.Getpksummary, "getpksummary");
        apiMap.Add(APIType.Getpkchallenge, "getpkchallenge");
        apiMap.Add(APIType.Getpkchallengecount, "getpkchallengecount");
        apiMap.Add(APIType.Maxscore, "maxscore");
        apiMap.Add(APIType.Getquestion, "getquestion");
        apiMap.Add(APIType.Getusersettings, "getusersettings");
        apiMap.Add(APIType.Setusersettings, "setusersettings");
        apiMap.Add(APIType.Levelinfo, "levelinfo");
        apiMap.Add(APIType.Gameinfo, "games");
        apiMap.Add(APIType.Gamestatistic, "gamerank");
        apiMap.Add(APIType.Getuserprop, "getuserprop");
        apiMap.Add(APIType.Oauthwechat, "oauthwechat");
        apiMap.Add(APIType.Oauthqq, "oauthqq");
        apiMap.Add(APIType.Oauthweibo, "oauthweibo");
        // This entry is already an absolute address, so Process uses it as it stands instead of
        // combining it with the host.
        apiMap.Add(APIType.Pushnotification, "http://push.service.example/brainpk");
        apiMap.Add(APIType.CreatShare, "createshare");
        apiMap.Add(APIType.PKRoom, "pkroom");
        apiMap.Add(APIType.CheckVersion, "checkversion");
        apiMap.Add(APIType.Gettips, "gettips");
        apiMap.Add(APIType.Getsharetips, "getsharetips");       
        apiMap.Add(APIType.Gettrainingsuggestion, "gettrainingsuggestion");
        apiMap.Add(APIType.Getsurveylist, "getsurveylist");
        apiMap.Add(APIType.Submitsurvey, "submitsurvey");
        apiMap.Add(APIType.Push, "notify");
        apiMap.Add(APIType.Getuserinboxunread, "getuserinboxunread");
        apiMap.Add(APIType.Getuserinbox, "getuserinbox");
        apiMap.Add(APIType.Getuserinboxmsg, "getuserinboxmsg");
        apiMap.Add(APIType.Senduserinboxmsg, "senduserinboxmsg");
        apiMap.Add(APIType.Deluserinbox, "deluserinbox");
        apiMap.Add(APIType.Deluserinboxmsg, "deluserinboxmsg");
        apiMap.Add(APIType.Readuserinboxmsg, "readuserinboxmsg");
        apiMap.Add(APIType.Updateassessmentdata, "uploadcognitivedata");
    }

    /// <summary>
    /// Replaces any earlier handler, because only one handler is kept.
    /// </summary>
    public void SetErrorCallback(ErrorCallback callback) {
        _error_callback = callback;
    }

    /// <summary>
    /// When no handler is set, the error is dropped without any other notice.
    /// </summary>
    private void onError(string error) {
        if (_error_callback != null) {
            _error_callback(error);
        }
    }


    //! 登录
    public void Login(string username, string password, DataCallback callback)
    {
        // The early return invokes neither the data callback nor the error callback, so a caller
        // waiting on its callback gets no reply while the host is empty; every wrapper below
        // shares this guard.
        if (isEmptyHost())
        {
            return;
        }

        JsonData data = new JsonData();
        data["username"] = username;
        data["password"] = password;

        // StartAPI treats Login specially and stores the access token from a successful reply.
        StartAPI(APIType.Login, data, callback);
    }
    //! 退出登录
    public void Logout(string username, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        JsonData data = new JsonData();
        data["username"] = username;

        StartAPI(APIType.Logout, data, callback);
    }

    //! 注册
    public void Register(JsonData data, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        // The caller's object is sent as it is, and each of its top-level keys becomes one form
        // field.
        StartAPI(APIType.Register, data, callback);
    }

    //! 检查用户是否存在
    public void Hasuser(string username, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        JsonData data = new JsonData();
        data["username"] = username;

        StartAPI(APIType.Hasuser, data, callback);
    }

    //! 搜索用户
    public void Searchuser(string username, string friendname, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        JsonData data = new JsonData();
        data["username"] = username;
        // The name being searched for goes under "name", while the caller's own name goes under
        // "username".
        data["name"] = friendname;

        StartAPI(APIType.Searchuser, data, callback);
    }

    //! 获取用户好友邀请码
    public void GetInviteCode(string username, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        JsonData data = new JsonData();
        data["username"] = username;

        StartAPI(APIType.Getinvitecode, data, callback);

    }

    //! 根据邀请码搜索用户
    public void SearchUserByCode(string username, string friendcode, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        JsonData data = new JsonData();
        data["username"] = username;
        data["code"] = friendcode;

        StartAPI(APIType.Searchuserbycode, data, callback);
    }

    //! 根据好友邀请码请求添加好友
    public void RequestFriendByCode(string username, string friendcode, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        JsonData data = new JsonData();
        data["username"] = username;
        data["code"] = friendcode;

        StartAPI(APIType.Requestfriendbycode, data, callback);
    }


    //! 更新用户信息
    public void Updateuserinfo(JsonData data, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        StartAPI(APIType.Updateuserinfo, data, callback);
    }

    //! 更改用户密码
    public void Updateuserpwd(string username, string password, string newpassword, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        JsonData data = new JsonData();
        data["username"] = username;
        data["password"] = password;
        data["newpassword"] = newpassword;

        StartAPI(APIType.Updateuserpwd, data, callback);
    }

    //! 重置用户密码
    public void Resetuserpwd(string username, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        JsonData data = new JsonData();
        data["username"] = username;

        StartAPI(APIType.Resetuserpwd, data, callback);
    }


    //! 获取用户资料
    public void Userinfo(string username, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        JsonData data = new JsonData();
        data["username"] = username;

        StartAPI(APIType.Userinfo, data, callback);
    }

    //! 获取用户附加信息
    public void Userproperty(string username, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        JsonData data = new JsonData();
        data["username"] = username;

        StartAPI(APIType.Userproperty, data, callback);
    }

    //! 获取系统发送的信息
    public void Messagedata(string username, DataCallback callback, int offset = 0, int limit = 10)
    {
        if (isEmptyHost())
        {
            return;
        }

        JsonData data = new JsonData();
        data["username"] = username;
        // offset and limit page through the list. With the defaults, the first 10 entries are
        // requested, offset 0 and limit 10.
        data["offset"] = offset;
        data["limit"] = limit;

        StartAPI(APIType.Messagedata, data, callback);
    }

    //! 历史记录
    public void Updatemessage(JsonData data, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        StartAPI(APIType.Updatemessage, data, callback);
    }

    //! 删除消息
    public void Cleanmessage(JsonData data, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        StartAPI(APIType.Cleanmessage, data, callback);
    }


    //! 获取好友列表
    public void Frienddata(string username, int offset, int limit, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        JsonData data = new JsonData();
        data["username"] = username;
        data["offset"] = offset;
        data["limit"] = limit;

        StartAPI(APIType.Frienddata, data, callback);
    }

    //! 删除好友
    public void Removefriend(string username, string friendguid, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        JsonData data = new JsonData();
        data["username"] = username;
        data["friend_guid"] = friendguid;

        StartAPI(APIType.Removefriend, data, callback);
    }

    //! 添加好友
    public void Requestfriend(string username, string friendguid, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        JsonData data = new JsonData();
        data["username"] = username;
        data["friend_guid"] = friendguid;

        StartAPI(APIType.Requestfriend, data, callback);
    }

    //! 同意添加好友
    public void Approvefriend(string username, string friendguid, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        JsonData data = new JsonData();
        data["username"] = username;
        data["friend_guid"] = friendguid;

        StartAPI(APIType.Approvefriend, data, callback);
    }

    //! 获取排行榜
    public void Ranklist(string username, string guid, int count, int dir, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        JsonData data = new JsonData();
        data["username"] = username;
        data["guid"] = guid;
        data["count"] = count;
        // The dir argument is sent under the key "sort".
        data["sort"] = dir;

        StartAPI(APIType.Ranklist, data, callback);
    }

    //! 个人在某个榜单中的排名
    public void PersonalRank(string username, string guid, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        JsonData data = new JsonData();
        data["username"] = username;
        data["guid"] = guid;

        StartAPI(APIType.Personalrank, data, callback);
    }

    public void Requestfriendpk(string username, string friendguid, string pktoken, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        JsonData data = new JsonData();
        data["username"] = username;
        data["friend_guid"] = friendguid;
        data["pktoken"] = pktoken;

        StartAPI(APIType.Requestfriendpk, data, callback);
    }

    //! 上传测试数据
    public void Uploaddata(string username, JsonData uploaddata, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        JsonData data = new JsonData();
        data["username"] = username;
        // Turned into JSON text first because Hashtable2Form sends each top-level value through
        // ToString. The server receives the whole upload as a single "json" field.
        data["json"] = uploaddata.ToJson();

        StartAPI(APIType.Uploaddata, data, callback);
    }

    //! 上传头像
    public void Uploadheadimage(string username, JsonData uploaddata, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        // Writes username into the caller's own object, so that object still holds the key after
        // the call returns.
        uploaddata["username"] = username;

        StartAPI(APIType.Uploadheadimage, uploaddata, callback);
    }

    //! 上传PK报告数据
    public void SendPKLog(JsonData data, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        StartAPI(APIType.Sendpklog, data, callback);
    }

    //! 获得PK概要
    public void GetPKSummary(JsonData data, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        StartAPI(APIType.Getpksummary, data, callback);
    }

    //! 获取PK挑战列表
    public void GetPKChallenge(JsonData data, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        StartAPI(APIType.Getpkchallenge, data, callback);
    }

    //! 获取PK挑战计数
    public void GetPKChallengeCount(JsonData data, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        StartAPI(APIType.Getpkchallengecount, data, callback);
    }

    //! 获得用户最大分数
    public void GetMaxScore(string username, string gmid, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        JsonData data = new JsonData();
        data["username"] = username;
        data["gmid"] = gmid;

        StartAPI(APIType.Maxscore, data, callback);
    }

    //! 获取题库
    public void GetQuestion(string username, string gmid, int level, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        JsonData data = new JsonData();
        data["username"] = username;
        data["gmid"] = gmid;
        // The level travels as text like every other form field, so level 3 is sent as "3".
        data["level"] = level.ToString();

        StartAPI(APIType.Getquestion, data, callback);
    }

    //! 获取用户设置
    public void Getusersettings(string username, string key, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        JsonData data = new JsonData();
        data["username"] = username;
        data["key"] = key;

        StartAPI(APIType.Getusersettings, data, callback);
    }

    //! 设置用户设置
    public void Setusersettings(string username, string key, JsonData settings, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        JsonData data = new JsonData();
        data["username"] = username;
        data["key"] = key;
        // As in Uploaddata, the settings object is flattened to JSON text, here under the key
        // "data".
        data["data"] = settings.ToJson();

        StartAPI(APIType.Setusersettings, data, callback);
    }

    //! 获取等级信息
    public void Levelinfo(string username, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        JsonData data = new JsonData();
        data["username"] = username;

        StartAPI(APIType.Levelinfo, data, callback);
    }


    /// <summary>
    /// 获取游戏训练列表
    /// </summary>
    public void Gameinfo(string username, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        JsonData data = new JsonData();
        data["username"] = username;

        StartAPI(APIType.Gameinfo, data, callback);
    }

    /// <summary>
    /// Uses the Gamestatistic type, whose endpoint path is gamerank.
    /// </summary>
    public void GameRank(JsonData data, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        StartAPI(APIType.Gamestatistic, data, callback);
    }

    //! 获取用户缓存信息
    public void Getuserprop(string username, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        JsonData data = new JsonData();
        data["username"] = username;

        StartAPI(APIType.Getuserprop, data, callback);
    }

    //! 微信登录
    public void Oauthwechat(JsonData data, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        StartAPI(APIType.Oauthwechat, data, callback);
    }

    //! QQ登录
    public void Oauthqq(JsonData data, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        StartAPI(APIType.Oauthqq, data, callback);
    }

    //! 微博登录
    public void Oauthweibo(JsonData data, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        StartAPI(APIType.Oauthweibo, data, callback);
    }

    //! 推送通知
    public void Pushnotification(JsonData data, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        // The map entry for this type is an absolute address. The host only gates the call here
        // and does not become part of the URL.
        StartAPI(APIType.Pushnotification, data, callback);
    }

    //! 好友分享（获取分享链接）
    public void CreatShare(JsonData data, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        StartAPI(APIType.CreatShare, data, callback);
    }

    //! 获取PK房间信息
    public void GetPKRoom(string username, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        JsonData data = new JsonData();
        data["username"] = username;

        StartAPI(APIType.PKRoom, data, callback);
    }

    //！ 检查版本更新
    public void CheckVersion(DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        // An empty object: the form then carries only the accesstoken and version fields.
        JsonData data = new JsonData();
      
        StartAPI(APIType.CheckVersion, data, callback);
    }

    //！ 获取TIP
    public void GetTips(DataCallback callback) {
        if (isEmptyHost()) {
            return;
        }

        JsonData data = new JsonData();

        StartAPI(APIType.Gettips, data, callback);
    }

    //！ 获取邀请TIP
    public void GetShareTips(DataCallback callback) {
        if (isEmptyHost()) {
            return;
        }

        JsonData data = new JsonData();

        StartAPI(APIType.Getsharetips, data, callback);
    }

    //! 获取训练建议
    public void GetTrainingSuggestion(string username, string type, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        JsonData data = new JsonData();
        data["username"] = username;
        data["type"] = type;

        StartAPI(APIType.Gettrainingsuggestion, data, callback);
    }

    //!获取问卷调查
    public void GetSurveyList(DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        JsonData data = new JsonData();

        StartAPI(APIType.Getsurveylist, data, callback);
    }

    //提交问卷结果
    public void SubmitSurvey(JsonData data, DataCallback callback)
    {
        if (isEmptyHost())
        {
            return;
        }

        StartAPI(APIType.Submitsurvey, data, callback);
    }

    //! Push
    public void Push(JsonData data, DataCallback callback) {
        if (isEmptyHost()) {
            return;
        }

        StartAPI(APIType.Push, data, callback);
    }

    //! 获取未读收件箱数量
    public void GetUserInboxUnread(string username, DataCallback callback) {
        if (isEmptyHost()) {
            return;
        }

        JsonData data = new JsonData();
        data["username"] = username;

        StartAPI(APIType.Getuserinboxunread, data, callback);
    }

    //! 获取收件箱列表
    public void GetUserInbox(JsonData data, DataCallback callback) {
        if (isEmptyHost()) {
            return;
        }

        StartAPI(APIType.Getuserinbox, data, callback);
    }

    //! 获取收件箱消息
    public void GetUserInboxMsg(JsonData data, DataCallback callback) {
        if (isEmptyHost()) {
            return;
        }

        StartAPI(APIType.Getuserinboxmsg, data, callback);
    }

    //! 发送收件箱消息
    public void SendUserInboxMsg(JsonData data, DataCallback callback) {
        if (isEmptyHost()) {
            return;
        }

        StartAPI(APIType.Senduserinboxmsg, data, callback);
    }

    //! 删除某个收件箱
    public void DelUserInbox(JsonData data, DataCallback callback) {
        if (isEmptyHost()) {
            return;
        }

        StartAPI(APIType.Deluserinbox, data, callback);
    }

    //! 删除收件箱消息
    public void DelUserInboxMsg(JsonData data, DataCallback callback) {
        if (isEmptyHost()) {
            return;
        }

        StartAPI(APIType.Deluserinboxmsg, data, callback);
    }

    //! 读消息
    public void ReadUserInboxMsg(JsonData data, DataCallback callback) {
        if (isEmptyHost()) {
            return;
        }

        StartAPI(APIType.Readuserinboxmsg, data, callback);
    }

    //! 上传测试评估数据
    public void UploadAssessmentData(JsonData data, DataCallback callback) {
        if (isEmptyHost()) {
            return;
        }

        StartAPI(APIType.Updateassessmentdata, data, callback);
    }

    public string GetHost()
    {
        return _host;
    }
    /// <summary>
    /// A non-empty value enables every wrapper. Process adds the scheme, and for Debug builds a
    /// dev2. prefix, so the value here is a bare host name.
    /// </summary>
    public void SetHost(string host)
    {
        _host = host;
    }

    private bool isEmptyHost()
    {
        // Checked at the start of every wrapper before any request is built.
        return _host == string.Empty;
    }

    /// <summary>
    /// Lets a stored token be put back without calling Login; every form built after this carries
    /// it.
    /// </summary>
    public void SetCookie(string cookie)
    {
        _cookie = cookie;
    }

    public string GetCookie()
    {
        return _cookie;
    }

    private void StartAPI(APIType type, JsonData data, DataCallback callback)
    {
        // Login gets its own response handler, while every other type simply forwards the
        // response.
        if (type == APIType.Login)
        {
            StartThread(APIType.Login, _host, data, 0, (string response, long token) =>
            {
                // The login reply is parsed as JSON with an integer "error" field. Only error 0
                // leads to storing result.accesstoken.
                JsonData json = Utils.JSONToJsonData(response);
                int err = (int)json["error"];
                if (err == 0)
                {
                    // From here on, Hashtable2Form sends this token with every request. Calls
                    // started before this point have already gone out with the previous token.
                    _cookie = (string)json["result"]["accesstoken"];
                    // Only the fact that a token arrived is logged, not its value.
                    Utils.print(LogLevel.DEBUG, "accesstoken received");
                }
                if (callback != null)
                {
                    // The callback gets a fresh Utils.getToken() rather than the 0 that was passed
                    // to StartThread.
                    callback(response, Utils.getToken());
                }
            });
        }
        else
        {
            StartThread(type, _host, data, 0, (string response, long token) =>
            {
                if (callback != null)
                {
                    callback(response, Utils.getToken());
                }
            });
        }
    }

    public void StartThread(APIType type, string uri, 
                            JsonData data, long token, DataCallback callback)
    {
        // Runs Process as a coroutine on this component, so it advances once per frame and stops
        // if the object is destroyed or deactivated.
        StartCoroutine(Process(type, uri, data, token, callback));
    }

    WWWForm Hashtable2Form(JsonData data)
    {
        WWWForm postData = new WWWForm();

        // These two fields are added before the caller's keys, on every request, whatever the data
        // contains.
        postData.AddField("accesstoken", _cookie);
        postData.AddField("version", Global.GetVersion());
        // Each top-level key becomes one text field and nested objects are not expanded. That is
        // why wrappers pass ToJson() text for structured payloads.
        foreach (string key in data.Keys)
        {
            postData.AddField(key, data[key].ToString());
        }

        return postData;
    }

    public IEnumerator Process(APIType type, string uri, JsonData data, long token, DataCallback callback)
    {
        string url = string.Empty;
        // Entries that start with http are used unchanged, which is how Pushnotification bypasses
        // the host.
        if (apiMap[type].ToLower().StartsWith("http"))
        {
            url = apiMap[type];  
        }
        else if (Global.Target.Equals(Global.BuildTarget.Debug))
        {
            url = "http://dev2." + uri + "/api/" + apiMap[type];
        }
        else if (Global.Target.Equals(Global.BuildTarget.Release))
        {
            url = "https://" + uri + "/api/" + apiMap[type];
        }

        // Logs only the URL and the field names, never the field values.
        Utils.print(LogLevel.DEBUG, "{0} -> {1}", url, string.Join(",", new List<string>(data.Keys).ToArray()));

        WWWForm form = Hashtable2Form(data);

        // Supplying a form makes this a POST request.
        WWW www = new WWW(url, form);
        float elapsed = 0f;
        // Polls once per frame. elapsed grows by Time.deltaTime, which is scaled game time; with
        // the default 6 seconds at 60 frames per second, this waits about 360 frames.
        while (elapsed <= timeout && !www.isDone)
        {
            elapsed += Time.deltaTime;
            yield return null;
        }

        // Errors are checked first and go only to the error handler, so the data callback does not
        // run for them.
        if(www.error != null) {
            Utils.print(LogLevel.WARNING, "Http Error: {0}", www.error);
            onError(www.error);
            // Ends the coroutine so that nothing below runs.
            yield break;
        }

        // Reached with no error set: isDone true means a response arrived, while false means the
        // loop ran out of time.
        if (www.isDone)
        {
            if (callback != null)
            {
                // The text is passed on unparsed, so callers read the server's own error fields
                // themselves, as the Login handler does.
                callback(www.text, token);
                // Login replies are not echoed, which keeps the access token out of the debug log.
                if (type != APIType.Login)
                {
                    Utils.print(LogLevel.DEBUG, "APIText : {0}", www.text);
                }
            }
        }
        else
        {
            Utils.print(LogLevel.WARNING, "Http Error: timeout");
            // A timeout is reported through the same handler as HTTP errors, with the string
            // "timeout" as its text.
            onError("timeout");
            yield break;
        }

    }
}
