/*
 * Runs the game against the local backend through GameRun and checks what the external services
 * receive: the dwh.jsonl and applogs.jsonl lines the backend stores, and the SDK calls printed to
 * the output. Settings are changed by editing the run's copy of GameSettingsData.asset before
 * Play. BadIpInfoProxy puts an HTTP listener between the game and the backend; it answers ip_info
 * with an HTML page and forwards every other request. The restart test starts and stops the
 * backend from a background task while the game is playing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

public class ServicesTests
{
    private const string Started = "frames 30";
    private const string AcceptGdpr = "click MainCanvas/Popups/GDPRPopup/BottomBar/AcceptButton";
    private const string Generator = "click MainCanvas/MainScreen/BottomBar";
    private const string Mutator = "click MainCanvas/MainScreen/BottomBar/MutatorBar";
    private const string Merge = "tap Game/Stages/StagePrefab/EntityContainer/EntityFish#0";
    /// <summary>
    /// The first four events of a new install, in the order the backend stores them.
    /// </summary>
    private static readonly string[] InitialEvents = { "registration", "login", "capabilities", "device_ad_id_obtained" };

    [Fact]
    public void DwhGetsSessionEventsSyncAndAppsFlyer()
    {
        using (GameRun run = new GameRun())
        {
            // The first Play registers the player and takes a generator step, a mutator step and a
            // merge. The second Play is another session on the same save, which must log in again
            // without registering.
            run.Play(Started, AcceptGdpr, Generator, "wait 1.5", Mutator, Merge, "wait 5");
            run.Play(Started, "wait 2");

            List<JObject> events = run.BackendLines("dwh.jsonl");
            List<string> types = events.Select(e => (string)e["event_type"]).ToList();
            Assert.Equal(InitialEvents, types.Take(4));
            // The game reaches the backend over loopback, and registration reports that address as
            // its IP.
            Assert.Equal("127.0.0.1", (string)events[0]["event_data"]["register_ip"]);
            Assert.Single(types, "registration");
            Assert.Equal(2, types.Count(t => t == "login"));
            JToken sync = events.First(e => (string)e["event_type"] == "sync")["event_data"];
            // The first sync carries the merge's discovery of kind 2 and the one mutator step.
            Assert.Equal(2, (int)sync["latest_entity_discovered"]);
            Assert.Equal(1, (int)sync["mutator_step"]);
            Assert.Equal("Organic", (string)events.Single(e => (string)e["event_type"] == "appsflyer")["event_data"]["appsflyer_data"]["af_status"]);
        }
    }

    [Fact]
    public void FacebookEventsWaitForInitAndGoOutInOrder()
    {
        using (GameRun run = new GameRun())
        {
            string output = run.Play(Started, AcceptGdpr, Generator, "wait 1.5", Mutator, Merge);

            // Each FB.LogAppEvent line is reduced to its event name and the init callback to
            // "init", so the array shows the order of sending.
            string[] sent = output.Split('\n')
                .Where(l => l.StartsWith("FB.LogAppEvent ") || l.Contains("FB.OnInitComplete"))
                .Select(l => l.StartsWith("FB.LogAppEvent ") ? l.Split(' ')[1] : "init").ToArray();
            Assert.Equal(new[] { "init", "SESSION_ONE", "GENERATOR_STEP", "MUTATOR_STEP", "NEW_FISH_2" }, sent);
            Assert.DoesNotContain("FB.LogEvent: SESSION_ONE", output);
        }
    }

    [Fact]
    public void IpInfoThatIsNotJsonIsWarnedLoggedRemotelyAndLeftOutOfRegistration()
    {
        using (GameRun run = new GameRun())
        using (HttpListener proxy = BadIpInfoProxy(run))
        {
            string output = run.Play(Started, "wait 2");

            Assert.Contains("[Warning] GetIpInfo: ", output);
            List<JObject> events = run.BackendLines("dwh.jsonl");
            // Exactly the four initial events are stored, so the failed ip lookup neither blocks
            // registration nor repeats it.
            Assert.Equal(InitialEvents, events.Select(e => (string)e["event_type"]));
            Assert.Null(events[0]["event_data"]["register_ip"]);
            Assert.Null(events[0]["event_data"]["country"]);

            List<JObject> records = run.BackendLines("applogs.jsonl");
            // Each applog record is tagged with project "game" and type "client", and its log
            // field holds a JSON string that is parsed below.
            Assert.All(records, r => Assert.Equal("game client", r["project"] + " " + r["type"]));
            List<JObject> logs = records.Select(r => JObject.Parse((string)r["log"])).ToList();
            Assert.DoesNotContain(logs, l => ((string)l["info"]).StartsWith("OnConversionDataReceived"));
            JObject log = logs.Single(l => ((string)l["info"]).StartsWith("GetIpInfo: "));
            Assert.Equal("warning", (string)log["code"]);
            Assert.Equal("1.0.0", (string)log["clientVersion"]);
            // The log's playerId must match the PlayerId that the game wrote to its save.
            Assert.Equal((string)JObject.Parse(File.ReadAllText(run.SavePath))["PlayerId"], (string)log["playerId"]);
            Assert.NotNull(log["platform"]);
            Assert.Contains("MainApp", (string)log["description"]);
        }
    }

    [Fact]
    public void DisabledDwhAndApplogsSendNothing()
    {
        using (GameRun run = new GameRun())
        using (HttpListener proxy = BadIpInfoProxy(run))
        {
            SetService(run, "DWHSettings", "Enabled", false);
            SetService(run, "ApplogsSettings", "Enabled", false);
            string output = run.Play(Started, "wait 2");

            // The ip_info warning still appears, which shows that the game ran far enough to log,
            // while both backend files stay empty.
            Assert.Contains("[Warning] GetIpInfo: ", output);
            Assert.Equal("", run.BackendFile("dwh.jsonl"));
            Assert.Equal("", run.BackendFile("applogs.jsonl"));
        }
    }

    [Fact]
    public void OneSignalAndAppsFlyerStartWithTheSettingsIds()
    {
        using (GameRun run = new GameRun(false))
        {
            SetService(run, "OneSignalSettings", "AppId", "test-app");
            SetService(run, "OneSignalSettings", "Verbose", true);
            SetService(run, "AppsflyerSettings", "DeveloperKey", "testKey");
            string output = run.Play(Started);

            // Verbose becomes the INFO log levels, set before Init with the configured app id.
            Assert.Contains("OneSignal.SetLogLevel INFO INFO\nOneSignal.Init test-app\n", output);
            Assert.Contains("AppsFlyer.setAppsFlyerKey testKey\n", output);
            Assert.Contains("AppsFlyer.init testKey AppsFlyerTrackerCallbacks\n", output);
        }
    }

    [Fact]
    public void WrongDwhPasswordGets401AndNothingIsStored()
    {
        using (GameRun run = new GameRun(false))
        {
            // The backend is started with a different DWH password, so the client's auth fails and
            // no events follow.
            run.StartBackend("--dwh-password", "other");
            SetService(run, "DWHSettings", "Verbose", true);
            string output = run.Play(Started, "wait 2");

            Assert.Contains("[Log] ColibriClient auth -> 401", output);
            Assert.DoesNotContain("ColibriClient events", output);
            Assert.Equal("", run.BackendFile("dwh.jsonl"));
        }
    }

    [Fact]
    public async Task DwhEventsWaitForTheBackendAndLogInAgainAfterItRestarts()
    {
        using (GameRun run = new GameRun(false))
        {
            SetService(run, "DWHSettings", "Verbose", true);
            // The task starts the backend 1.5 s after the save file appears, waits until events
            // are stored, then restarts it. The client therefore first finds no backend (auth ->
            // 0) and later a restarted one that answers events with 401.
            Task backend = Task.Run(() =>
            {
                WaitFor(() => File.Exists(run.SavePath));
                Thread.Sleep(1500);
                run.StartBackend();
                WaitFor(() => run.BackendFile("dwh.jsonl") != "");
                run.StopBackend();
                run.StartBackend();
            });
            // Eighteen seconds of play leave room for both backend starts and the client's
            // retries.
            string output = run.Play(Started, "wait 18");
            await backend;

            Assert.Contains("[Log] ColibriClient auth -> 0 ", output);
            Assert.Matches(@"ColibriClient events \[.*\] -> 401", output);
            List<string> types = run.BackendLines("dwh.jsonl").Select(e => (string)e["event_type"]).ToList();
            Assert.Equal(InitialEvents, types.Take(4));
            // Sync events are stored across both backend runs, while the session's login event is
            // stored once.
            Assert.True(types.Count(t => t == "sync") >= 2);
            Assert.Single(types, "login");
        }
    }

    private static void WaitFor(Func<bool> condition)
    {
        // Polls every 50 ms for up to 300 tries, about 15 seconds, and simply returns if the
        // condition never holds.
        for (int i = 0; i < 300 && !condition(); i++)
        {
            Thread.Sleep(50);
        }
    }

    // Sets a field of ExternalServicesData in the run's copy of GameSettingsData.asset.
    private static void SetService(GameRun run, string service, string field, JToken value)
    {
        string path = Path.Combine(run.ResourcesCopy(), "GameSettingsData.asset");
        // The whole asset is parsed as JSON and written back after one field changes, so the
        // file's other fields keep their values.
        JObject settings = JObject.Parse(File.ReadAllText(path));
        settings["GameSettingsData"]["ExternalServicesData"][service][field] = value;
        File.WriteAllText(path, settings.ToString());
    }

    // Stands between the game and the backend: ip_info gets a page that is not JSON, the rest is passed on.
    private static HttpListener BadIpInfoProxy(GameRun run)
    {
        // The listener takes a free loopback port, and one HttpClient is shared by every forwarded
        // request.
        int port = GameRun.FreePort();
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        HttpClient client = new HttpClient();
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context = await listener.GetContextAsync();
                // Each accepted request is handled on its own task, so a slow forward does not
                // hold up the next accept.
                _ = Task.Run(async () =>
                {
                    HttpListenerRequest request = context.Request;
                    // The defaults, the HTML page with status 200, are what ip_info paths get.
                    byte[] body = Encoding.UTF8.GetBytes("<html>Service busy</html>");
                    int status = 200;
                    if (!request.Url.AbsolutePath.StartsWith("/rnd/ee/ip_info"))
                    {
                        // Every other path goes to the backend's port with the same method, path
                        // and query.
                        HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(request.HttpMethod), "http://127.0.0.1:" + run.Port + request.Url.PathAndQuery);
                        if (request.HasEntityBody)
                        {
                            // A request body is streamed through together with its content type.
                            message.Content = new StreamContent(request.InputStream);
                            message.Content.Headers.TryAddWithoutValidation("Content-Type", request.ContentType);
                        }
                        HttpResponseMessage response = await client.SendAsync(message);
                        // The backend's status and body are passed back as they are, error
                        // statuses included.
                        status = (int)response.StatusCode;
                        body = await response.Content.ReadAsByteArrayAsync();
                    }
                    context.Response.StatusCode = status;
                    await context.Response.OutputStream.WriteAsync(body);
                    context.Response.Close();
                });
            }
        });
        // UNITY_WEB_HOSTS maps the sandbox host to the listener's port, which sends the game's web
        // requests through it.
        run.Env["UNITY_WEB_HOSTS"] = "sandbox.example=127.0.0.1:" + port;
        return listener;
    }
}
