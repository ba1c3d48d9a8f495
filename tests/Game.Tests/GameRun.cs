using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;

// Runs the host (example) in its own process on a command script, and the backend stand-in beside it.
public sealed class GameRun : IDisposable
{
    public readonly string SaveDir = Directory.CreateTempSubdirectory("game-save").FullName;
    public readonly string BackendDir = Directory.CreateTempSubdirectory("game-backend").FullName;
    public readonly int Port = FreePort();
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

    public void StartBackend(params string[] args)
    {
        backend = Start("Backend.dll", "--port " + Port + " --data " + BackendDir + " " + string.Join(" ", args), null);
        for (int i = 0; i < 100; i++)
        {
            try
            {
                using (TcpClient client = new TcpClient("127.0.0.1", Port))
                {
                    return;
                }
            }
            catch (SocketException)
            {
                Thread.Sleep(100);
            }
        }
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

    public string BackendFile(string name)
    {
        string path = Path.Combine(BackendDir, name);
        return File.Exists(path) ? File.ReadAllText(path) : "";
    }

    private Process Start(string dll, string args, string input)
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
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }
        return process;
    }

    private static int FreePort()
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
