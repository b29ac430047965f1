// Services tested through the host's scenes or their calls: cached remote pictures, the local database, the user profile, sounds.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// xUnit makes a new instance for each test, so the listener and the counter below start unset and
/// at zero in every test.
/// </summary>
public class ServicesTests : HostTest
{
    /// <summary>
    /// Set only by Serve and null in tests that never call it, which is why Dispose uses ?. on it.
    /// </summary>
    HttpListener pictureServer;
    /// <summary>
    /// Counts every request the server accepts, 404s included. The server's pool thread bumps it
    /// with Interlocked while the test thread reads it.
    /// </summary>
    int requests;

    /// <summary>
    /// Closing the listener makes the pending GetContextAsync throw, and the empty catch then ends
    /// the serving loop.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
        pictureServer?.Close();
    }

    // Frames until the downloads have come back (real time passes for the HTTP requests).
    new static void RunUntil(Func<bool> done)
    {
        // The ten-second wall-clock cap means a download that never arrives ends the loop, so the
        // assertions that follow fail instead of hanging the run.
        var clock = Stopwatch.StartNew();
        while (!done() && clock.Elapsed < TimeSpan.FromSeconds(10))
        {
            // One frame per pass lets the engine notice finished requests, and the 1 ms sleep
            // gives the network real time.
            Engine.Step();
            Thread.Sleep(1);
        }
        // A further 0.1 s of frames lets whatever the callback started settle before the test
        // checks state.
        Engine.Run(0.1f);
    }

    // ---- remote pictures with a cache ----

    static readonly byte[] png = new Texture2D(6, 3).EncodeToPNG();

    // A picture server on 127.0.0.1: /avatar.png is a 6x3 PNG, anything else 404. Returns its address.
    string Serve()
    {
        // Binding port 0 on loopback lets the system pick a free port. The probe is stopped so
        // that HttpListener, whose prefix needs a concrete port, can take it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        pictureServer = new HttpListener();
        pictureServer.Prefixes.Add("http://127.0.0.1:" + port + "/");
        pictureServer.Start();
        // Serves one request at a time on a pool thread until the listener is closed.
        Task.Run(async () =>
        {
            try
            {
                while (true)
                {
                    var context = await pictureServer.GetContextAsync();
                    // The count goes up before the path check, so a 404 request also counts; the
                    // picture test waits on this.
                    Interlocked.Increment(ref requests);
                    // Only the path is compared, so a query string on the avatar address would
                    // still be served.
                    if (context.Request.Url.AbsolutePath == "/avatar.png")
                        await context.Response.OutputStream.WriteAsync(png);
                    else
                        context.Response.StatusCode = 404;
                    // Sends the response; for a 404 the body is empty.
                    context.Response.Close();
                }
            }
            catch (Exception) { } // closed
        });
        // Ends with a slash so callers can append a file name directly.
        return "http://127.0.0.1:" + port + "/";
    }

    [Fact]
    public void RequireImageDownloadsReadsTheCacheAndDownloadsAgainAfterTheExpiry()
    {
        Start("Main");
        string url = Serve() + "avatar.png";
        var got = new List<Sprite>();
        var loader = ResourceLoad.GetInstance();

        // With an empty cache this makes one HTTP request, and the picture is written under
        // imagecache as img_ plus the sprite's name, byte for byte.
        loader.requireImage(url, true, got.Add);
        RunUntil(() => got.Count == 1);
        Assert.Equal((6, 3), (got[0].texture.width, got[0].texture.height));
        string file = Path.Combine(Application.persistentDataPath, "imagecache", "img_" + got[0].name);
        Assert.Equal(png, File.ReadAllBytes(file));
        Assert.Equal(1, requests);

        loader.requireImage(url, true, got.Add);
        RunUntil(() => got.Count == 2);
        Assert.Equal(1, requests);
        Assert.Equal(2, output.Count(l => l == "GET file://" + file));

        // three days and a second ago
        var expiry = Json(PlayerPrefs.GetString("expiredata"));
        // expiredata maps sprite names to millisecond times from Global.ComTime. 259201 s is three
        // days (259200 s) plus one, and multiplying by 1000 gives milliseconds, so the entry is
        // just past its life and the next call downloads again.
        expiry[got[0].name] = Global.ComTime() - 259201L * 1000;
        PlayerPrefs.SetString("expiredata", expiry.ToJson());
        loader.requireImage(url, true, got.Add);
        RunUntil(() => got.Count == 3);
        Assert.Equal(2, requests);
        // The refreshed time must be within a minute (60000 ms) of now.
        Assert.True(Global.ComTime() - (long)Json(PlayerPrefs.GetString("expiredata"))[got[0].name] < 60000);

        // a cached file whose time was not kept: downloaded again and its time kept
        PlayerPrefs.SetString("expiredata", "{}");
        loader.requireImage(url, true, got.Add);
        RunUntil(() => got.Count == 4);
        // This is the third download, so results reach 4 and requests go from 2 to 3.
        Assert.Equal((4, 3), (got.Count, requests));
        Assert.True(Json(PlayerPrefs.GetString("expiredata")).Keys.Contains(got[0].name));
    }

    [Fact]
    public void ClearCacheEmptiesTheFolderAndTheSizeIsReported()
    {
        Start("Main");
        var loader = ResourceLoad.GetInstance();
        string dir = Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "imagecache")).FullName;
        File.WriteAllBytes(Path.Combine(dir, "img_a"), new byte[1000000]);
        File.WriteAllBytes(Path.Combine(dir, "img_b"), new byte[500000]);
        File.WriteAllBytes(Path.Combine(dir, "notes"), new byte[700000]);
        // Only img_ files count: 1,000,000 + 500,000 bytes gives 1.5M with one decimal. The
        // 700,000-byte notes file is left out, as the 0.0M after clearing confirms.
        Assert.Equal("1.5M", loader.getCacheFileSize());

        bool cleared = false;
        // The callback has already run when clearCache returns, since no frames are stepped before
        // the check.
        loader.clearCache(() => cleared = true);
        Assert.True(cleared);
        // Only the img_ files are deleted.
        Assert.Equal(new[] { "notes" }, Directory.GetFiles(dir).Select(Path.GetFileName));
        Assert.Equal("0.0M", loader.getCacheFileSize());
    }

    [Fact]
    public void PictureFromUrlShowsTheDownloadOrAResourcesSprite()
    {
        Start("Main");
        string address = Serve();
        Engine.LoadSceneNow("PictureFromUrl");
        var image = Engine.Find("Picture").GetComponent<Image>();
        var url = Engine.Find("Url");

        // Ending the edit on the Url field starts the load. An http address is downloaded, so
        // frames run until the sprite is set.
        Engine.EndEdit(url, address + "avatar.png");
        RunUntil(() => image.sprite != null);
        Assert.Equal(6, image.sprite.texture.width);

        // Text that is not an address is loaded from Resources at once, with no frames needed, and
        // the sprite takes the asset's name.
        Engine.EndEdit(url, "Texture/3");
        Assert.Equal("3", image.sprite.name);

        // a missing picture leaves the Image as it was and caches nothing
        Engine.EndEdit(url, address + "missing.png");
        // The 404 is the second request. Waiting for it shows the failed load leaves both the
        // Image and the cache folder untouched.
        RunUntil(() => requests == 2);
        Assert.Equal("3", image.sprite.name);
        Assert.Single(Directory.GetFiles(Path.Combine(Application.persistentDataPath, "imagecache")));
    }

    // ---- local database ----

    [Fact]
    public void AMissingDatabaseIsCopiedFromStreamingAssetsAndAnExistingOneKept()
    {
        Start("SqliteDB");
        // Runs frames past one second before checking the copy and the log.
        Engine.Run(1.1f);
        string db = Path.Combine(Application.persistentDataPath, "brainpk.db");
        // The persistent copy must equal the streaming asset byte for byte.
        Assert.Equal(File.ReadAllBytes(Path.Combine(Application.streamingAssetsPath, "brainpk.db")), File.ReadAllBytes(db));
        Assert.Contains(output, l => l.StartsWith("SqliteDB: "));
        Assert.DoesNotContain("failed to open db", output);

        // This fresh data folder holds a database made here, so the scene finds an existing file.
        string data = Directory.CreateTempSubdirectory("host-test").FullName;
        db = Path.Combine(data, "brainpk.db");
        // Pooling is off so the file is released when the connection is disposed, before the scene
        // opens it.
        using (var c = new SqliteConnection("Data Source=" + db + ";Pooling=false"))
        {
            c.Open();
            new SqliteCommand("CREATE TABLE scores (id INTEGER)", c).ExecuteNonQuery();
        }
        long size = new FileInfo(db).Length;
        Start("SqliteDB", data);
        // An unchanged length shows the existing file was not replaced by the streaming asset
        // copy.
        Assert.Equal(size, new FileInfo(db).Length);
        Assert.DoesNotContain("failed to open db", output);
    }

    [Fact]
    public void AFileThatIsNotADatabaseIsReported()
    {
        string data = Directory.CreateTempSubdirectory("host-test").FullName;
        // Plain text at the database path makes the open fail, and the scene logs its message.
        File.WriteAllText(Path.Combine(data, "brainpk.db"), "not a database");
        Start("SqliteDB", data);
        Assert.Contains("failed to open db", output);
    }

    // ---- user profile ----

    [Fact]
    public void ServerJsonFillsTheProfile()
    {
        Reset();
        // Three level names; GetUserProperty picks one of them by level.
        PlayerPrefs.SetString("LevelData", "{\"levels\":[{\"name\":\"青铜\"},{\"name\":\"白银\"},{\"name\":\"黄金\"}]}");
        var user = new UserInfoClass();
        // The nickname has spaces around it and an escaped surrogate pair, and the expected
        // profile holds it trimmed and without the pair.
        string info = "\"mailverified\":true,\"nickname\":\" 小明\\ud83d\\ude00 \",\"birthday\":\"2012\",\"age\":\"12\",\"education\":\"primary\","
            + "\"profession\":\"student\",\"language\":\"zh\",\"city\":\"杭州\",\"province\":\"浙江\",\"country\":\"中国\",\"headimguri\":\"\","
            + "\"bgimguri\":\"\",\"mobile\":\"13800000000\",\"updateAt\":\"2016-05-01\"";
        user.GetUserInfomation(Json("{\"guid\":\"u-1\",\"info\":{\"gender\":\"f\"," + info + "}}"));
        // Gender f is read as 女 (and m, further down, as 男). The birthday becomes a year number
        // while the age stays text.
        Assert.Equal(("u-1", "小明", "女", 2012, "12"), (user.guid, user.nickname, user.gender, user.birthday, user.age));
        // The info has no mobile-verified key, so that flag is false; city, province and country
        // fill City, Region and Country.
        Assert.Equal((true, false, "杭州", "浙江", "中国"), (user.mailverified, user.mobileverifed, user.City, user.Region, user.Country));
        user.GetUserInfomation(Json("{\"guid\":\"u-1\",\"info\":{\"gender\":\"m\"," + info + "}}"));
        Assert.Equal("男", user.gender);
        // no birthday: the birth year from the age
        var child = new UserInfoClass();
        // With an empty birthday the year comes from the age: age 9 gives the current year minus
        // 8.
        child.GetUserInfomation(Json("{\"guid\":\"u-2\",\"info\":{\"gender\":\"m\"," + info.Replace("\"birthday\":\"2012\",\"age\":\"12\"", "\"birthday\":\"\",\"age\":\"9\"") + "}}"));
        Assert.Equal((DateTime.Now.Year - 8, "9"), (child.birthday, child.age));
        // neither birthday nor age: the rest is still read
        var unknown = new UserInfoClass();
        unknown.GetUserInfomation(Json("{\"guid\":\"u-3\",\"info\":{\"gender\":\"m\"," + info.Replace("\"birthday\":\"2012\",\"age\":\"12\"", "\"birthday\":\"\",\"age\":\"\"") + "}}"));
        // An empty birthday and age give 0 and "" while City is still read.
        Assert.Equal((0, "", "杭州"), (unknown.birthday, unknown.age, unknown.City));

        // Level 3 selects index 2, the third name. Each prop is divided by 200 and capped at 1:
        // focus 100 → 0.5, speed 50 → 0.25, psolving 200 → 1, calc 300 → 1, memory 20.5 → 0.1025,
        // flexi 0 → 0.
        user.GetUserProperty(Json("{\"level\":3,\"prop\":{\"focus\":100,\"speed\":50,\"psolving\":200,\"flexi\":0,\"calc\":300,\"memory\":20.5}}"));
        Assert.Equal((2, "黄金"), (user.gradenumber, user.grade));
        Assert.Equal(new[] { 0.5f, 0.25f, 1f, 0f, 1f, 0.1025f }, new[] { user.focus, user.speed, user.solve, user.flexi, user.calc, user.memory });

        user.GetUserSetting(Json("{\"music\":true,\"sound\":false,\"physical\":4}"));
        // With no vibration key, vibration is false; physical is copied as given.
        Assert.Equal((true, false, false, 4), (user.music, user.sound, user.vibration, user.physical));
        // recovertime holds the current millisecond time as text.
        Assert.True(Global.ComTime() - long.Parse(user.recovertime) < 60000);
    }

    // ---- sounds, music setting, vibration ----

    static readonly string[] effects = { "Click", "Select", "Ticks", "GameClickR", "GameClickW", "DelayDropSoundPlay", "Vibration" };

    void TapAll(params string[] names)
    {
        foreach (var name in names)
        {
            // Each named object must accept the click. The 0.1 s of frames that follow let delayed
            // sounds be logged before the next tap.
            Assert.True(Engine.Click(Engine.Find(name)));
            Engine.Run(0.1f);
        }
    }

    [Fact]
    public void EffectsPlayWhileSoundIsOnAndTheSavedSettingTurnsThemOff()
    {
        Start("SoundManager");
        output.Clear();
        // With no saved settings every effect plays: GameClickR as right, GameClickW as wrong,
        // DelayDropSoundPlay as pop and Vibration as a vibrate line.
        TapAll(effects);
        // RefreshSetting then starts the looping background music.
        TapAll("RefreshSetting");
        Assert.Equal(new[] { "sound: click", "sound: select", "sound: ticks", "sound: right", "sound: wrong", "sound: pop", "vibrate", "play: bgmusic (loop)" }, output);

        output.Clear();
        PlayerPrefs.SetString("SettingData", "{\"music\":false,\"sound\":false,\"vibration\":false}");
        // Settings are read again only on RefreshSetting, which here stops the music, so the taps
        // after it log nothing.
        TapAll("RefreshSetting");
        TapAll(effects);
        Assert.Equal(new[] { "stop: bgmusic" }, output);

        // a complete AutoSavedData comes before SettingData
        output.Clear();
        // SettingData still says all off, so the music, click and vibrate here come from
        // AutoSavedData.
        PlayerPrefs.SetString("AutoSavedData", "{\"music\":true,\"sound\":true,\"vibration\":true}");
        TapAll("RefreshSetting", "Click", "Vibration");
        Assert.Equal(new[] { "play: bgmusic (loop)", "sound: click", "vibrate" }, output);
    }
}
