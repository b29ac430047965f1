// Share a result from the test scene's result panel, sign-in and installed apps, save a result to files.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using cn.sharesdk.unity3d;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>
/// Records broadcasts in heard and reads the files the share layer writes to the persistent data
/// folder.
/// </summary>
public class SharingTests : HostTest
{
    readonly List<string> heard = new List<string>();

    /// <summary>
    /// Reads a file from the persistent data folder line by line.
    /// </summary>
    static string[] Lines(string file) => File.ReadAllLines(Path.Combine(Application.persistentDataPath, file));

    // ---- share a result ----

    [Fact]
    public void TheShareButtonShotsTheScreenAndWeChatOrWeiboShareIt()
    {
        Reset();
        Engine.RegisterScene("BaseTest", () => Scenes.TestScene<AssessmentTest>("BaseTest")); // the base flow: straight to the result panel
        Engine.LoadSceneNow("BaseTest");
        Engine.Run(0.1f);
        // ShareCallback is what closes the hold-on pop-up, so recording it shows how many shares
        // finished.
        BroadcastManager.GetInstance().register("test", "ShareCallback", d => heard.Add("ShareCallback"));
        var sheet = AssessmentShareController.GetInstance().BG;
        string picture = Application.persistentDataPath + "/sharepicture.png";

        Tap("ShareButton");
        Assert.True(sheet.activeSelf);
        // The screenshot is saved before any platform is chosen, and its first bytes are the PNG
        // signature.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(picture).Take(4));
        Tap("ShareCancel");
        Assert.False(sheet.activeSelf);
        // Cancelling hides the sheet and sends nothing.
        Assert.DoesNotContain(output, l => l.StartsWith("share"));

        Tap("ShareButton");
        Tap("ShareWeChat");
        Assert.False(sheet.activeSelf);
        // Each share writes a numbered sharesdk-share file, here the first. It holds the platform,
        // text, title, url and image path, and the image is the screenshot saved above.
        Assert.Equal(new[] { "platform: WeChat", "text: 测试结果", "title: BrainEV评估结果", "url: http://www.velbenix.example/", "image: " + picture },
            Lines("sharesdk-share-1.txt"));
        Assert.Equal("分享成功", Open<PW_NoReply>().messagetext.text);
        // the "redirecting" hold-on pop-up was shown and ShareCallback closed it
        var hold = Engine.AllObjects().Select(g => g.GetComponent<PW_Hodeon>()).Single(w => w != null);
        Assert.Equal(("正在跳转…", false), (hold.messagetext.text, hold.used));
        Assert.Equal(new[] { "ShareCallback" }, heard);

        Tap("ShareButton");
        Tap("ShareWeibo");
        // The second share writes file 2, and for this platform the url is appended to the text.
        Assert.Equal(new[] { "platform: SinaWeibo", "text: 测试结果 http://www.velbenix.example/" }, Lines("sharesdk-share-2.txt").Take(2));
        // One ShareCallback arrives per finished share.
        Assert.Equal(2, heard.Count);
        Assert.DoesNotContain(output, l => l.StartsWith("exception"));
    }

    // ---- sign-in and installed apps ----

    [Fact]
    public void SignInFailsIntoItsHandlersAndAnAppMessageTurnsWeChatOff()
    {
        Start("ASTTest");
        var share = ShareManager.GetInstance();
        PopupManager.GetInstance().PopupHodeOnPage("登录中…");
        Assert.NotNull(Open<PW_Hodeon>());

        // the stand-in has no account: Authorize answers Fail, which closes the hold-on pop-up
        share.Authorize(PlatformType.WeChat);
        share.GetUserInfo(PlatformType.SinaWeibo);
        share.GetCredential(PlatformType.QQ);
        Engine.Run(0.1f);
        // The failed Authorize closed the hold-on pop-up.
        Assert.Null(Open<PW_Hodeon>());
        Assert.Contains("授权失败:WeChat", output);
        Assert.Contains("获取第三方用户信息：失败SinaWeibo", output);
        Assert.Equal(2, output.Count(l => l == "key:error_msg --> value:no account is signed in"));
        Assert.Contains("获取用户token成功 : QQ", output);

        BroadcastManager.GetInstance().register("test", "WeChatInstalled", d => heard.Add("WeChatInstalled=" + (bool)d));
        // The message names only wechat, so the QQ flag keeps its true value; the wechat flag
        // turns false and is broadcast as WeChatInstalled.
        Engine.Find("PlantformManager").SendMessage("PlantformInstalled", "{\"wechat\":false}");
        Assert.Equal(new[] { "WeChatInstalled=False" }, heard);
        Assert.Equal((false, true), (PlantformManager.GetInstance().WechatPlantform, PlantformManager.GetInstance().QQPlantform));

        PopupManager.GetInstance().PopupShareWindow("share", "测试结果", "0");
        var w = Open<PW_Share>();
        // The share window reads these flags: both wechat buttons are disabled while qq stays
        // enabled.
        Assert.Equal((false, false, true), (w.wechat.interactable, w.moments.interactable, w.qq.interactable));
    }

    // ---- save a result to files ----

    [Fact]
    public void SaveDataWritesTheJsonAndATableOfItsLeafKeys()
    {
        Reset();
        // a PAL upload: two blocks of two answers each
        string json = "{\"assessmentid\":\"1005\",\"answerlist\":[{\"block\":1,\"question\":[{\"pos\":3,\"correct\":1},{\"pos\":5,\"correct\":0}]},"
            + "{\"block\":2,\"question\":[{\"pos\":1,\"correct\":1},{\"pos\":2,\"correct\":1}]}],\"gender\":\"female\",\"age\":2012,\"score\":60}";
        new GameObject("Save").AddComponent<SaveAssessmentResult>().SaveData("S01", "PALTest", JsonMapper.ToObject(json));

        // The file names hold the user, the test and a further part, and Single asserts there is
        // one file of each kind.
        string Saved(string ext) => Directory.GetFiles(Application.persistentDataPath, "S01_PALTest_*." + ext).Single();
        // The .txt file holds the JSON as given.
        Assert.Equal(json, File.ReadAllText(Saved("txt")).Trim());
        // The header lists the leaf keys in first-seen order, and each question gets a row. A
        // value is written only on the row where it first appears in its object, so block 2 shows
        // once and gender, age and score appear only on the first row. Strings are quoted and
        // numbers are not.
        Assert.Equal(new[]
        {
            "assessmentid,block,pos,correct,gender,age,score",
            "\"1005\",1,3,1,\"female\",2012,60",
            ",,5,0,,,",
            ",2,1,1,,,",
            ",,2,1,,,",
        }, File.ReadAllLines(Saved("csv")));
    }
}
