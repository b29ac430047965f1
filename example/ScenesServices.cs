// The host's scenes for the services: a picture on an Image and the picture cache (ResourceLoad comes from "Main"), the local
// database, the sound manager, saving a result to files, the user profile.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void RegisterServices()
    {
        Engine.RegisterScene("PictureFromUrl", BuildPictureFromUrl);
        Engine.RegisterScene("SqliteDB", BuildSqliteDB);
        Engine.RegisterScene("SoundManager", BuildSoundManager);
        Engine.RegisterScene("SaveAssessmentResult", BuildSaveAssessmentResult);
        Engine.RegisterScene("UserInfoClass", BuildUserInfoClass);
    }

    // An Image with PictureFromUrl; what is typed into Url (an http address or a Resources path) goes to SetPicture.
    // Buttons for the cache's clear and size, as their missing settings screen would call them; the size shown in CacheSize.
    static void BuildPictureFromUrl()
    {
        var canvas = Node("Canvas", null).transform;
        var picture = Add<PictureFromUrl>(Img("Picture", canvas).gameObject);
        Add<InputField>(Node("Url", canvas)).onEndEdit.AddPersistentListener(picture, "SetPicture");
        var size = Txt("CacheSize", canvas);
        Btn("getCacheFileSize", canvas, null, null).onClick.AddListener(() => size.text = ResourceLoad.GetInstance().getCacheFileSize());
        Btn("clearCache", canvas, null, null).onClick.AddListener(() => ResourceLoad.GetInstance().clearCache(() => size.text = ResourceLoad.GetInstance().getCacheFileSize()));
    }

    // A field whose typed result JSON goes to SaveData for subject S01 and PALTest: the .txt and the .csv under the data folder.
    static void BuildSaveAssessmentResult()
    {
        var canvas = Node("Canvas", null).transform;
        var save = Add<SaveAssessmentResult>(new GameObject("SaveAssessmentResult"));
        Add<InputField>(Node("Result", canvas)).onEndEdit.AddListener(json => save.SaveData("S01", "PALTest", LitJson.JsonMapper.ToObject(json)));
    }

    // A field whose typed server JSON ({"guid":…,"info":{…}}) goes to GetUserInfomation, a Text for each field it fills.
    static void BuildUserInfoClass()
    {
        var canvas = Node("Canvas", null).transform;
        var user = new UserInfoClass();
        string[] fields = { "guid", "mailverified", "mobileverifed", "nickname", "gender", "birthday", "age", "education", "profession",
            "Language", "City", "Region", "Country", "headimguri", "bgimguri", "mobile", "updateAt" };
        var texts = System.Array.ConvertAll(fields, field => Txt(field, canvas));
        Add<InputField>(Node("UserInfo", canvas)).onEndEdit.AddListener(json =>
        {
            user.GetUserInfomation(LitJson.JsonMapper.ToObject(json));
            for (int i = 0; i < fields.Length; i++) texts[i].text = typeof(UserInfoClass).GetField(fields[i]).GetValue(user).ToString();
        });
    }

    // The database bootstrap as on the phone the app ships for, so the copy goes under persistentDataPath.
    static void BuildSqliteDB()
    {
        Global.SystemType = Global.SysType.OS_ANDROID;
        Add<SqliteDB>(new GameObject("SqliteDB")).dbName = "brainpk.db";
    }

    // The sound manager with its clips, and buttons wired to its handlers.
    static void BuildSoundManager()
    {
        var canvas = Node("Canvas", null).transform;
        var sm = Add<SoundManager>(new GameObject("SoundManager"));
        sm.BGMusic = Clip("bgmusic");
        sm.ClickEffect = Clip("click");
        sm.SelectEffect = Clip("select");
        sm.TicksEffect = Clip("ticks");
        sm.PopEffect = Clip("pop");
        sm.ClickRight = Clip("right");
        sm.ClickWrong = Clip("wrong");
        foreach (string method in new[] { "Click", "Select", "Ticks", "GameClickR", "GameClickW", "Vibration", "RefreshSetting" })
            Btn(method, canvas, sm, method);
        Btn("DelayDropSoundPlay", canvas, sm, "DelayDropSoundPlay", 0.5f);
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };
}
