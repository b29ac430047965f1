// The host: sets up the engine stand-in, starts the first scene and runs the commands read from standard input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
    static readonly Vector2 center = new Vector2(540, 960);

    public static void Main(string[] args)
    {
        string first = "Main", data = "run";
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--seed") UnityEngine.Random.InitState(int.Parse(args[++i]));
            else if (args[i] == "--data") data = args[++i];
            else first = args[i];
        }
        // Application.dataPath defaults to <repo>/src/Assets, the repo found from the current or the program's directory.
        Application.persistentDataPath = Directory.CreateDirectory(data).FullName;
        Screen.width = 1080;
        Screen.height = 1920;
        Screen.dpi = 320;
        Engine.Output = line => Console.WriteLine("> " + line);

        // The API server stand-in on a free port; "Main" builds APITool, which is pointed at it.
        using var server = new ApiServer { Log = line => Console.WriteLine("> " + line) };
        server.Start();

        Scenes.Register();
        var printer = new ScreenPrinter();
        Engine.LoadSceneNow(first);
        if (APITool.GetInstance() != null) APITool.GetInstance().SetHost("localhost:" + server.Port);
        Engine.Run(0.1f);
        printer.Print();

        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("$ " + line);
            try { Run(line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries)); }
            catch (Exception e) when (e is FormatException or ArgumentException or IndexOutOfRangeException)
            {
                Console.WriteLine("error: bad command '" + line + "'");
            }
            printer.Print();
        }
    }

    static void Run(string[] words)
    {
        string rest = words.Length > 1 ? words[1] : "";
        if (words[0] == "wait")
        {
            Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture));
            return;
        }
        if (words[0] == "key") Engine.PressKey(Enum.Parse<KeyCode>(rest));
        else if (words[0] == "scene") Engine.LoadSceneNow(rest);
        else if (words[0] == "drag" || words[0] == "type" || words[0] == "send")
        {
            var parts = rest.Split(' ', words[0] == "type" ? 2 : 3);
            var go = Find(parts[0]);
            if (go == null) return;
            if (words[0] == "type") Engine.EndEdit(go, parts.Length > 1 ? parts[1] : "");
            // NAME METHOD TEXT: the native side's UnitySendMessage
            else if (words[0] == "send") Engine.Guard(() => go.SendMessage(parts[1], parts[2]));
            else Drag(go, new Vector2(Number(parts[1]), Number(parts[2])));
        }
        else if (words[0] == "tap" || words[0] == "down" || words[0] == "up")
        {
            // NAME, or NAME X Y: at that screen position (else the centre); a tap at a position is a press and a release there
            var parts = rest.Split(' ');
            bool at = parts.Length == 3;
            var position = at ? new Vector2(Number(parts[1]), Number(parts[2])) : center;
            var go = Find(at ? parts[0] : rest);
            if (go == null) return;
            if (words[0] == "tap" && !at)
            {
                if (!Engine.Click(go)) Console.WriteLine("error: " + rest + " is inactive or not interactable");
            }
            else
            {
                if (words[0] != "up") Engine.PointerDown(go, position);
                if (words[0] != "down") Engine.PointerUp(go, position);
            }
        }
        else
        {
            Console.WriteLine("error: unknown command '" + words[0] + "'");
            return;
        }
        if (!Engine.QuitRequested) Engine.Run(0.1f);
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    // PointerDown, the move in five steps with a frame between each, then as in Unity PointerUp before EndDrag.
    public static void Drag(GameObject go, Vector2 delta)
    {
        Engine.PointerDown(go, center);
        for (int i = 0; i < 5; i++)
        {
            Engine.Drag(go, new Vector2(delta.x / 5, delta.y / 5));
            Engine.Step();
        }
        Engine.PointerUp(go, new Vector2(center.x + delta.x, center.y + delta.y));
        Engine.EndDrag(go);
    }

    // By name, or by path ("a/b/c") when it holds a slash; the first active match, else any match.
    static GameObject Find(string name)
    {
        var all = Engine.AllObjects().Where(g => name.Contains('/') ? ("/" + ScreenPrinter.PathOf(g)).EndsWith("/" + name) : g.name == name).ToList();
        var go = all.FirstOrDefault(g => g.activeInHierarchy) ?? all.FirstOrDefault();
        if (go == null) Console.WriteLine("error: no object named '" + name + "'");
        return go;
    }
}
