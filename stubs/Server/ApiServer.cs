// Stand-in for the app's API server (behind APITool): POST /api/<name> with form fields, answers {"error":0,"result":…}.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

public class ApiServer : IDisposable
{
    readonly List<(string Name, Dictionary<string, string> Fields)> received = new List<(string, Dictionary<string, string>)>();
    readonly Dictionary<string, List<double>> scores = new Dictionary<string, List<double>>();
    WebApplication app;

    public int Port { get; private set; }
    public Action<string> Log = Console.WriteLine;

    // Every request so far (API name, posted fields), oldest first.
    public List<(string Name, Dictionary<string, string> Fields)> Received
    {
        get { lock (received) return received.ToList(); }
    }

    // The fields posted to one API name, oldest first.
    public List<Dictionary<string, string>> Posted(string name)
    {
        lock (received) return received.Where(r => r.Name == name).Select(r => r.Fields).ToList();
    }

    // Listens on 127.0.0.1 on a free port (any Host header is accepted).
    public void Start()
    {
        var builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions());
        builder.WebHost.UseKestrelCore().ConfigureKestrel(o => o.Listen(IPAddress.Loopback, 0));
        app = builder.Build();
        app.Run(Handle);
        app.StartAsync().GetAwaiter().GetResult();
        string address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
        Port = new Uri(address).Port;
    }

    public void Stop()
    {
        if (app == null) return;
        app.StopAsync().GetAwaiter().GetResult();
        app.DisposeAsync().AsTask().GetAwaiter().GetResult();
        app = null;
    }

    public void Dispose() => Stop();

    async Task Handle(HttpContext context)
    {
        var request = context.Request;
        string path = request.Path.Value ?? "";
        if (request.Method != "POST" || !path.StartsWith("/api/"))
        {
            Log("server: " + request.Method + " " + path + " -> 404");
            context.Response.StatusCode = 404;
            return;
        }
        string name = path.Substring("/api/".Length);
        var fields = new Dictionary<string, string>();
        if (request.HasFormContentType)
            foreach (var field in await request.ReadFormAsync())
                fields[field.Key] = field.Value.ToString();
        Log("server: POST " + path + string.Concat(fields.Select(f => " " + f.Key + "=" + Shorten(f.Value))));
        lock (received) received.Add((name, fields));

        string result = "{}";
        if (name == "uploadcognitivedata")
            result = Rank(fields);
        else if (name == "signin")
            result = "{\"accesstoken\":\"" + Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant() + "\"}";

        context.Response.ContentType = "application/json";
        await context.Response.WriteAsync("{\"error\":0,\"result\":" + result + "}");
    }

    // Rank of the posted score among those kept for its assessment (1 = highest; ties share the better rank).
    string Rank(Dictionary<string, string> fields)
    {
        fields.TryGetValue("assessmentid", out string id);
        fields.TryGetValue("score", out string text);
        double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double score);
        lock (scores)
        {
            if (!scores.TryGetValue(id ?? "", out var list)) scores[id ?? ""] = list = new List<double>();
            list.Add(score);
            int rank = 1 + list.Count(s => s > score);
            return "{\"rank\":" + rank + ",\"total\":" + list.Count + "}";
        }
    }

    static string Shorten(string value) => value.Length <= 40 ? value : value.Substring(0, 37) + "...";
}
