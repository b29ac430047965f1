// The host's scenes for the services: a picture on an Image (ResourceLoad comes from "Main"), the local database, the sound manager.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void RegisterServices()
    {
        Engine.RegisterScene("PictureFromUrl", BuildPictureFromUrl);
        Engine.RegisterScene("SqliteDB", BuildSqliteDB);
        Engine.RegisterScene("SoundManager", BuildSoundManager);
    }

    // An Image with PictureFromUrl; what is typed into Url (an http address or a Resources path) goes to SetPicture.
    static void BuildPictureFromUrl()
    {
        var canvas = Node("Canvas", null).transform;
        var picture = Add<PictureFromUrl>(Img("Picture", canvas).gameObject);
        Add<InputField>(Node("Url", canvas)).onEndEdit.AddPersistentListener(picture, "SetPicture");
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
