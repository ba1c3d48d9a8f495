/*
 * Boots the game and drives its main loop, with BigValue as a double-backed number that formats
 * large amounts with unit suffixes. In Start, MainApp loads settings and definitions, builds the
 * model from the save file (or from fresh or migrated data), and starts an IP lookup. The first
 * Update then activates the game and UI views. After that, Update ticks the model every frame,
 * tidies audio and refreshes the view model every second, and saves and sends tracking events
 * every five seconds.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

using System;


/// <summary>
/// Wraps a double. The struct is passed by value, so each operator works on a copy and an
/// expression like x * 2f leaves x unchanged until the result is assigned back.
/// </summary>
[System.Serializable]
public struct BigValue
{
    [SerializeField]
    private double NativeValue;

    public void Parse(string fromValue)
    {
        Parse(double.Parse(fromValue));
    }

    public void Parse(double fromValue)
    {
        NativeValue = fromValue;
    }

    public float ToFloat()
    {
        return (float)ToDouble();
    }

    public double ToDouble()
    {
        return NativeValue;
    }

    public static BigValue operator *(BigValue a, float b)
    {
        a.NativeValue = a.NativeValue * b;
        return a;
    }
    public static BigValue operator /(BigValue a, BigValue b)
    {
        a.NativeValue = a.NativeValue / b.NativeValue;
        return a;
    }
    public static BigValue operator +(BigValue a, BigValue b)
    {
        a.NativeValue = a.NativeValue + b.NativeValue;
        return a;
    }

    public static BigValue operator -(BigValue a, BigValue b)
    {
        a.NativeValue = a.NativeValue - b.NativeValue;
        return a;
    }

    public static bool operator >=(BigValue a, BigValue b)
    {
        return a.NativeValue >= b.NativeValue;
    }

    public static bool operator <=(BigValue a, BigValue b)
    {
        return a.NativeValue <= b.NativeValue;
    }
    public static bool operator >=(BigValue a, float b)
    {
        return a.NativeValue >= b;
    }

    public static bool operator <=(BigValue a, float b)
    {
        return a.NativeValue <= b;
    }
    public static bool operator >(BigValue a, float b)
    {
        return a.NativeValue > b;
    }

    public static bool operator <(BigValue a, float b)
    {
        return a.NativeValue < b;
    }


    /// <summary>
    /// Picks the largest unit the value strictly exceeds and shows one decimal. For example,
    /// 1,234,567 gives Math.Round(12.34567) = 12, then 1.2 M. The thresholds are strict, so exactly
    /// 1000 prints 1000, and values up to 1000, including negatives, are rounded to whole numbers.
    /// </summary>
    public string Format()
    {
        double v = ToDouble();
        if (v > 1e24f)
        {
            return Math.Round(v / 1e23f) / 10d + " Y";
        }
        else if (v > 1e21f)
        {
            return Math.Round(v / 1e20f) / 10d + " Z";
        }
        else if (v > 1e18f)
        { 
            return Math.Round(v / 1e17f) / 10d + " E";
        }
        else if (v > 1e15f)
        {
            return Math.Round(v / 1e14f) / 10d + " P";
        }
        else if (v > 1e12f)
        {
            return Math.Round(v / 1e11f) / 10d + " T";
        }
        else if (v > 1000000000)
        {
            return Math.Round(v / 100000000.0d) / 10d + " G";
        }
        else if (v > 1000000)
        {
            return Math.Round(v / 100000.0d) / 10d + " M";
        }
        else if (v > 1000)
        {
            return Math.Round(v / 100.0d) / 10d + " k";
        }
        else
        {
            return Math.Round(v).ToString();
        }
    }

    /// <summary>
    /// Chooses units the same way as Format but keeps more digits: six decimals from M upward and
    /// three in the k range. For example, 1,234,567 prints 1.234567 M and 1234 prints 1.234 k.
    /// </summary>
    public string FormatMoreAccurate()
    {
        double v = ToDouble();

        if (v > 1e24f)
        {
            return Math.Round(v / 1e18f) / 1000000d + " Y";
        }
        else if (v > 1e21f)
        {
            return Math.Round(v / 1e15f) / 1000000d + " Z";
        }
        else if (v > 1e18f)
        {
            return Math.Round(v / 1e12f) / 1000000d + " E";
        }
        else if (v > 1e15f)
        {
            return Math.Round(v / 1000000000.0d) / 1000000d + " P";
        }
        else if (v > 1e12f)
        {
            return Math.Round(v / 1000000.0d) / 1000000d + " T";
        }
        else if (v > 1000000000)
        {
            return Math.Round(v / 1000.0d) / 1000000d + " G";
        }
        else if (v > 1000000)
        {
            return Math.Round(v / 1.0d) / 1000000d + " M";
        }
        else if (v > 1000)
        {
            return Math.Round(v / 1.0d) / 1000d + " k";
        }
        else
        {
            return Math.Round(v).ToString();
        }
    }

}



/// <summary>
/// The negative execution order makes Unity run this component's Start and Update before components
/// at the default order. This way the static accessors are set before other scripts' Start methods
/// use them.
/// </summary>
[DefaultExecutionOrder(-100)]
public class MainApp : MonoBehaviour
{
    /// <summary>
    /// This is set in Start. Every static accessor below dereferences it, so they fail if used
    /// before that.
    /// </summary>
    public static MainApp instance;

    private GameSettingsData _GameSettingsData;
    private UiController _UI;
    private GameController _Game;
    private ViewModel _ViewModel;
    private IModel _Model;

    private float lastUpdate1;
    private float lastUpdate5;
    /// <summary>
    /// InitializeFlag defers view setup from Start to the first Update, and WasInitialized then
    /// enables the per-frame work.
    /// </summary>
    private bool InitializeFlag;
    private bool WasInitialized;

    public enum APPSTORE { GOOGLE, APPLE, AMAZON }
    public enum PLATFORM { ANDROID, IOS }

    public static GameSettingsData GameSettingsData { get { return instance._GameSettingsData; } }
    public static UiController UI { get { return instance._UI; } }
    public static GameController Game { get { return instance._Game; } }
    public static ViewModel ViewModel { get { return instance._ViewModel; } }
    public static IModel Model { get { return instance._Model; } }
    /// <summary>
    /// On Android this resolves to the Amazon store when the settings flag is set, and to Google
    /// otherwise; any other platform means Apple. Platform below is fixed to ANDROID, so Apple is
    /// not reached here.
    /// </summary>
    public static APPSTORE AppStore { get { return Platform == PLATFORM.ANDROID ? GameSettingsData.Amazon ? APPSTORE.AMAZON : APPSTORE.GOOGLE : APPSTORE.APPLE; } }
    public static bool IsDebug { get { return false; } }
    public static PLATFORM Platform { get { return PLATFORM.ANDROID; } }
    /// <summary>
    /// This is set when the server reports a higher minimum version, and from then on it stops
    /// Model.Update.
    /// </summary>
    private bool _stopUpdate;

    /// <summary>
    /// Holds sprite arrays per atlas name. GetSprite fills them lazily, except hud, which Start
    /// loads up front.
    /// </summary>
    private Dictionary<string, Sprite[]> AtlasSprites;
    private AudioSource Music;
    private IpInfo _ipInfo;
    /// <summary>
    /// Makes sure the initial tracking events are sent once, after the IP request finishes.
    /// </summary>
    private bool _dwhInitialEventsTracked;

    private void Start()
    {
        instance = this;
        Logger.Init();

        GameSettings gameSettings = Resources.Load<GameSettings>("GameSettingsData");
        _GameSettingsData = gameSettings.GameSettingsData;

        AtlasSprites = new Dictionary<string, Sprite[]>();
        AtlasSprites.Add("hud", Resources.LoadAll<Sprite>("Graphics/hud"));

        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

        // The UI and game controllers are found in the scene and kept inactive until InitView runs
        // on the first Update.
        _UI = FindObjectOfType<UiController>();
        _UI.gameObject.SetActive(false);

        _Game = FindObjectOfType<GameController>();
        _Game.gameObject.SetActive(false);

        Music = GetComponent<AudioSource>();

        // Definitions are loaded before InitModel, which then chooses the character and stage
        // tables based on the save.
        LoadDefinitions();

        InitializeFlag = true;
        WasInitialized = false;

        InitModel();
        GetIpInfo();
    }

    private void GetIpInfo()
    {
        _ipInfo.loaded = false;
        _ipInfo.requestFinished = false;
        // The random query value makes each request URL distinct, so a cached response is not
        // reused.
        var req = UnityWebRequest.Get("https://sandbox.example/rnd/ee/ip_info.php?rnd=" + UnityEngine.Random.Range(0, 999999));
        req.SendWebRequest().completed += (e) =>
        {
            // A failed or unparseable response leaves loaded false. requestFinished is set either
            // way, and that flag is what Update waits for.
            if (e.isDone)
            {
                try
                {
                    var ipInfo = ((UnityWebRequestAsyncOperation)e).webRequest.downloadHandler.text;
                    _ipInfo = JsonUtility.FromJson<IpInfo>(ipInfo);
                    _ipInfo.loaded = true;
                }
                catch (Exception ex)
                {
                    Debug.LogWarning("GetIpInfo: " + ex.Message);
                }
            }
            _ipInfo.requestFinished = true;
            req.Dispose();
        };
    }

    /// <summary>
    /// Builds progress data from one of three sources: the current save, a fresh start, or a fresh
    /// start migrated from the v1 save. The saved UseNewCharacterDefinition chooses the tables: 0
    /// is treated as -1, -1 loads the older character and stage data, and any other value loads the
    /// new data. A fresh start always uses the new tables.
    /// </summary>
    private void InitModel()
    {
        _Model = new Model();

        Definitions.Character = new DefinitionCharacter();
        Definitions.Stages = new DefinitionStages();

        ProgressData data;
        string saveDir = Application.persistentDataPath + "/";
        if (File.Exists(saveDir + ProgressData.ID))
        {
            data = JsonUtility.FromJson<ProgressData>(File.ReadAllText(saveDir + ProgressData.ID));

            if (data.UseNewCharacterDefinition == 0)
            {
                data.UseNewCharacterDefinition = -1;
            }

            if (data.UseNewCharacterDefinition == -1)
            {
                Definitions.Character.data = JsonUtility.FromJson<DefinitionCharacterData>(Resources.Load<TextAsset>("Definitions/IDLE_MERGE_GAME_CHARACTER").text).IDLE_MERGE_GAME_CHARACTER;
                Definitions.Stages.data = JsonUtility.FromJson<DefinitionStagesData>(Resources.Load<TextAsset>("Definitions/Stages").text).Stages;
            }
            else
            {
                Definitions.Character.data = JsonUtility.FromJson<DefinitionCharacterNewData>(Resources.Load<TextAsset>("Definitions/IDLE_MERGE_GAME_CHARACTER_NEW").text).IDLE_MERGE_GAME_CHARACTER_NEW;
                Definitions.Stages.data = JsonUtility.FromJson<DefinitionStagesNewData>(Resources.Load<TextAsset>("Definitions/Stages_new").text).Stages_new;
            }
        }
        else
        {
            Definitions.Character.data = JsonUtility.FromJson<DefinitionCharacterNewData>(Resources.Load<TextAsset>("Definitions/IDLE_MERGE_GAME_CHARACTER_NEW").text).IDLE_MERGE_GAME_CHARACTER_NEW;
            Definitions.Stages.data = JsonUtility.FromJson<DefinitionStagesNewData>(Resources.Load<TextAsset>("Definitions/Stages_new").text).Stages_new;

            data = new ProgressData();
            ServerTime.TimeOffset = 0;

            data.SetInitialData(); // Has to be after time offset
            // A v1 save is migrated into the new data, kept as a .old copy, and deleted.
            // SaveProgress below then writes the current format, so later starts take the first
            // branch.
            if (File.Exists(saveDir + ProgressData_v1.ID))
            {
                data.Migrate(JsonUtility.FromJson<ProgressData_v1>(File.ReadAllText(saveDir + ProgressData_v1.ID)));
                File.Copy(saveDir + ProgressData_v1.ID, saveDir + ProgressData_v1.ID + ".old");
                File.Delete(saveDir + ProgressData_v1.ID);
            }
        }

        ServerTime.TimeOffset = data.TimeOffset;
        data.UpdateVersion();
        Model.Init(data);
        // Saves right away so that new or migrated data reaches disk before the first five-second
        // save.
        SaveProgress();

        _ViewModel = new ViewModel();
        _ViewModel.Init();


        // Counts of 1 and 2 send one-off session events for the first and second game start.
        if (Model.GameData.StartGameCounter == 1)
        {
            ExternalServices.Facebook.LogEvent("SESSION_ONE", 1);
        }
        else if (Model.GameData.StartGameCounter == 2)
        {
            ExternalServices.Facebook.LogEvent("SESSION_TWO", 1);
        }
    }

    /// <summary>
    /// Runs once, from the first Update. It activates and initialises the game and then the UI, and
    /// starts music if enabled. It then fetches the minimum client version; if this build is lower,
    /// it shows the new-version popup and halts model updates.
    /// </summary>
    private void InitView()
    {
        _Game.gameObject.SetActive(true);
        _Game.Init();

        _UI.gameObject.SetActive(true);
        _UI.Init();

        if (Model.GameData.MusicOn)
        {
            PlayMusic();
        }

        string serverTxtFile = (Platform == PLATFORM.IOS ? "min_version_ios" : "min_version_android");
        var req = UnityWebRequest.Get("https://sandbox.example/rnd/ee/" + serverTxtFile + ".txt?rnd=" + UnityEngine.Random.Range(0, 999999));
        req.SendWebRequest().completed += (e) =>
        {
            // Whatever text comes back goes to the version check, which lets this build run when
            // the text is empty or not in three-part form.
            if (e.isDone)
            {
                string min_version = ((UnityWebRequestAsyncOperation)e).webRequest.downloadHandler.text;
                if (!IsCorrectClientVersion(Application.version, min_version))
                {
                    _UI.ShowPopup(_UI.NewVersionPopup);
                    _stopUpdate = true;
                }
            }
            req.Dispose();
        };
    }

    /// <summary>
    /// Returns true, meaning the build may run, unless both versions have exactly three
    /// dot-separated parts and this one is lower. Each version is packed into one number, so 1.2.3
    /// becomes 1*100000000 + 2*10000 + 3 = 100020003. This keeps the ordering correct only while
    /// the second and third parts stay below 10000, and non-numeric parts make Parse throw.
    /// </summary>
    private bool IsCorrectClientVersion(string myVersion, string serverVersion)
    {
        if (string.IsNullOrEmpty(myVersion))
        {
            return true;
        }
        if (string.IsNullOrEmpty(serverVersion))
        {
            return true;
        }

        string[] myNums = myVersion.Split('.');
        string[] serverNums = serverVersion.Split('.');
        if (myNums.Length != serverNums.Length || myNums.Length != 3)
        {
            return true;
        }

        long myIdentificator = long.Parse(myNums[0]) * 10000*10000 + int.Parse(myNums[1]) * 10000 + int.Parse(myNums[2]);
        long serverIdentificator = long.Parse(serverNums[0]) * 10000*10000 + int.Parse(serverNums[1]) * 10000 + int.Parse(serverNums[2]);

        return myIdentificator >= serverIdentificator;
    }

    /// <summary>
    /// Reads the JSON definition assets into the static Definitions holders. Config and Events are
    /// initialised only after all five assets are loaded.
    /// </summary>
    private void LoadDefinitions()
    {
        Definitions.Config = JsonUtility.FromJson<DefinitionConfig>(Resources.Load<TextAsset>("Definitions/IDLE_MERGE_GAME_CONFIG").text);
        Definitions.Player = JsonUtility.FromJson<DefinitionPlayer>(Resources.Load<TextAsset>("Definitions/IDLE_MERGE_GAME_PLAYER").text);
        Definitions.Events = JsonUtility.FromJson<DefinitionEvents>(Resources.Load<TextAsset>("Definitions/Events").text);
        Definitions.EventCharacters = JsonUtility.FromJson<DefinitionEventCharacters>(Resources.Load<TextAsset>("Definitions/EventCharacters").text);
        Definitions.Localizations = JsonUtility.FromJson<DefinitionLocalizations>(Resources.Load<TextAsset>("Definitions/Localizations").text);
        Definitions.Config.Init();
        Definitions.Events.Init();
    }

    /// <summary>
    /// Overwrites the save file with the serialized model. An IO failure is logged as a warning and
    /// not rethrown, so the update loop keeps running.
    /// </summary>
    private void SaveProgress()
    {
        try
        {
            File.WriteAllText(Application.persistentDataPath + "/" + ProgressData.ID, Model.Serialize());
        }
        catch (Exception e)
        {
            ExternalServices.Applogs.Log("MainApp.SaveProgress." + e.Message, e.StackTrace, LogType.Warning);
        }
    }

    private void Update()
    {
        // On the first frame only, lastUpdate5 starts now, so the first periodic save comes five
        // seconds later. lastUpdate1 starts at zero, so the one-second block runs as soon as more
        // than a second has passed since startup.
        if (InitializeFlag)
        {
            InitializeFlag = false;
            lastUpdate5 = Time.realtimeSinceStartup;
            InitView();
            WasInitialized = true;
        }

        if (WasInitialized)
        {
            // Waits for the IP request to finish, whether or not it succeeded, and then sends the
            // initial events once.
            if (_ipInfo.requestFinished == true && _dwhInitialEventsTracked == false)
            {
                _dwhInitialEventsTracked = true;
                ExternalServices.DWH.TrackInitialEvents(Model.GameData.IsFirstSession, _ipInfo);
            }
            if (!_stopUpdate)
                Model.Update();

            if (Time.realtimeSinceStartup - lastUpdate1 > 1.0f)
            {
                lastUpdate1 = Time.realtimeSinceStartup;

                // Destroys every AudioSource on this object that reports not playing, except the
                // music source. These are the sources that PlaySound adds.
                AudioSource[] sources = GetComponents<AudioSource>();
                foreach (AudioSource source in sources)
                {
                    if (source.isPlaying == false && source != Music)
                    {
                        Destroy(source);
                    }
                }

                if (_ViewModel != null)
                {
                    _ViewModel.Update1s();
                }
            }

            if (Time.realtimeSinceStartup - lastUpdate5 > 5.0f)
            {
                lastUpdate5 = Time.realtimeSinceStartup;
                SaveProgress();
                IStageData stageData = Model.GameData.GetStage(StageType.DEFAULT);
                // Every five seconds, the default stage's progress and the coin totals are sent as
                // a sync event.
                ExternalServices.DWH.TrackEvent(new SyncDWHEvent(
                    latestEntityDiscovered: stageData.LatestEntityDiscovered,
                    coins: Model.GameData.PlayerCoins,
                    totalEarned: Model.GameData.StatTotalCoins,
                    mutatorEntity: stageData.EggEntityId,
                    mutatorStep: stageData.MutatorValue,
                    mutatorBuffer: stageData.MutatorBufferSize,
                    mutatorStepPrice: stageData.MutatorStepPrice));
                
                // The ready flag is cleared before sending, so each batch of conversion data is
                // tracked once.
                if (ExternalServices.Appsflyer.ConversionDataReady)
                {
                    ExternalServices.Appsflyer.ConversionDataReady = false;
                    ExternalServices.DWH.TrackEvent(new AppsFlyerDWHEvent(
                        appsFlyerId: ExternalServices.Appsflyer.AppsFlyerId,
                        appsFlyerDataJSON: ExternalServices.Appsflyer.ConversionData));
                }
            }
        }
    }

    /// <summary>
    /// Used for restarting game if app was in background for a long time.
    /// </summary>
    private double pausedTime;
    /// <summary>
    /// On pause this stores the server timestamp. On resume, a pause longer than
    /// BackgroundRestartTime * 3600 timestamp units (7200 for a value of 2) reloads the scene
    /// without saving. pausedTime stays 0 until the first pause, and a zero value skips the check.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            pausedTime = ServerTime.GetTimestamp();
        }
        else
        {
            if (pausedTime != 0 && ServerTime.GetTimestamp() - pausedTime > (Definitions.Config.BackgroundRestartTime * 60 * 60))
            {
                Restart();
            }
        }
    }


    /// <summary>
    /// Optionally saves, then clears DOTween's tweens and reloads the active scene. Static fields
    /// such as instance and the Logger singleton keep their values across the reload.
    /// </summary>
    public static void Restart(bool saveProgress = false)
    {
        if (saveProgress)
            instance.SaveProgress();

        DOTween.Clear(false);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Maps a stage to its atlas name. With the new character definition on the default stage, 7
    /// maps to era5, 6 to era4, 4 and 5 to era4_fish and era5_fish, and other ids to era plus the
    /// id. Otherwise, default stages use era plus the id and other stages use event plus the id, so
    /// event stage 3 gives event3.
    /// </summary>
    public static Sprite GetSprite(StageType stageType, int stageId, string entityGraphics)
    {
        string atlasName;

        if (Model.GameData.UseNewCharacterDefinition == 1 && stageType == StageType.DEFAULT)
        {
            if (stageId >= 4 && stageId <= 7)
            {
                if (stageId == 7)
                {
                    atlasName = "era5";
                }
                else if (stageId == 6)
                {
                    atlasName = "era4";
                }
                else // 4, 5 => "era{n}_fish"
                {
                    atlasName = "era" + stageId + "_fish";
                }
            }
            else
            {
                atlasName = (stageType == StageType.DEFAULT ? "era" : "event") + stageId.ToString();
            }
        }
        else
        {
            atlasName = (stageType == StageType.DEFAULT ? "era" : "event") + stageId.ToString();
        }

        return GetSprite(atlasName, entityGraphics);
    }

    public static Sprite GetSprite(EntityInstance entityInstance)
    {
        string entityGraphics = entityInstance.StageHelper.GetStageEntitiesDefinition().GetGraphics(entityInstance.Id);

        return GetSprite(entityInstance.StageType, entityInstance.StageId, entityGraphics);
    }

    /// <summary>
    /// Loads the atlas from the Graphics folder on first request and caches it, then scans it
    /// linearly for an exact name match. Returns null when no sprite in the atlas matches.
    /// </summary>
    public static Sprite GetSprite(string atlasName, string spriteName)
    {
        if (!instance.AtlasSprites.ContainsKey(atlasName))
        {
            instance.AtlasSprites.Add(atlasName, Resources.LoadAll<Sprite>("Graphics/" + atlasName));
        }

        if (instance.AtlasSprites.ContainsKey(atlasName))
        {
            Sprite[] atlas = instance.AtlasSprites[atlasName];
            foreach (Sprite s in atlas)
            {
                if (s.name == spriteName)
                {
                    return s;
                }
            }
        }

        return null;
    }

    public static void PlayMusic()
    {
        // Both music calls do nothing before Start has run or when the object has no AudioSource.
        if (instance != null && instance.Music != null)
        {
            instance.Music.Play();
        }
    }

    public static void StopMusic()
    {
        if (instance != null && instance.Music != null)
        {
            instance.Music.Stop();
        }
    }

    /// <summary>
    /// Sound effects also follow the MusicOn setting. Each call adds a new AudioSource to this
    /// object, and Update's one-second sweep later destroys sources that report not playing.
    /// </summary>
    public static void PlaySound(string name)
    {
        if (Model.GameData.MusicOn)
        {
            AudioSource source = instance.gameObject.AddComponent<AudioSource>();
            AudioClip clip = Resources.Load<AudioClip>(name);
            source.PlayOneShot(clip);
        }
    }
}
