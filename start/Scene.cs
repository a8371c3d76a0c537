// The start's part of the scenes' data: the data assets that a scene object's serialized fields
// hold, and the UI prefabs of the persistent assets scene.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Game;
using UnityEngine;

static class Scene
{
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>
    /// Gives each unset serialized data asset (ScriptableObject) of the component a new instance
    /// whose fields are read from Resources/Scenes/TypeName.txt ("field = value" lines), if there is one.
    /// </summary>
    public static void Data(Component component)
    {
        Assets(component, 0);
    }

    /// <summary>The data assets of a component, or of a data asset (which may hold others in turn).</summary>
    static void Assets(object owner, int depth)
    {
        foreach (FieldInfo field in owner.GetType().GetFields(Fields))
        {
            if (depth < 2 && typeof(ScriptableObject).IsAssignableFrom(field.FieldType) && field.GetValue(owner) == null
                && (field.IsPublic || field.IsDefined(typeof(SerializeField), false)))
            {
                // A loaded asset has its data before it wakes up.
                ScriptableObject asset = (ScriptableObject)Activator.CreateInstance(field.FieldType, true);
                asset.name = string.Empty;
                Fill(asset, Path.Combine(AppContext.BaseDirectory, "Resources", "Scenes", field.FieldType.Name + ".txt"));
                // A data asset's serialized fields as JSON, arrays and nested data included.
                string json = Path.Combine(AppContext.BaseDirectory, "Resources", "ScriptableObjects", field.FieldType.Name + ".json");
                if (File.Exists(json))
                {
                    JsonUtility.FromJsonOverwrite(File.ReadAllText(json), asset);
                }
                foreach (string message in new[] { "Awake", "OnEnable" })
                {
                    MethodInfo method = field.FieldType.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                    if (method != null)
                    {
                        method.Invoke(asset, null);
                    }
                }
                Assets(asset, depth + 1);
                field.SetValue(owner, asset);
            }
        }
    }

    /// <summary>Sets a serialized field (its own or a base class's), as the scene would have.</summary>
    public static void Set(object target, string field, object value)
    {
        FieldInfo info = null;
        for (Type type = target.GetType(); info == null && type != null; type = type.BaseType)
        {
            info = type.GetField(field, Fields | BindingFlags.DeclaredOnly);
        }
        info.SetValue(target, value);
    }

    /// <summary>The object's T, added if it has none.</summary>
    public static T Part<T>(GameObject holder) where T : Component
    {
        return holder.GetComponent<T>() ?? holder.AddComponent<T>();
    }

    /// <summary>Reads a serialized field.</summary>
    public static object Field(object target, string field)
    {
        return target.GetType().GetField(field, Fields).GetValue(target);
    }

    /// <summary>The variables component of the UI prefab registered under the tag.</summary>
    public static T Variables<T>(string tag) where T : Component
    {
        return ((GameObject)ManagerSingleton<PrefabCollection>.Instance.FindWithTag(tag)).GetComponent<T>();
    }

    /// <summary>A screen's animator on its variables' own object, where its events reach OnAnimationCallback,
    /// running the named controller of Resources/Animators/ (set in the field, or as its one slot).</summary>
    public static void Animator(Component variables, string field, string controller)
    {
        Animator animator = Part<Animator>(variables.gameObject);
        animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animators/" + controller);
        Set(variables, field, variables.GetType().GetField(field, Fields).FieldType.IsArray ? (object)new[] { animator } : animator);
    }

    /// <summary>A child object of the scene holding a T.</summary>
    public static T Child<T>(GameObject parent, string name) where T : Component
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child.AddComponent<T>();
    }

    static void Fill(object target, string file)
    {
        if (!File.Exists(file))
        {
            return;
        }
        foreach (string line in File.ReadAllLines(file))
        {
            int eq = line.IndexOf('=');
            if (eq < 0 || line.TrimStart().StartsWith("#"))
            {
                continue;
            }
            FieldInfo field = target.GetType().GetField(line.Substring(0, eq).Trim(), Fields);
            string value = line.Substring(eq + 1).Trim();
            Type type = field.FieldType;
            field.SetValue(target, type.IsEnum ? Enum.Parse(type, value) : Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// The UI prefabs the screen factory finds by tag ("UI" + prefab name): blank templates that
    /// hold the screen's variables component (XPrefab holds XVariables).
    /// </summary>
    public static void Prefabs()
    {
        string[] names = { "Loading", "StartMenu", "MainMenu", "TeamSelection", "HUD", "HomeRunSequence", "PauseMenu", "Options",
            "PlayerSubstitution", "Calendar", "SeasonStanding", "SeasonHub", "Leaderboard", "Controls", "Credits", "GenericPopup",
            "Trc", "NewsPaper", "PostSeason", "XblaMainMenu", "LegalScreen", "UpSell", "ModifyLineup", "PlayerStats",
            "LeagueLeaders", "ChoosePitcher", "ManageRosters", "GameOptions", "ManageRosterList", "GameReady", "PostGameStats" };
        foreach (string name in names)
        {
            Prefab(name + "Prefab", (name == "UpSell" ? "UpsellScreen" : name) + "Variables");
        }
        // FullSubstitutions is registered under its plain name.
        Prefab("FullSubstitutions", "FullSubstitutionsVariables");
        // The home run sequence's scores: the previous and the new, away and home.
        HomeRunSequenceVariables homeRun = Variables<HomeRunSequenceVariables>("UIHomeRunSequencePrefab");
        Set(homeRun, "_teamScores", new[] { "PrevAway", "PrevHome", "NewAway", "NewHome" }.Select(score => Child<UILabel>(homeRun.gameObject, score + "Score")).ToArray());
        // Its 2D animation, and the 3D set piece whose animation cues it.
        Animator(homeRun, "_homeRunSequenceAnimators", "HomeRunSequence");
        HomeRunSetPiece setPiece = Child<HomeRunSetPiece>(homeRun.gameObject, "HomeRunSetPiece");
        setPiece.gameObject.AddComponent<CutsceneAnimationCallback>();
        setPiece.gameObject.AddComponent<Animator>().runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animators/HomeRunSetPiece");
        Set(homeRun, "_homeRunSetPiece", setPiece);
        Set(homeRun, "_labelContainers", new[] { "Away", "Home" }.Select(side => new GameObject(side + "Scores")).ToArray());
        // The newspaper's box score: a row a side (its name; the innings' runs, then runs, hits and
        // errors; its batting stats) and the innings' numbers.
        NewsPaperVariables newsPaper = Variables<NewsPaperVariables>("UINewsPaperPrefab");
        Set(newsPaper, "_teamInformationRows", new[] { "Home", "Away" }.Select(side => new NewsPaperView.NewsPaperTeamRow
        {
            TeamNames = Labels(newsPaper, side + "Name", 1), Scores = Labels(newsPaper, side + "Score", 12), Stats = Labels(newsPaper, side + "Stat", 9)
        }).ToList());
        Set(newsPaper, "_inningNumbers", Labels(newsPaper, "Inning", 9).ToArray());
        // The post-game stats' box score: each side's batting and pitching rows, and the pitcher
        // panels: each side's winning or losing pitcher, and its save (a row's or a panel's labels
        // are the blanks of its fields).
        GameObject postGame = (GameObject)ManagerSingleton<PrefabCollection>.Instance.FindWithTag("UIPostGameStatsPrefab");
        foreach (TeamSide side in new[] { TeamSide.Away, TeamSide.Home })
        {
            Rows<PostGameBattingStatsRow>(postGame, side + "Batting", 16);
            Rows<PostGamePitchingStatsRow>(postGame, side + "Pitching", 10);
            foreach (bool save in new[] { false, true })
            {
                PostGamePitcherPanel panel = Child<PostGamePitcherPanel>(postGame, side + (save ? "SavePitcher" : "Pitcher"));
                Set(panel, "_teamSide", side);
                Set(panel, "_isSavePitcher", save);
            }
        }
    }

    /// <summary>The rows of T in a container object.</summary>
    static void Rows<T>(GameObject parent, string name, int count) where T : Component
    {
        GameObject rows = new GameObject(name);
        rows.transform.parent = parent.transform;
        for (int i = 0; i < count; i++)
        {
            Child<T>(rows, name + i);
        }
    }

    static System.Collections.Generic.List<UILabel> Labels(Component parent, string name, int count)
    {
        return Enumerable.Range(0, count).Select(i => Child<UILabel>(parent.gameObject, name + i)).ToList();
    }

    static void Prefab(string name, string variablesName)
    {
        // A blank prefab of the stand-in (no such asset is shipped), holding what the code reads from it.
        GameObject prefab = Resources.Load<GameObject>("UI/" + name);
        prefab.tag = "UI" + name;
        Type variables = typeof(GlobalData).Assembly.GetType("Game." + variablesName);
        if (variables != null)
        {
            prefab.AddComponent(variables);
        }
        ManagerSingleton<PrefabCollection>.Instance.Add(prefab);
    }
}
