// Stand-in for the game's backend at sandbox.example: ip info, minimum versions, app logs and the DWH event API.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

internal static class Program
{
    private static string dataDir = ".";
    private static string dwhName = "game";
    private static string dwhPassword = "sandbox";
    private static readonly HashSet<string> tokens = new HashSet<string>();
    private static readonly JsonSerializerOptions json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public static int Main(string[] args)
    {
        int port = 8765;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--port": port = int.Parse(args[i + 1]); break;
                case "--data": dataDir = args[i + 1]; break;
                case "--dwh-name": dwhName = args[i + 1]; break;
                case "--dwh-password": dwhPassword = args[i + 1]; break;
                default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
            }
        }
        Directory.CreateDirectory(dataDir);
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        Console.WriteLine($"Backend listening on http://127.0.0.1:{port}/ data {Path.GetFullPath(dataDir)}");
        while (true)
        {
            var context = listener.GetContext();
            int status;
            try
            {
                status = Handle(context);
            }
            catch (Exception ex)
            {
                Console.WriteLine("error: " + ex.Message);
                status = Reply(context, 500, "");
            }
            Console.WriteLine($"{context.Request.HttpMethod} {context.Request.Url.AbsolutePath} {status}");
        }
    }

    private static int Handle(HttpListenerContext context)
    {
        var request = context.Request;
        string path = request.Url.AbsolutePath.TrimEnd('/');
        bool get = request.HttpMethod == "GET";
        bool post = request.HttpMethod == "POST";

        if (get && path == "/rnd/ee/ip_info.php")
        {
            var info = new Dictionary<string, string>
            {
                { "city", "" }, { "state", "" }, { "country", "" }, { "country_code", "" },
                { "continent", "" }, { "continent_code", "" }, { "ip", request.RemoteEndPoint.Address.ToString() },
            };
            return Reply(context, 200, JsonSerializer.Serialize(info, json));
        }
        if (get && (path == "/rnd/ee/min_version_android.txt" || path == "/rnd/ee/min_version_ios.txt"))
        {
            string file = Path.Combine(dataDir, path.Substring("/rnd/ee/".Length));
            return File.Exists(file) ? Reply(context, 200, File.ReadAllText(file)) : Reply(context, 404, "");
        }
        if (post && path == "/applogs")
        {
            var form = ReadForm(request);
            var line = new Dictionary<string, string>
            {
                { "project", request.QueryString["PROJECT"] }, { "type", request.QueryString["TYPE"] }, { "log", Field(form, "LOG") },
            };
            File.AppendAllText(Path.Combine(dataDir, "applogs.jsonl"), JsonSerializer.Serialize(line, json) + "\n");
            return Reply(context, 200, "OK");
        }
        if (post && path == "/dwh/auth")
        {
            var form = ReadForm(request);
            if (Field(form, "name") != dwhName || Field(form, "password") != dwhPassword)
                return Reply(context, 401, "");
            string token = Guid.NewGuid().ToString("N");
            tokens.Add(token);
            return Reply(context, 200, $"{{\"token\":\"{token}\",\"timestamp\":{DateTimeOffset.UtcNow.ToUnixTimeSeconds()}}}");
        }
        if (post && path == "/dwh/events")
        {
            var form = ReadForm(request);
            if (!tokens.Contains(Field(form, "token")))
                return Reply(context, 401, "");
            var lines = new StringBuilder();
            try
            {
                using (var events = JsonDocument.Parse(Field(form, "events")))
                {
                    if (events.RootElement.ValueKind != JsonValueKind.Array)
                        return Reply(context, 400, "");
                    foreach (var dwhEvent in events.RootElement.EnumerateArray())
                        lines.Append(JsonSerializer.Serialize(dwhEvent, json)).Append('\n');
                }
            }
            catch (JsonException)
            {
                return Reply(context, 400, "");
            }
            File.AppendAllText(Path.Combine(dataDir, "dwh.jsonl"), lines.ToString());
            return Reply(context, 200, "{}");
        }
        return Reply(context, 404, "");
    }

    private static Dictionary<string, string> ReadForm(HttpListenerRequest request)
    {
        string body;
        using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            body = reader.ReadToEnd();
        var form = new Dictionary<string, string>();
        foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] parts = pair.Split('=', 2);
            form[WebUtility.UrlDecode(parts[0])] = parts.Length > 1 ? WebUtility.UrlDecode(parts[1]) : "";
        }
        return form;
    }

    private static string Field(Dictionary<string, string> form, string name)
    {
        string value;
        return form.TryGetValue(name, out value) ? value : "";
    }

    private static int Reply(HttpListenerContext context, int status, string body)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(body);
        context.Response.StatusCode = status;
        context.Response.ContentType = status == 200 && body.StartsWith("{") ? "application/json" : "text/plain; charset=utf-8";
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
        return status;
    }
}
