// The start's part of the in-game scenes: what the stadium scenes ("Stadium_<abbr>_D|_N"), the
// "GameManager" scene and the "Skyboxes" scene hold. Scenes are engine data and are not shipped:
// each scene is rebuilt here from the game's own classes, with blank placeholders for the art.
using System;
using System.IO;
using System.Reflection;
using Game;
using UnityEngine;

public static class InGameScenes
{
    /// <summary>Registers the in-game scenes with the engine stand-in.</summary>
    public static void Register()
    {
        foreach (string abbreviation in StadiumAbbreviations())
        {
            string name = abbreviation;
            Engine.RegisterScene("Stadium_" + name + "_D", () => Stadium(name));
            Engine.RegisterScene("Stadium_" + name + "_N", () => Stadium(name));
        }
        Engine.RegisterScene("GameManager", GameManager);
        Engine.RegisterScene("Skyboxes", Skyboxes);
    }

    /// <summary>
    /// The network-synchronized managers the boot scene holds, each on an object with its
    /// NetworkView: the multiplayer manager with its state and input sync views and the network
    /// input, and the audio scripts; and the screen wipe. For the Bootstrap scene's builder.
    /// </summary>
    public static void BootstrapNetworkObjects()
    {
        StateSyncNetworkView stateSync = NetworkObject<StateSyncNetworkView>("StateSyncNetworkView");
        StateSyncNetworkView inputSync = NetworkObject<StateSyncNetworkView>("InputSyncNetworkView");
        NetworkInput networkInput = NetworkObject<NetworkInput>("NetworkInput");
        MultiplayerManager multiplayer = NetworkObject<MultiplayerManager>("MultiplayerManager",
            "_stateSyncNetworkView", stateSync, "_inputSyncNetworkView", inputSync, "_networkInput", networkInput);
        foreach (Component part in new Component[] { stateSync, inputSync, networkInput })
        {
            part.transform.SetParent(multiplayer.transform, false);
        }
        UnityEngine.Object.DontDestroyOnLoad(multiplayer.gameObject);
        UnityEngine.Object.DontDestroyOnLoad(NetworkObject<AudioScripts>("AudioScripts").gameObject);
        // The screen wipe, whose blade art is not shipped: its animator reports each wipe state.
        GameObject wipe = new GameObject("BladeScreenWipe");
        wipe.SetActive(false);
        Animator blades = wipe.AddComponent<Animator>();
        blades.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animators/BladeScreenWipe");
        Scene.Set(wipe.AddComponent<BladeScreenWipe>(), "_bladeAnimatior", blades);
        wipe.SetActive(true);
        UnityEngine.Object.DontDestroyOnLoad(wipe);
    }

    /// <summary>
    /// A scene object holding a NetworkView and a T whose serialized fields are set from the
    /// (name, value) pairs and whose data assets are set (Scene.Data) before it wakes up; a T
    /// with a NetworkView field gets that view.
    /// </summary>
    public static T NetworkObject<T>(string name, params object[] fields) where T : Component
    {
        return SceneObject<T>(name, true, fields);
    }

    /// <summary>A scene object holding a T (and a NetworkView if asked), set up as NetworkObject does.</summary>
    static T SceneObject<T>(string name, bool withNetworkView, params object[] fields) where T : Component
    {
        GameObject holder = new GameObject(name);
        holder.SetActive(false);
        NetworkView view = withNetworkView ? holder.AddComponent<NetworkView>() : null;
        T component = holder.AddComponent<T>();
        foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
        {
            if (field.FieldType == typeof(NetworkView) && view != null)
            {
                field.SetValue(component, view);
            }
        }
        Fields(component, fields);
        Scene.Data(component);
        holder.SetActive(true);
        return component;
    }

    /// <summary>Sets the component's serialized fields from the (name, value) pairs.</summary>
    static void Fields(Component component, params object[] fields)
    {
        for (int i = 0; i < fields.Length; i += 2)
        {
            Scene.Set(component, (string)fields[i], fields[i + 1]);
        }
    }

    /// <summary>
    /// A blank prefab of T with the other components its object holds; a character's prefab
    /// also holds its animated model under it (an Animator and the receiver of its clips' events).
    /// </summary>
    static T Prefab<T>(string name, params Type[] components) where T : Component
    {
        T prefab = Resources.Load<T>("Prefabs/" + name);
        foreach (Type type in components)
        {
            if (prefab.GetComponent(type) == null)
            {
                prefab.gameObject.AddComponent(type);
            }
        }
        if (typeof(Character).IsAssignableFrom(typeof(T)))
        {
            Model(prefab.transform);
        }
        foreach (MonoBehaviour behaviour in prefab.GetComponents<MonoBehaviour>())
        {
            Scene.Data(behaviour);
        }
        return prefab;
    }

    static PlatformDependentGameObject Platform(GameObject model)
    {
        PlatformDependentGameObject platformModel = new PlatformDependentGameObject();
        Scene.Set(platformModel, "_platforms", new[] { new PlatformDependentObject<GameObject>.PlatformVariants { Platform = ePlatforms.PC, Variants = new[] { model } } });
        return platformModel;
    }

    static RuntimeAnimatorController[] Controllers(string name, params string[] variants)
    {
        RuntimeAnimatorController[] controllers = new RuntimeAnimatorController[variants.Length];
        for (int i = 0; i < variants.Length; i++)
        {
            controllers[i] = Resources.Load<RuntimeAnimatorController>("Animators/" + name + variants[i]);
        }
        return controllers;
    }

    /// <summary>
    /// The state tree of an animator controller: its states by short name and full-path hash,
    /// under a sub-state machine for each name prefix ("Batter.Swing" is Swing in Batter).
    /// </summary>
    static ControllerTreeCache TreeCache(RuntimeAnimatorController controller)
    {
        var root = new ControllerTreeCache.StateMachineCache { Name = controller.name };
        foreach (RuntimeAnimatorController.State state in controller.states)
        {
            int dot = state.name.LastIndexOf('.');
            ControllerTreeCache.StateMachineCache machine = root;
            if (dot >= 0)
            {
                string prefix = state.name.Substring(0, dot);
                machine = root.StateMachines.Find(m => m.Name == prefix);
                if (machine == null)
                {
                    machine = new ControllerTreeCache.StateMachineCache { Name = prefix };
                    root.StateMachines.Add(machine);
                }
            }
            machine.States.Add(new ControllerTreeCache.StateCache(state.name.Substring(dot + 1), Animator.StringToHash(state.name)));
        }
        ControllerTreeCache cache = ScriptableObject.CreateInstance<ControllerTreeCache>();
        cache.ControllerCache = root;
        return cache;
    }

    static void Model(Transform parent)
    {
        GameObject model = new GameObject("Model");
        model.transform.SetParent(parent, false);
        model.AddComponent<Animator>();
        model.AddComponent<AnimationEventDispatcher>();
        model.AddComponent<LODGroup>();
    }

    /// <summary>The player's body: its scale and its animated model.</summary>
    static GameObject PlayerModel()
    {
        PlayerScale body = Resources.Load<PlayerScale>("Prefabs/PlayerModel");
        Model(body.transform);
        return body.gameObject;
    }

    /// <summary>
    /// The camera rig prefab: the main camera with a component for each camera mode (the static
    /// ones at their spots: behind the plate for batting, the scoreboard view, the pitcher
    /// selection view), the side, cutscene and free cameras.
    /// </summary>
    static GameObject CameraRig()
    {
        GameObject rig = Resources.Load<GameObject>("Prefabs/SimulationCameras");
        GameObject main = Child(rig.transform, "MainCamera", typeof(Camera), typeof(MainCamera), typeof(PanCamera),
            typeof(NoDoubterCamera), typeof(PostNoDoubterCamera), typeof(HomeRunSequenceCamera));
        main.tag = "MainCamera";
        Child(main.transform, "Sky");
        Vector3 behindPlate = SimMathConstants.BehindHomePlate * 6f + Vector3.up * 2f;
        foreach (CameraMode mode in new[] { CameraMode.Bat, CameraMode.Scoreboard, CameraMode.PitcherSelect })
        {
            StaticCameraModeData data = main.AddComponent<StaticCameraModeData>();
            Scene.Set(data, "_mode", mode);
            Scene.Set(data, "_transform", Point(rig.transform, mode + "View", mode == CameraMode.Scoreboard ? Field(60f, 45f) + Vector3.up * 10f : behindPlate));
            Scene.Set(data, "_fieldOfView", 45f);
        }
        // The fielding camera's transition between its views, and the cameras' data assets.
        Scene.Set(main.GetComponent<PanCamera>(), "_transitionHandler", main.AddComponent<FieldingCameraTransitionHandler>());
        foreach (MonoBehaviour behaviour in main.GetComponents<MonoBehaviour>())
        {
            Scene.Data(behaviour);
        }
        foreach (ICameraModeData mode in main.GetComponents<ICameraModeData>())
        {
            mode.enabled = false;
        }
        foreach (string name in new[] { "FirstBaseCamera", "ThirdBaseCamera", "CutsceneCamera" })
        {
            Child(rig.transform, name, typeof(Camera));
        }
        Child(rig.transform, "FreeCam", typeof(Camera), typeof(FreeCamera));
        return rig;
    }

    static GameObject Child(Transform parent, string name, params Type[] components)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent, false);
        foreach (Type type in components)
        {
            child.AddComponent(type);
        }
        return child;
    }

    /// <summary>The teams' abbreviations, from the "T|" lines of the rosters file.</summary>
    static string[] StadiumAbbreviations()
    {
        string file = Path.Combine(AppContext.BaseDirectory, "Resources", "Rosters", "OriginalRosters.txt");
        var names = new System.Collections.Generic.List<string>();
        foreach (string line in File.ReadAllLines(file))
        {
            if (line.StartsWith("T|"))
            {
                names.Add(line.Split('|')[4]);
            }
        }
        return names.ToArray();
    }

    // The field, in metres: home plate at the origin, first base along +X, third base along +Z
    // (as SimMathConstants describes), 90 ft (27.43 m) between bases, the rubber 60.5 ft
    // (18.44 m) from home plate.
    const float BaseDistance = 27.43f;
    const float RubberDistance = 18.44f;

    /// <summary>A point on the field at a distance from home plate and an angle from the first-base line.</summary>
    static Vector3 Field(float distance, float degreesFromFirstBaseLine)
    {
        float radians = degreesFromFirstBaseLine * Mathf.Deg2Rad;
        return new Vector3(distance * Mathf.Cos(radians), 0f, distance * Mathf.Sin(radians));
    }

    static readonly Vector3[] BasePositions =
    {
        new Vector3(BaseDistance, 0f, 0f), new Vector3(BaseDistance, 0f, BaseDistance), new Vector3(0f, 0f, BaseDistance), Vector3.zero
    };

    /// <summary>Where each fielder stands, by eDefensePosition: P, C, 1B, 2B, 3B, SS, LF, CF, RF.</summary>
    static readonly Vector3[] DefensePositions =
    {
        Field(RubberDistance, 45f), Field(-1.2f, 45f), Field(29f, 8f), Field(42f, 30f), Field(29f, 82f),
        Field(42f, 60f), Field(85f, 70f), Field(95f, 45f), Field(85f, 20f)
    };

    /// <summary>The umpires at home plate and at first, second and third base.</summary>
    static readonly Vector3[] UmpirePositions =
    {
        Field(-2.5f, 45f), Field(30f, -6f), Field(45f, 45f), Field(30f, 96f)
    };

    static Transform Point(Transform parent, string name, Vector3 position)
    {
        GameObject point = new GameObject(name);
        point.transform.SetParent(parent, false);
        point.transform.position = position;
        return point.transform;
    }

    /// <summary>A batter's spot beside the plate, facing the pitcher (the bat swings across the plate along his right).</summary>
    static Transform Batter(Transform parent, string name, Vector3 position)
    {
        Transform point = Point(parent, name, position);
        point.rotation = Quaternion.LookRotation(-SimMathConstants.BehindHomePlate);
        return point;
    }

    static Transform[] Points(Transform parent, string name, Vector3[] positions)
    {
        Transform[] points = new Transform[positions.Length];
        for (int i = 0; i < positions.Length; i++)
        {
            points[i] = Point(parent, name + i, positions[i]);
        }
        return points;
    }

    /// <summary>
    /// The stadium: the wall (box colliders along an arc, 100 m down the lines to 120 m in centre
    /// field, then around foul territory, 15 m beyond the lines and behind the plate), the ground
    /// and the pitcher's mound; the rest is art.
    /// </summary>
    static void Stadium(string abbreviation)
    {
        GameObject wall = new GameObject(abbreviation + "_Wall_Collider");
        const int Segments = 18;
        for (int i = 0; i < Segments; i++)
        {
            float a0 = 90f * i / Segments, a1 = 90f * (i + 1) / Segments;
            WallSegment(wall.transform, "Wall" + i, Field(WallDistance(a0), a0), Field(WallDistance(a1), a1));
        }
        // Foul territory's wall and the backstop stop a live ball there (an overthrow, a passed ball).
        Vector3[] foulWall = { Field(WallDistance(0f), 0f), new Vector3(100f, 0f, -15f), new Vector3(-15f, 0f, -15f), new Vector3(-15f, 0f, 100f), Field(WallDistance(90f), 90f) };
        for (int i = 0; i + 1 < foulWall.Length; i++)
        {
            WallSegment(wall.transform, "FoulWall" + i, foulWall[i], foulWall[i + 1]);
        }
        GameObject ground = new GameObject("Ground");
        BoxCollider groundBox = ground.AddComponent<BoxCollider>();
        ground.transform.position = new Vector3(0f, -0.5f, 0f);
        groundBox.size = new Vector3(600f, 1f, 600f);
        // The foul lines: the bags at their corners and the poles at the wall.
        GameObject bases = new GameObject("New_Bases");
        Point(bases.transform, "FirstBase", BasePositions[0]);
        Point(bases.transform, "ThirdBase", BasePositions[2]);
        new GameObject("FirstBaseFoulPole") { tag = "FirstBaseFoulPole" }.transform.position = Field(WallDistance(0f), 0f);
        new GameObject("ThirdBaseFoulPole") { tag = "ThirdBaseFoulPole" }.transform.position = Field(WallDistance(90f), 90f);
        GameObject mound = new GameObject("PitchersMound");
        mound.transform.position = Field(RubberDistance, 45f);
    }

    /// <summary>A 4 m high box of the wall, from p0 to p1 on the ground.</summary>
    static void WallSegment(Transform wall, string name, Vector3 p0, Vector3 p1)
    {
        GameObject segment = new GameObject(name);
        segment.transform.SetParent(wall, false);
        segment.transform.position = (p0 + p1) * 0.5f + Vector3.up * 2f;
        segment.transform.rotation = Quaternion.FromToRotation(Vector3.right, (p1 - p0).normalized);
        BoxCollider box = segment.AddComponent<BoxCollider>();
        box.size = new Vector3((p1 - p0).magnitude, 4f, 0.5f);
        segment.layer = LayerMask.NameToLayer(Layers.kFence);
    }

    static float WallDistance(float degreesFromFirstBaseLine)
    {
        return 100f + 20f * Mathf.Sin(degreesFromFirstBaseLine * 2f * Mathf.Deg2Rad);
    }

    /// <summary>
    /// The game manager: the scene initializer of the camera rigs, the ball game model with the
    /// field's points and the strike zone, the player factory and its prefabs, the camera
    /// manager.
    /// </summary>
    static void GameManager()
    {
        GameObject cameras = new GameObject("CameraInitialization");
        cameras.tag = "CameraInitialization";
        cameras.AddComponent<SceneInitialization>();
        // The uniform text renderer builds its labels on its first update, before the players'
        // uniforms are prepared.
        // The name's two outlines are one label each; the camera draws into a 512 x 512 texture.
        GameObject uniformText = new GameObject("UniformTextLabels");
        Camera uniformCamera = Child(uniformText.transform, "UniformTextCamera", typeof(Camera)).GetComponent<Camera>();
        uniformCamera.targetTexture = new RenderTexture(512, 512, 0);
        SceneObject<UniformTextRenderer>("UniformTextRenderer", false, "_camera", uniformCamera,
            "_nameOutline1Labels", new System.Collections.Generic.List<GameFramework.CurvedUILabel> { Child(uniformText.transform, "NameOutline1", typeof(GameFramework.CurvedUILabel)).GetComponent<GameFramework.CurvedUILabel>() },
            "_nameOutline2Labels", new System.Collections.Generic.List<GameFramework.CurvedUILabel> { Child(uniformText.transform, "NameOutline2", typeof(GameFramework.CurvedUILabel)).GetComponent<GameFramework.CurvedUILabel>() });

        PlayerFactory factory = new GameObject("PlayerFactory").AddComponent<PlayerFactory>();
        object umpire = Activator.CreateInstance(typeof(PlayerFactory).GetNestedType("PlatformDependantUmpire", BindingFlags.NonPublic));
        Umpire umpirePrefab = Prefab<Umpire>("Umpire", typeof(UmpireStateMachine), typeof(Mecanim));
        umpirePrefab.transform.Find("Model").GetComponent<Animator>().runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animators/Umpire");
        Scene.Set(umpire, "_platforms", new[] { new PlatformDependentObject<Umpire>.PlatformVariants { Platform = ePlatforms.PC, Variants = new[] { umpirePrefab } } });
        Scene.Set(factory, "_umpirePrefab", umpire);
        // The animation controllers: a fielder's by throwing hand (left, right, switch), a
        // runner's by batting side (left, right); where the ball sits in the throwing and glove
        // hands, by hand (left, right).
        Fielder fielder = Prefab<Fielder>("Fielder", typeof(Mecanim));
        Scene.Set(fielder, "_defenseAnimationController", Controllers("Defense", "Left", "Right", "Switch"));
        Runner runner = Prefab<Runner>("Runner", typeof(Mecanim));
        Scene.Set(runner, "_offenseAnimationController", Controllers("Offense", "Left", "Right"));
        foreach (Player player in new Player[] { fielder, runner })
        {
            Scene.Set(player, "_ballPositionThrowHand", new Vector3[2]);
            Scene.Set(player, "_ballPositionGloveHand", new Vector3[2]);
        }
        // The ball: 7.3 cm across.
        Baseball ball = Prefab<Baseball>("Baseball");
        GameObject mesh = Child(ball.transform, "Mesh");
        mesh.transform.localScale = Vector3.one * 0.073f;
        Scene.Set(ball, "_mesh", mesh);
        Scene.Set(factory, "_baseballPrefab", ball);
        Scene.Set(factory, "_basePrefab", Prefab<Base>("Base"));
        Scene.Set(factory, "_baseballBatDropPrefab", Prefab<BaseballBatDrop>("BaseballBatDrop"));
        Scene.Set(factory, "_fielderPrefab", fielder);
        Scene.Set(factory, "_runnerPrefab", runner);
        Scene.Set(factory, "_playerModel", Platform(PlayerModel()));
        Scene.Set(factory, "_catcherHelmetModel", Platform(Resources.Load<GameObject>("Prefabs/CatcherHelmet")));
        Scene.Set(factory, "_fielderHelmetModel", Platform(Resources.Load<GameObject>("Prefabs/FielderHelmet")));
        Scene.Set(factory, "_chestPlateModel", Platform(Resources.Load<GameObject>("Prefabs/ChestPlate")));
        // The batting helmets: left-handed, right-handed.
        Scene.Set(factory, "_batterHelmetModel", new[] { Platform(Resources.Load<GameObject>("Prefabs/BatterHelmetLeft")), Platform(Resources.Load<GameObject>("Prefabs/BatterHelmetRight")) });
        // The state trees of a right-hander's controllers, which the players count their random variants in.
        Scene.Set(factory, "_defAnimControllerCache", TreeCache(Controllers("Defense", "Right")[0]));
        Scene.Set(factory, "_offAnimControllerCache", TreeCache(Controllers("Offense", "Right")[0]));
        Scene.Set(factory, "_skinTones", new Color32[Enum.GetValues(typeof(eSkinTone)).Length]);
        Scene.Set(factory, "_hairColors", new Color32[Enum.GetValues(typeof(eHairColor)).Length]);
        Scene.Set(factory, "_facialHairTextures", new Texture2D[Enum.GetValues(typeof(eFacialHairType)).Length]);
        Scene.Data(factory);

        GameObject field = new GameObject("Field");
        GameObject strikeZone = new GameObject("StrikeZone");
        strikeZone.transform.position = new Vector3(0f, 0.8f, 0f);
        // The zone's width runs along its local z axis, across the plate.
        strikeZone.transform.rotation = Quaternion.LookRotation(SimMathConstants.LeftOfHomePlate);
        strikeZone.layer = LayerMask.NameToLayer(Layers.kStrikeZone);
        BoxCollider zone = strikeZone.AddComponent<BoxCollider>();
        zone.size = new Vector3(0.43f, 0.6f, 0.43f);
        Transform points = field.transform;
        // The game's model lives from the bootstrap on, with what the menus gave it (the mode's autosave);
        // each game's scene gives it the field's points.
        Fields(ManagerSingleton<BallGameModel>.Instance,
            "_strikeZoneCollider", zone,
            "_fielderBasePositions", Points(points, "FielderBase", BasePositions),
            "_runnerBasePositions", Points(points, "RunnerBase", BasePositions),
            "_defenseDefaultPositions", Points(points, "Defense", DefensePositions),
            "_defensePositionsWithRunnerOn", Points(points, "DefenseRunnerOn", DefensePositions),
            "_defaultUmpireTransforms", Points(points, "Umpire", UmpirePositions),
            "_leftHandedBatterPosition", Batter(points, "LeftHandedBatter", 0.9f * SimMathConstants.LeftOfHomePlate),
            "_rightHandedBatterPosition", Batter(points, "RightHandedBatter", -0.9f * SimMathConstants.LeftOfHomePlate),
            "_cutoffAnchor", Point(points, "CutoffAnchor", Field(45f, 45f)));
        // The game's flow: its state machine and states, which end with the scene.
        GameObject flow = new GameObject("BallGameStateMachine");
        foreach (Type state in new[] { typeof(BallGameStateMachine), typeof(BallGameStateIntro), typeof(BallGameStatePlay), typeof(BallGameStateReset),
            typeof(BallGameStateBetweenHalfInning), typeof(BallGameStateOutro), typeof(BallGameStateRestoreInProgressGame) })
        {
            flow.AddComponent(state);
        }
        NetworkObject<CameraManager>("CameraManager", "_cameraContainerPrefab", CameraRig());
        SceneObject<SimulationManager>("SimulationManager", false);
        SceneObject<PitchCalculator>("PitchCalculator", false);
        SceneObject<HitQualityCalculator>("HitQualityCalculator", false);
    }

    static void Skyboxes()
    {
        GameObject group = new GameObject("Skybox_Group");
        group.AddComponent<SkyboxConstants>();
        for (int i = 1; i <= 5; i++)
        {
            GameObject day = new GameObject("DaySkybox_" + i);
            day.SetActive(false);
            day.transform.SetParent(group.transform, false);
            GameObject night = new GameObject("NightSkybox_" + i);
            night.SetActive(false);
            night.transform.SetParent(group.transform, false);
        }
    }
}
