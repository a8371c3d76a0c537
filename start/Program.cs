// The start: does the engine's part for the game. It registers what each scene that the game loads
// holds (the game's own classes; scenes and prefabs are engine data, not shipped), loads the first
// scene, runs frames, feeds typed controller input and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game;
using UnityEngine;

public static class Program
{
    // What the UI scenes hold: the layers screens are parented under, by tag.
    static readonly string[] UILayers = { "UIBackgroundLayer", "UIMenuLayer0", "UIMenuLayer1", "UIPopupLayer", "UIPauseMenuLayer", "UITRCLayer", "UIIndependantMenuLayer", "UIIndependantMenu" };

    const int SettleFrames = 3000;

    static string _lastScreen = "";

    static int Main(string[] args)
    {
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        Boot();
        Play(input);
        return 0;
    }

    /// <summary>
    /// Runs the typed lines up to `quit` or the end of the input, then closes the program as the
    /// engine does (Application.Quit: OnApplicationQuit to the behaviours, the player preferences written).
    /// </summary>
    public static void Play(TextReader input)
    {
        string line;
        while ((line = input.ReadLine()) != null && Run(line.Trim()))
        {
        }
        Application.Quit();
    }

    /// <summary>Runs one typed line; false once the start is to end.</summary>
    static bool Run(string line)
    {
        if (line.Length == 0 || line.StartsWith("#"))
        {
            return true;
        }
        if (line == "quit")
        {
            return false;
        }
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words[0] == "repeat")
        {
            // "repeat N: a; b; ..." runs the lines N times, or until the game on the field is over.
            int colon = line.IndexOf(':');
            string[] lines = line.Substring(colon + 1).Split(';');
            for (int i = int.Parse(line.Substring(6, colon - 6)); i > 0 && !(ManagerSingleton<BallGameModel>.IsValid() && ManagerSingleton<BallGameModel>.Instance.IsGameOver); i--)
            {
                if (!lines.All(l => Run(l.Trim())))
                {
                    return false;
                }
            }
            return true;
        }
        if (words[0] == "wait")
        {
            RunAndPrint(words.Length > 1 ? int.Parse(words[1]) : 30);
            return true;
        }
        if (words[0] == "tap" || words[0] == "swipe")
        {
            string error = words[0] == "tap" ? Tap(string.Join(" ", words.Skip(1)))
                : Swipe(string.Join(" ", words.Skip(1).Take(words.Length - 2)), words[words.Length - 1]);
            if (error != null)
            {
                Console.WriteLine("? " + error);
                return true;
            }
        }
        else if (!Press(words[0]))
        {
            Console.WriteLine("? unknown button '" + words[0] + "'; buttons: " + string.Join(" ", ButtonNames()));
            return true;
        }
        // Settle runs no frame on the field: the play goes on, and the keys file's waits time the next press.
        Settle();
        return !Application.isQuitting;
    }

    /// <summary>Loads the first scene and runs the boot until its screen settles.</summary>
    public static void Boot()
    {
        RegisterScenes();
        Application.LoadLevel("DeviceCheck");
        Settle();
    }

    /// <summary>
    /// The typed names: the UI inputs of the game's controller mapping without their "UI_" prefix
    /// (Select, Back, Start, Up, Down, ...), or any other input name of the mapping.
    /// </summary>
    static IEnumerable<string> ButtonNames()
    {
        return Enum.GetNames(typeof(InputUtils.eInput)).Where(n => n != "Count").Select(n => n.StartsWith("UI_") ? n.Substring(3) : n)
            .Concat(Directions.Keys).Distinct();
    }

    // The directional pad: an axis of the controller mapping pushed to one end.
    static readonly Dictionary<string, KeyValuePair<InputUtils.eInput, float>> Directions = new Dictionary<string, KeyValuePair<InputUtils.eInput, float>>(StringComparer.OrdinalIgnoreCase)
    {
        { "Up", new KeyValuePair<InputUtils.eInput, float>(InputUtils.eInput.DPad_Vertical, 1f) },
        { "Down", new KeyValuePair<InputUtils.eInput, float>(InputUtils.eInput.DPad_Vertical, -1f) },
        { "Left", new KeyValuePair<InputUtils.eInput, float>(InputUtils.eInput.DPad_Horizontal, -1f) },
        { "Right", new KeyValuePair<InputUtils.eInput, float>(InputUtils.eInput.DPad_Horizontal, 1f) },
    };

    /// <summary>
    /// Presses a controller button (or pushes the pad) for two frames, as a short press (the swing longer), through the
    /// game's input layer, then lets it go for a frame. False for a name the mapping does not have.
    /// </summary>
    public static bool Press(string name)
    {
        InputUtils.eInput button;
        float power = 1f;
        KeyValuePair<InputUtils.eInput, float> direction;
        if (Directions.TryGetValue(name, out direction))
        {
            button = direction.Key;
            power = direction.Value;
        }
        else if (!Enum.TryParse("UI_" + name, true, out button) && !Enum.TryParse(name, true, out button))
        {
            return false;
        }
        string inputName = InputUtils.GetInputName(button, (int)GameFramework.Device.UnityInputDevice1);
        // A swing is held through its first part, as a player swings (one let go sooner is checked).
        for (int i = 0; i < (button == InputUtils.eInput.Batting_Swing ? 6 : 2); i++)
        {
            InputManagerAbstractionLayer.Instance.AddInput(inputName, power);
            Engine.RunFrame();
        }
        Engine.RunFrame();
        return true;
    }

    // The screen is looked at every few frames (a sixth of a second).
    const int LookEvery = 5;

    /// <summary>
    /// A tap on a button of the screen, named by its label's text or its object's name ("Random Team",
    /// "UpArrow"), or by a path of names ("LeftTeam/Random Team") when several match: the UI library
    /// sends it a press, a release and a click, as when it is touched. An error text, or null.
    /// </summary>
    public static string Tap(string name)
    {
        string error;
        GameObject target = Find(UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(Clickable).Select(b => b.gameObject), name, out error);
        if (target == null)
        {
            return error;
        }
        UICamera.Notify(target, "OnPress", true);
        Engine.RunFrame();
        UICamera.Notify(target, "OnPress", false);
        UICamera.Notify(target, "OnClick", null);
        Engine.RunFrame();
        return null;
    }

    /// <summary>An enabled button, or another script of the screen that takes a click.</summary>
    static bool Clickable(MonoBehaviour behaviour)
    {
        UIButton button = behaviour as UIButton;
        return button != null ? button.isEnabled : behaviour.enabled
            && behaviour.GetType().GetMethod("OnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic) != null;
    }

    /// <summary>
    /// A swipe up or down over an object that watches for swipes, named as for Tap ("LeftTeamSwipe"):
    /// the finger is pressed on it, moved a quarter of the screen's height and lifted. An error text, or null.
    /// </summary>
    public static string Swipe(string name, string direction)
    {
        if (direction != "up" && direction != "down")
        {
            return "swipe NAME up|down";
        }
        string error;
        GameObject target = Find(UnityEngine.Object.FindObjectsOfType<UISwipeMonitor>().Where(m => m.enabled).Select(m => m.gameObject), name, out error);
        if (target == null)
        {
            return error;
        }
        Vector3 start = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        Input.SetMousePosition(start);
        UICamera.Notify(target, "OnPress", true);
        Engine.RunFrame();
        Input.SetMousePosition(start + new Vector3(0f, (direction == "up" ? 1 : -1) * Screen.height / 4f, 0f));
        Engine.RunFrame();
        UICamera.Notify(target, "OnPress", false);
        Engine.RunFrame();
        return null;
    }

    /// <summary>The one active object of the candidates named so; the error says why there is none.</summary>
    static GameObject Find(IEnumerable<GameObject> candidates, string name, out string error)
    {
        List<GameObject> found = candidates.Where(go => go.activeInHierarchy && Matches(go, name)).Distinct().ToList();
        error = found.Count == 0 ? "nothing named '" + name + "' to touch on the screen"
            : found.Count > 1 ? "several '" + name + "': " + string.Join(", ", found.Select(PathOf)) : null;
        return found.Count == 1 ? found[0] : null;
    }

    /// <summary>The object is named so, or its label reads so; a path's first names are those of its parents.</summary>
    static bool Matches(GameObject go, string path)
    {
        string[] names = path.Split('/');
        if (go.name != names[names.Length - 1] && !go.GetComponentsInChildren<UILabel>().Any(l => PlainText(l.text) == names[names.Length - 1]))
        {
            return false;
        }
        int next = names.Length - 2;
        for (Transform parent = go.transform.parent; parent != null && next >= 0; parent = parent.parent)
        {
            if (parent.name == names[next])
            {
                next--;
            }
        }
        return next < 0;
    }

    static string PathOf(GameObject go)
    {
        return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
    }

    /// <summary>A label's text without the UI library's markup ([b], [/b], colours ...).</summary>
    static string PlainText(string text)
    {
        return System.Text.RegularExpressions.Regex.Replace(text ?? "", @"\[[^\]]*\]", "");
    }

    /// <summary>
    /// Runs frames until the screen has not changed for five seconds, or SettleFrames pass, or the game
    /// is on the field (where the play goes on, and the keys reach it from its first pitch). A download
    /// under way holds the next frame until it ends: it takes real time, and the frames here take next to
    /// none, so what the keys meet does not hang on how long it takes.
    /// </summary>
    public static void Settle()
    {
        int still = 0;
        for (int i = 1; i <= SettleFrames && still < 150 && !Application.isQuitting && CurrentContexts() != "eInGameContext"; i++)
        {
            while (Engine.IsFetching)
            {
                System.Threading.Thread.Sleep(1);
            }
            Engine.RunFrame();
            if (i % LookEvery == 0)
            {
                still = PrintScreen() ? 0 : still + LookEvery;
            }
        }
    }

    static void RunAndPrint(int frames)
    {
        for (int i = 1; i <= frames; i++)
        {
            Engine.RunFrame();
            if (i % LookEvery == 0 || i == frames)
            {
                PrintScreen();
            }
        }
    }

    /// <summary>The text of the active labels on the screen.</summary>
    public static List<string> Labels()
    {
        return UnityEngine.Object.FindObjectsOfType<UILabel>()
            .Where(l => l.enabled && l.gameObject.activeInHierarchy && !string.IsNullOrEmpty(l.text))
            .Select(l => l.text.Replace("\n", " / ")).ToList();
    }

    /// <summary>Prints the current context and the active labels' text when they changed.</summary>
    static bool PrintScreen()
    {
        string screen = "[" + CurrentContexts() + "]\n" + string.Join("\n", Labels().Select(l => "  " + l));
        if (screen == _lastScreen)
        {
            return false;
        }
        _lastScreen = screen;
        Console.WriteLine("---- " + screen);
        return true;
    }

    /// <summary>The current context of each flow, joined by " + ".</summary>
    public static string CurrentContexts()
    {
        if (!ManagerSingleton<BootManager>.IsValid() || ManagerSingleton<BootManager>.Instance.GameContextSystem == null)
        {
            return Application.loadedLevelName;
        }
        var system = ManagerSingleton<BootManager>.Instance.GameContextSystem;
        var names = new List<string>();
        Add(names, system.GetContextMgr<GameFlowContextMgr>(), typeof(GameFlowContextMgr.ContextUid));
        Add(names, system.GetContextMgr<LoadingFlowContextMgr>(), typeof(LoadingFlowContextMgr.ContextUid));
        Add(names, system.GetContextMgr<PauseMenuFlowContextMgr>(), typeof(PauseMenuFlowContextMgr.ContextUid));
        Add(names, system.GetContextMgr<PopupFlowContextMgr>(), typeof(PopupFlowContextMgr.ContextUid));
        return string.Join(" + ", names);
    }

    static void Add(List<string> names, GFContextLib.GFContextMgr mgr, Type uids)
    {
        if (mgr != null && mgr.CurrentContextUid != 0)
        {
            names.Add(Enum.GetName(uids, mgr.CurrentContextUid) ?? mgr.CurrentContextUid.ToString());
        }
    }

    /// <summary>Registers what each scene that the game loads holds, and the project's settings.</summary>
    public static void RegisterScenes()
    {
        // The project's script execution order: the input layer ages its inputs after every reader saw them.
        Engine.SetExecutionOrder(typeof(InputManagerAbstractionLayer), 1000);
        Engine.RegisterScene("DeviceCheck", () => new GameObject("DeviceCheck").AddComponent<DeviceCheck>());
        InGameScenes.Register();
        Engine.RegisterScene("Bootstrap", () =>
        {
            Scene.Data(new GameObject("GlobalData").AddComponent<GlobalData>());
            AchievementScenes.Bootstrap();
            new GameObject("BootManager").AddComponent<BootManager>();
            InGameScenes.BootstrapNetworkObjects();
            // The game's model, which the menus reach (the options set its difficulty), with its data assets.
            Scene.Data(ManagerSingleton<BallGameModel>.Instance);
            Scene.Prefabs();
            MenuScenes.Prefabs();
            PauseScenes.Prefabs();
            SeasonScenes.Prefabs();
            foreach (string layer in UILayers)
            {
                GameObject layerObject = new GameObject(layer);
                layerObject.tag = layer;
                UnityEngine.Object.DontDestroyOnLoad(layerObject);
            }
            // The menu that stays over every screen (saving icon, prompts, timers).
            IndependantMenuView independantMenu = GameObject.FindGameObjectWithTag("UIIndependantMenu").AddComponent<IndependantMenuView>();
            // The loading icon's ring of bars.
            LoadingIcon loadingIcon = independantMenu.SavingIcon.AddComponent<LoadingIcon>();
            Scene.Set(loadingIcon, "_sprites", Enumerable.Range(0, 8).Select(i => Scene.Child<UISprite>(loadingIcon.gameObject, "Bar" + i)).ToArray());
        });
        Engine.RegisterScene("PersistentAssets", () =>
        {
            GameObject initializer = new GameObject("BootstrapInitialization");
            initializer.tag = "BootstrapInitialization";
            initializer.AddComponent<SceneInitialization>();
            SeasonScenes.PersistentAssets();
        });
        Engine.RegisterScene("MainMenu_RBI15", () =>
        {
            GameObject stadium = new GameObject("MainMenusStadium");
            stadium.tag = "MainMenusStadium";
            // The front end's two animated parts: the stadium and the cameras.
            FrontEndSceneManager frontEnd = stadium.AddComponent<FrontEndSceneManager>();
            Animator stadiumAnimator = stadium.AddComponent<Animator>();
            stadiumAnimator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animators/FrontEndStadium");
            Animator camerasAnimator = Scene.Child<Animator>(stadium, "Cameras");
            camerasAnimator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animators/FrontEndCameras");
            Scene.Set(frontEnd, "_animationController", new[] { stadiumAnimator, camerasAnimator });
            // The front end's team assets (the game on the field clears them), one an eTeam in its
            // order; their logos are blank.
            Scene.Set(ManagerSingleton<TeamAssets>.Instance, "_teams", Enumerable.Range(0, (int)eTeam.Count).Select(team =>
            {
                SingleTeamAssets assets = new SingleTeamAssets();
                Scene.Set(assets, "_team", (eTeam)team);
                return assets;
            }).ToList());
        });
    }
}
