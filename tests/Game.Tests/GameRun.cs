using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

// Runs the host (example) on a command script, in its own process or in this one, with a save written
// here and the backend stand-in beside it; and reads what the runs printed and saved.
public sealed class GameRun : IDisposable
{
    public readonly string SaveDir = Directory.CreateTempSubdirectory("game-save").FullName;
    public readonly string BackendDir = Directory.CreateTempSubdirectory("game-backend").FullName;
    public int Port { get; private set; } = FreePort();
    public readonly Dictionary<string, string> Env = new Dictionary<string, string>();
    private Process backend;

    public GameRun(bool withBackend = true)
    {
        Env["UNITY_PERSISTENT_DATA_PATH"] = SaveDir;
        Env["UNITY_WEB_HOSTS"] = "sandbox.example=127.0.0.1:" + Port;
        if (withBackend)
        {
            StartBackend();
        }
    }

    public string SavePath => Path.Combine(SaveDir, "save_v2.dat");

    public static double Now => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0;

    // Writes a save on one era-1 default stage with these fish, coins earned up to now, merged with the changes;
    // its clock is shifted by the offset.
    public JObject WriteSave(string ids, string changes = "{}", double offset = 0)
    {
        JObject save = JObject.Parse("{DataVersion:1,PlayerId:'p',PlayerLevel:1,PlayerCoins:100,StatTotalCoins:100,MusicOn:true,"
            + "EventInstances:[],GDPR:2,RewardedVideoCounter:1,UseNewCharacterDefinition:1,Language:'en'}");
        save["TimeOffset"] = offset;
        save["LastCoinsTimestamp"] = Now + offset;
        save["StageInstances"] = JArray.Parse("[{Id:1,Type:0,EggEntityId:1,MutatorBufferSize:5,EntityIds:[" + ids + "]}]");
        save["StageInstances"][0]["LastMutatorIncreaseTimestamp"] = Now + offset;
        save.Merge(JObject.Parse(changes), new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Merge });
        File.WriteAllText(SavePath, save.ToString());
        return save;
    }

    public JObject Saved() => JObject.Parse(File.ReadAllText(SavePath));

    // A table of the game's data, from the Resources beside the tests.
    public static JToken Data(string name)
    {
        return JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Definitions", name + ".json")))[name];
    }

    // The timestamp at which an event's window opens.
    public static double EventStart(int id)
    {
        DateTime start = DateTime.ParseExact((string)Data("Events")[id - 1]["event_start"], "dd.MM.yyyy", CultureInfo.InvariantCulture);
        return (start - DateTime.UnixEpoch).TotalSeconds;
    }

    // Sets a value of IDLE_MERGE_GAME_CONFIG in a copy of the resources that this run loads.
    public void SetConfig(string name, double value)
    {
        string resources = ResourcesCopy();
        string path = Path.Combine(resources, "Definitions", "IDLE_MERGE_GAME_CONFIG.json");
        JObject config = JObject.Parse(File.ReadAllText(path));
        foreach (JObject entry in config["IDLE_MERGE_GAME_CONFIG"])
        {
            if ((string)entry["name"] == name)
            {
                entry["value"] = value;
            }
        }
        File.WriteAllText(path, config.ToString());
    }

    public string ResourcesCopy()
    {
        if (!Env.ContainsKey("UNITY_RESOURCES_PATH"))
        {
            string copy = Path.Combine(SaveDir, "Resources");
            string source = Path.Combine(AppContext.BaseDirectory, "Resources");
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(copy, Path.GetRelativePath(source, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            Env["UNITY_RESOURCES_PATH"] = copy;
        }
        return Env["UNITY_RESOURCES_PATH"];
    }

    // Starts the backend stand-in and waits until it listens, ten seconds at most; a port that another run took
    // since FreePort chose it makes the backend exit, and another port is chosen, ten times at most.
    public void StartBackend(params string[] args)
    {
        for (int attempt = 0; attempt < 10; attempt++)
        {
            TaskCompletionSource<bool> listening = new TaskCompletionSource<bool>();
            backend = Start("Backend.dll", "--port " + Port + " --data " + BackendDir + " " + string.Join(" ", args), null,
                line => listening.TrySetResult(line != null && line.StartsWith("Backend listening", StringComparison.Ordinal)));
            if (listening.Task.Wait(TimeSpan.FromSeconds(10)) && listening.Task.Result)
            {
                return;
            }
            StopBackend();
            Port = FreePort();
            Env["UNITY_WEB_HOSTS"] = "sandbox.example=127.0.0.1:" + Port;
        }
        throw new InvalidOperationException("the backend stand-in did not start");
    }

    public void StopBackend()
    {
        if (backend != null && !backend.HasExited)
        {
            backend.Kill();
            backend.WaitForExit();
        }
        backend = null;
    }

    // Runs the game on the script's lines and returns what it printed.
    public string Play(params string[] lines)
    {
        Process game = Start("Example.dll", "", string.Join("\n", lines) + "\n");
        string output = game.StandardOutput.ReadToEnd();
        if (!game.WaitForExit(120000))
        {
            game.Kill();
        }
        return output;
    }

    // Starts the host's scenes in this process on the script's lines, as the example does, and returns the
    // model that MainApp built. Static state: use it only in classes of the "Model" collection.
    internal Model Host(params string[] lines)
    {
        foreach (KeyValuePair<string, string> pair in Env)
        {
            Environment.SetEnvironmentVariable(pair.Key, pair.Value);
        }
        TextReader input = Console.In;
        Console.SetIn(new StringReader(string.Join("\n", lines) + "\n"));
        try
        {
            Program.Main(new string[0]);
        }
        finally
        {
            Console.SetIn(input);
        }
        return (Model)MainApp.Model;
    }

    // Moves the clock on and runs the model's update (it acts once a second).
    internal static void Tick(Model model, double seconds = 1.5)
    {
        ServerTime.TimeOffset += seconds;
        model.Update();
    }

    public string BackendFile(string name)
    {
        string path = Path.Combine(BackendDir, name);
        return File.Exists(path) ? File.ReadAllText(path) : "";
    }

    public List<JObject> BackendLines(string name)
    {
        return BackendFile(name).Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(JObject.Parse).ToList();
    }

    // What each run of a command printed, in order.
    public static List<string> Outputs(string output, string command)
    {
        return ("\n" + output).Split("\n> ").Where(c => c.StartsWith(command + "\n", StringComparison.Ordinal)).Select(c => c.Substring(command.Length + 1) + "\n").ToList();
    }

    // What the nth run of a command printed.
    public static string After(string output, string command, int nth = 0)
    {
        List<string> outputs = Outputs(output, command);
        Assert.True(outputs.Count > nth, "no output of " + command + " in\n" + output);
        return outputs[nth];
    }

    public static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

    // Whether a `tree` shows the object of this name active.
    public static bool Active(string tree, string name)
    {
        return Regex.IsMatch(tree, "^\\s*" + Regex.Escape(name) + "(:.*)?$", RegexOptions.Multiline);
    }

    // The x, y and width that each `pos PATH` printed.
    public static List<double[]> Positions(string output, string path)
    {
        return Regex.Matches(output, "^" + Regex.Escape(path) + " at (\\S+) (\\S+) \\S+ size (\\S+)", RegexOptions.Multiline)
            .Select(m => new[] { Num(m.Groups[1].Value), Num(m.Groups[2].Value), Num(m.Groups[3].Value) }).ToList();
    }

    public static double Num(string text) => double.Parse(text, CultureInfo.InvariantCulture);

    private Process Start(string dll, string args, string input, Action<string> output = null)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, dll) + " " + args)
        {
            RedirectStandardInput = input != null,
            RedirectStandardOutput = true,
            RedirectStandardError = input == null,
            UseShellExecute = false,
        };
        foreach (KeyValuePair<string, string> pair in Env)
        {
            info.Environment[pair.Key] = pair.Value;
        }
        Process process = Process.Start(info);
        if (input != null)
        {
            process.StandardInput.Write(input);
            process.StandardInput.Close();
        }
        else
        {
            process.OutputDataReceived += (s, e) => output?.Invoke(e.Data);
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }
        return process;
    }

    public static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public void Dispose()
    {
        StopBackend();
    }
}
