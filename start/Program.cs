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
        string line;
        while ((line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            if (line == "quit")
            {
                break;
            }
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words[0] == "wait")
            {
                RunAndPrint(words.Length > 1 ? int.Parse(words[1]) : 30);
                continue;
            }
            if (words[0] == "tap")
            {
                if (!Tap(line.Substring(3).Trim()))
                {
                    Console.WriteLine("? nothing on the screen reads '" + line.Substring(3).Trim() + "'");
                    continue;
                }
                Settle();
                continue;
            }
            if (!Press(words[0]))
            {
                Console.WriteLine("? unknown button '" + words[0] + "'; buttons: " + string.Join(" ", ButtonNames()));
                continue;
            }
            Settle();
            if (Application.isQuitting)
            {
                break;
            }
        }
        return 0;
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
    /// Presses a controller button (or pushes the pad) for two frames, as a short press, through the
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
        for (int i = 0; i < 2; i++)
        {
            InputManagerAbstractionLayer.Instance.AddInput(inputName, power);
            Engine.RunFrame();
        }
        Engine.RunFrame();
        return true;
    }

    /// <summary>
    /// Taps the touch screen on the active widget that reads the text (or the active object of that
    /// name): the UI library sends OnClick to the widget's button, the first object up from it
    /// with a script that takes OnClick. False when nothing on the screen reads it.
    /// </summary>
    public static bool Tap(string text)
    {
        GameObject widget = UnityEngine.Object.FindObjectsOfType<UILabel>()
            .Where(l => l.enabled && l.gameObject.activeInHierarchy && l.text == text).Select(l => l.gameObject).FirstOrDefault()
            ?? UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.activeInHierarchy && g.name == text);
        for (Transform t = widget == null ? null : widget.transform; t != null; t = t.parent)
        {
            if (t.GetComponents<MonoBehaviour>().Any(b => b.GetType().GetMethod("OnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic) != null))
            {
                UICamera.Notify(t.gameObject, "OnClick", null);
                Engine.RunFrame();
                return true;
            }
        }
        return false;
    }

    /// <summary>Runs frames until the screen has not changed for five seconds, or SettleFrames pass.</summary>
    public static void Settle()
    {
        int still = 0;
        for (int i = 0; i < SettleFrames && still < 150 && !Application.isQuitting; i++)
        {
            Engine.RunFrame();
            still = PrintScreen() ? 0 : still + 1;
        }
    }

    static void RunAndPrint(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.RunFrame();
            PrintScreen();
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
        });
    }
}
