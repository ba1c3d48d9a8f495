/*
 * The host: does what the Unity player does with the game's two scenes. It builds the Preloader
 * and Main scenes from code and runs the player on the commands read from standard input.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Registers one builder per scene with SceneManager and only then calls Player.Run, so both scene
/// names are known before the run asks for the first one, Preloader.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        SceneManager.AddScene("Preloader", BuildPreloader);
        SceneManager.AddScene("Main", BuildMain);
        Player.Run("Preloader", "1.0.0", "com.example.game", Console.In);
    }

    /// <summary>
    /// The Preloader component is added last, after its bar objects exist, because Unity runs a
    /// component's Awake inside AddComponent and it would otherwise find no children there.
    /// </summary>
    private static void BuildPreloader()
    {
        GameObject preloader = new GameObject("Preloader");
        GameObject barBg = Child("ProgressBarBg", preloader);
        ((RectTransform)barBg.transform).sizeDelta = new Vector2(600, 40);
        Child("ProgressBarFg", barBg);
        preloader.AddComponent<Preloader>();
    }

    private static void BuildMain()
    {
        GameObject camera = new GameObject("Camera");
        // A z of -10 puts the camera in front of sprites at z 0, as a Unity camera looks along +z
        // by default.
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        camera.AddComponent<MouseEventsDispatcher>();
        CamerController camerController = camera.AddComponent<CamerController>();
        // These fields are set after AddComponent has returned, so the controller's Awake has
        // already run without them, while its Start, which runs later, sees them.
        camerController.speed = 3;
        camerController.clampLeft = -2;
        camerController.clampRight = 2;

        GameObject services = new GameObject("ExternalServices");
        services.AddComponent<ExternalServices>();
        services.AddComponent<FacebookService>();
        services.AddComponent<AdsService>().Service = AdService.IronSource;
        services.AddComponent<DWHService>();
        services.AddComponent<AppsFlyerService>();
        services.AddComponent<ApplogsService>();
        services.AddComponent<OneSignalService>();

        GameObject mainApp = new GameObject("MainApp");
        mainApp.AddComponent<MainApp>();
        AudioSource music = mainApp.AddComponent<AudioSource>();
        // Resources.Load gives null when no clip is at audio/music, and the source then loops
        // nothing.
        music.clip = Resources.Load<AudioClip>("audio/music");
        music.loop = true;

        GameObject game = new GameObject("Game");
        Child("Stages", game);
        GameObject museum = Child("Museum", game);
        Child("Bg", museum).AddComponent<SpriteRenderer>();
        Child("BgParallax", museum);
        Child("FishContainer", museum);
        GameObject hand = Child("TutorialHand", game);
        Child("Hand", hand).AddComponent<SpriteRenderer>();
        // The TutorialHand component sits on the TutorialHand object, whose only child Hand holds
        // the sprite; TutorialHand shows or hides its children, so hiding it hides the sprite.
        game.AddComponent<GameController>().TutorialHand = hand.AddComponent<TutorialHand>();

        // The canvas comes from a prefab, not from code, and is created after every other object
        // of the scene.
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/MainCanvas"));
    }

    /// <summary>
    /// SetParent keeps the world position by default, so the new object stays at the world origin
    /// instead of taking on the parent's offset.
    /// </summary>
    private static GameObject Child(string name, GameObject parent)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }
}
