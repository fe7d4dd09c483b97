// The start: a console host that stands where Unity's player would. It builds the app's scenes
// from the real classes, runs frames of 1/60 s and reads one command a line from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// One frame is about 0.0167 s, so `wait 1` runs 60 frames and `wait 0.5` runs 30.
    /// </summary>
    public const float FrameTime = 1f / 60f;

    /// <summary>
    /// The position in this array is the build index: Boot is 0. Engine.Load receives the whole
    /// list, so a scene script's SceneManager.LoadScene by name or by index resolves against these
    /// entries and their build actions.
    /// </summary>
    public static readonly (string name, Action build)[] Scenes =
    {
        ("Boot", BuildBoot),
        ("MainScene", BuildMainScene),
        ("SetupScene", BuildSetupScene)
    };

    // The buttons of the scene that is built last, by name.
    private static readonly Dictionary<string, Action> buttons = new Dictionary<string, Action>();

    public static void Main()
    {
        // Boot is built at once, before any frame runs, so the first Show already lists its
        // objects.
        Load("Boot");
        Show();
        string line;
        // Reading stops once Application.hasQuit is set, at the end of standard input, or at a
        // line that is exactly `quit` after trimming. The `click quit` button is a different
        // command, which goes through Run.
        while (!Application.hasQuit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Run(line);
            Show();
        }
    }

    // Starts afresh from the named scene of the build.
    public static void Load(string scene)
    {
        // The scene is looked up by name, and its position in Scenes is passed on as the build
        // index of the scene to open.
        Engine.Load(Array.FindIndex(Scenes, s => s.name == scene), Scenes);
    }

    public static void Wait(float seconds)
    {
        // The count is rounded to whole frames. For example, 0.005 s gives 0 frames, and a
        // negative time runs none.
        for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
            Frame();
    }

    // The active component of that type on the named object.
    public static T Find<T>(string name) where T : Object
    {
        // This returns the first match by name, or null when no found object of type T has that
        // name.
        return Object.FindObjectsOfType<T>().FirstOrDefault(o => o.name == name);
    }

    /// <summary>
    /// This help text is printed after every command that is not understood.
    /// </summary>
    public const string Commands = "Commands: wait SECONDS, drag DX DY SECONDS, key NAME, pick OBJECT INDEX, toggle OBJECT, click BUTTON, quit";

    // A word of a command that names nothing here, or is missing.
    private class NotUnderstood : Exception
    {
        public NotUnderstood(string message) : base(message)
        {
        }
    }

    // Whether the last frame that the host ran loaded a scene.
    private static bool loaded;

    // Runs one command; after a frame that loaded a scene, one more, so the new scene has started.
    public static void Run(string command)
    {
        // Empty entries are removed, so repeated spaces do no harm. A blank line gives no words
        // and returns without running a frame.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        // This is reset so that a scene loaded during an earlier command does not earn this
        // command an extra frame.
        loaded = false;
        try
        {
            switch (words[0])
            {
                case "wait":
                    Wait(Number(words, 1));
                    break;
                case "drag":
                    Drag(Number(words, 1), Number(words, 2), Number(words, 3));
                    break;
                case "key":
                    // Enum.TryParse ignores case but also accepts any integer string, such as
                    // "999". IsDefined turns such strings away unless they match a real KeyCode.
                    // Word has already checked that words[1] exists, so the message can use it.
                    if (!Enum.TryParse(Word(words, 1), true, out KeyCode key) || !Enum.IsDefined(key))
                        throw new NotUnderstood("\"" + words[1] + "\" is no key");
                    Input.PressKey(key);
                    Frame();
                    break;
                case "pick":
                    // The number is truncated, so `pick QualityDropdown 2.7` sets index 2.
                    Named<Dropdown>(words, 1).value = (int)Number(words, 2);
                    Frame();
                    break;
                case "toggle":
                    Toggle toggle = Named<Toggle>(words, 1);
                    toggle.isOn = !toggle.isOn;
                    Frame();
                    break;
                case "click":
                    // Only the scene built last registers buttons, and Boot and MainScene register
                    // none. So `click` is understood only in SetupScene, for reload, quit and
                    // browse.
                    if (!buttons.TryGetValue(Word(words, 1), out Action click))
                        throw new NotUnderstood("\"" + words[1] + "\" is no button here");
                    click();
                    Frame();
                    break;
                default:
                    throw new NotUnderstood("\"" + words[0] + "\" is no command");
            }
        }
        catch (NotUnderstood mistake)
        {
            Console.WriteLine("Not understood: " + mistake.Message);
            Console.WriteLine(Commands);
            return;
        }
        // Engine.Frame opens a newly loaded scene at the end of its frame. The new objects' Start
        // and Update methods first run in this extra frame.
        if (loaded)
            Frame();
    }

    private static void Frame()
    {
        // Scenes are compared by reference, and Engine.Open creates a new Scene on every load. A
        // reload of the same scene therefore also sets loaded.
        Scene scene = SceneManager.GetActiveScene();
        Engine.Frame(FrameTime);
        loaded = SceneManager.GetActiveScene() != scene;
    }

    private static string Word(string[] words, int index)
    {
        // The message names the command, which is words[0], rather than the missing word.
        if (index >= words.Length)
            throw new NotUnderstood("\"" + words[0] + "\" needs more words");
        return words[index];
    }

    private static float Number(string[] words, int index)
    {
        // The invariant culture makes "0.5" parse the same way under any system locale.
        // NumberStyles.Float also allows a sign and an exponent, as in "-1e-1".
        if (!float.TryParse(Word(words, index), NumberStyles.Float, CultureInfo.InvariantCulture, out float number))
            throw new NotUnderstood("\"" + words[index] + "\" is no number");
        return number;
    }

    // The named object's component, or a mistake.
    private static T Named<T>(string[] words, int index) where T : Object
    {
        // This throws when the word is missing or when no object of that name carries a T.
        return Find<T>(Word(words, index)) ?? throw new NotUnderstood("\"" + words[index] + "\" is no " + typeof(T).Name + " here");
    }

    // A left mouse drag spread over that time.
    public static void Drag(float dx, float dy, float seconds)
    {
        // There is always at least one step. For example, `drag 120 0 0.5` moves 4 units in each
        // of 30 frames. The press frame before the steps and the release frame after them make 32
        // frames in all.
        int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
        // The button goes down a frame before any motion, so the scripts see the press before the
        // first move.
        Input.SetMouseButton(true);
        Frame();
        for (int i = 0; i < frames; i++)
        {
            Input.mousePosition += new Vector3(dx / frames, dy / frames, 0f);
            Frame();
        }
        Input.SetMouseButton(false);
        Frame();
    }

    // What a visitor would see.
    private static void Show()
    {
        Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
        Console.WriteLine("Shown: " + string.Join(", ", Object.FindObjectsOfType<GameObject>().Select(o => o.name)));
        Console.WriteLine("  Screen: " + Screen.width + "x" + Screen.height + (Screen.fullScreen ? " fullscreen" : " windowed")
            + ", frame rate " + Application.targetFrameRate + ", V-sync " + QualitySettings.vSyncCount
            + ", quality " + QualitySettings.names[QualitySettings.GetQualityLevel()]);
        // Only MainScene builds an object named Shoe, so this line appears only there.
        TouchRotateObject shoe = Find<TouchRotateObject>("Shoe");
        if (shoe != null)
        {
            Vector3 angles = shoe.transform.localEulerAngles;
            // Rounding comes before the modulo. For example, 359.6 rounds to 360 and is printed as
            // 0.
            Console.WriteLine("  Shoe rotation: " + string.Join(", ", new[] { angles.x, angles.y, angles.z }.Select(a => (int)Math.Round(a) % 360)));
        }
        foreach (Animator animator in Object.FindObjectsOfType<Animator>())
        {
            // Any parameter whose GetBool is true is listed, and this includes triggers that have
            // been set. A trigger is marked as such.
            var set = animator.parameters.Where(p => animator.GetBool(p.name))
                .Select(p => p.type == AnimatorControllerParameterType.Trigger ? p.name + " (trigger)" : p.name);
            if (set.Any())
                Console.WriteLine("  " + animator.name + ": " + string.Join(", ", set));
        }
        foreach (Text text in Object.FindObjectsOfType<Text>())
            Console.WriteLine("  " + text.name + ": " + text.text);
        foreach (TMP_Text text in Object.FindObjectsOfType<TMP_Text>())
            Console.WriteLine("  " + text.name + ": " + text.text.Replace("\n", " | "));
        // Dropdowns without options are skipped, because options[value] would index an empty list.
        foreach (Dropdown dropdown in Object.FindObjectsOfType<Dropdown>().Where(d => d.options.Count > 0))
            Console.WriteLine("  " + dropdown.name + ": " + dropdown.options[dropdown.value].text);
        foreach (Toggle toggle in Object.FindObjectsOfType<Toggle>())
            Console.WriteLine("  " + toggle.name + ": " + (toggle.isOn ? "on" : "off"));
        foreach (Image image in Object.FindObjectsOfType<Image>())
        {
            if (image.sprite != null)
                Console.WriteLine("  " + image.name + ": " + image.sprite.name + " " + image.sprite.texture.width + "x" + image.sprite.texture.height);
        }
    }

    /// <summary>
    /// Leaving parent null keeps the new object at the root of the scene.
    /// </summary>
    private static T Make<T>(string name, Transform parent = null) where T : Component, new()
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    // Sets a [SerializeField] private field, as the scene's saved values would.
    public static void Serialize(object target, string field, object value)
    {
        // The name must match a private instance field declared on the target's own runtime type.
        // GetField with these flags finds no other field.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    public static void BuildBoot()
    {
        // Each build clears the buttons first, so buttons from an earlier scene can no longer be
        // clicked.
        buttons.Clear();
        SceneLoader loader = Make<SceneLoader>("SceneLoader");
        loader.countdownText = Make<Text>("Countdown");
        // The countdown runs for 3 seconds. The loader's public fields are set directly, so
        // Serialize is not needed.
        loader.countdownTime = 3f;
    }

    // The exhibit: the shoe with four features, turned by mouse drags, and the director with four
    // hotspots in the order of GetAnimKeysForIndex.
    public static void BuildMainScene()
    {
        buttons.Clear();
        Variables.ActiveScene.Set("interactionThreshold", 1f);
        Make<Camera>("MainCamera").transform.position = new Vector3(0f, 0f, -5f);

        Transform shoe = Make<TouchRotateObject>("Shoe").transform;
        IdleDetection idle = shoe.gameObject.AddComponent<IdleDetection>();
        idle.rotationTarget = shoe;
        HasInteracted interacted = shoe.gameObject.AddComponent<HasInteracted>();
        interacted.rotatingTarget = shoe;
        interacted.rotationReferenceTransform = Camera.main.transform;

        // Dragging to the right brings them to the front in this order.
        string[] features = { "Hyperzone", "Strike", "Rods", "Lightlock" };
        // The camera stands at z = -5, so (0, 0, -1) is nearest to it and Hyperzone starts at the
        // front. Drags to the right then bring the other features forward in turn.
        Vector3[] places = { new Vector3(0f, 0f, -1f), new Vector3(-1f, 0f, 0f), new Vector3(0f, 0f, 1f), new Vector3(1f, 0f, 0f) };
        GameDirectorTwo director = Make<GameDirectorTwo>("GameDirector");
        director.hotspotObjects = new GameObject[4];
        director.hotspotTicks = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            Transform feature = new GameObject(features[i]).transform;
            feature.SetParent(shoe);
            feature.localPosition = places[i];

            // The Animator is added before HotSpot, because HotSpot's setters fetch it with
            // GetComponent. HotspotUsedScript becomes that animator's state behaviour.
            HotSpot hotspot = Make<Animator>("Hotspot" + features[i]).gameObject.AddComponent<HotSpot>();
            hotspot.hotspotID = features[i];
            hotspot.targetWorldObject = feature;
            hotspot.GetComponent<Animator>().AddBehaviour(new HotspotUsedScript());
            director.hotspotObjects[i] = hotspot.gameObject;

            director.hotspotTicks[i] = new GameObject("Tick" + features[i]);
            // The ticks start inactive.
            director.hotspotTicks[i].SetActive(false);
        }
        director.UiAnimation = Make<Animator>("UI");
        director.MeshAnimtion = Make<Animator>("Mesh");
        director.VideoAnimation = Make<Animator>("Video");
        director.endVideo = new GameObject("EndVideo");
        director.endVideo.SetActive(false);
        director.idleDetection = idle;
    }

    // The settings screens, the saved values, and the shared texture with a few sliced images.
    public static void BuildSetupScene()
    {
        buttons.Clear();
        FPSLimiter limiter = Make<FPSLimiter>("FPSLimiter");
        // These three fields are private, so they are set through reflection.
        Serialize(limiter, "fpsDropdown", Make<Dropdown>("FPSDropdown"));
        Serialize(limiter, "vSyncToggle", Make<Toggle>("VSyncToggle"));
        Serialize(limiter, "unlockFPSToggle", Make<Toggle>("UnlockFPSToggle"));

        Make<QualitySettingsSelector>("QualitySettings").qualityDropdown = Make<Dropdown>("QualityDropdown");

        ResolutionSelector resolution = Make<ResolutionSelector>("ResolutionSelector");
        resolution.resolutionDropdown = Make<Dropdown>("ResolutionDropdown");
        resolution.fullscreenToggle = Make<Toggle>("FullscreenToggle");

        SceneReloader reloader = Make<SceneReloader>("SceneReloader");
        reloader.hourDropdown = Make<Dropdown>("HourDropdown");
        reloader.minuteDropdown = Make<Dropdown>("MinuteDropdown");
        reloader.enableToggle = Make<Toggle>("ReloadToggle");

        Make<PlayerPrefsViewer>("PlayerPrefsViewer").outputText = Make<TextMeshProUGUI>("PlayerPrefsText");

        AppClose appClose = Make<AppClose>("AppClose");
        buttons["reload"] = appClose.ReloadCurrentScene;
        buttons["quit"] = appClose.CloseApp;

        Make<GlobalTextureManagerWithSlicing>("TextureManager");
        // The lambda looks up Instance only when the button is clicked, not while the scene is
        // built.
        buttons["browse"] = () => GlobalTextureManagerWithSlicing.Instance.OpenFileBrowser();
        foreach (string slice in new[] { "Title", "CTA", "Rubber" })
        {
            GameObject go = new GameObject(slice);
            // The object stays inactive until targetImage and sliceName are set. As in Unity, the
            // user's Awake and OnEnable wait for activation, so they run with both fields already
            // filled.
            go.SetActive(false);
            GlobalUISlicedSpriteUser user = go.AddComponent<GlobalUISlicedSpriteUser>();
            user.targetImage = go.AddComponent<Image>();
            user.sliceName = slice;
            go.SetActive(true);
        }
    }
}
