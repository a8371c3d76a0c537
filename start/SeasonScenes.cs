// The start's part of the season screens: what the persistent assets scene holds for the season
// and postseason simulations run from the menus, and the data the season screens' prefabs would
// have held (scenes and prefabs are engine data and are not shipped).
using Game;
using UnityEngine;

public static class SeasonScenes
{
    /// <summary>
    /// The pitch calculator with its constants, kept across level loads: the simulated games of the
    /// season hub read its stamina costs. For the PersistentAssets scene's builder.
    /// </summary>
    public static void PersistentAssets()
    {
        PitchCalculator calculator = new GameObject("PitchCalculator").AddComponent<PitchCalculator>();
        Scene.Data(calculator);
        UnityEngine.Object.DontDestroyOnLoad(calculator.gameObject);
    }

    /// <summary>
    /// The season screens' prefab data: the hub's division table (one row a division team, from a
    /// row template). For the Bootstrap scene's builder, after Scene.Prefabs.
    /// </summary>
    public static void Prefabs()
    {
        SeasonHubVariables hub = Scene.Variables<SeasonHubVariables>("UISeasonHubPrefab");
        Scene.Set(hub, "_divisionPanelRow", Resources.Load<DivisionPanelRow>("UI/DivisionPanelRow").gameObject);
        Scene.Set(hub, "_divisionPanelRowCount", 5f);
        Scene.Set(hub, "_divisionPanelRowOffset", 40f);
        Scene.Animator(hub, "_animationController", "SeasonHub");

        // Team stats and league leaders: a row template per player, the info cards shown over the
        // list, and the side panel and colour layer the views find on the screen.
        PlayerStatsVariables stats = Scene.Variables<PlayerStatsVariables>("UIPlayerStatsPrefab");
        StatsScreen(stats, Resources.Load<PlayerStatRenderer>("UI/PlayerStatRenderer").gameObject);
        Scene.Animator(stats, "_animationController", "StatsScreen");
        LeagueLeadersVariables leaders = Scene.Variables<LeagueLeadersVariables>("UILeagueLeadersPrefab");
        StatsScreen(leaders, Resources.Load<LeagueLeadersRenderer>("UI/LeagueLeadersRenderer").gameObject);
        Scene.Animator(leaders, "_animationController", "StatsScreen");

        // Standings: a table of the league's three divisions, five teams each, a label per cell.
        SeasonStandingVariables standings = Scene.Variables<SeasonStandingVariables>("UISeasonStandingPrefab");
        var divisions = new System.Collections.Generic.List<SeasonStandingView.DivisionLabels>();
        for (int division = 0; division < 3; division++)
        {
            divisions.Add(new SeasonStandingView.DivisionLabels { TeamNames = Labels(standings.gameObject, "TeamName" + division + "_", 5) });
        }
        Scene.Set(standings, "_teamLabels", divisions);
        foreach (string column in new[] { "_wins", "_losses", "_pct", "_gB", "_wCGB", "_l10", "_strk", "_home", "_road" })
        {
            Scene.Set(standings, column, Labels(standings.gameObject, column.Substring(1), 15));
        }
    }

    static UILabel[] Labels(GameObject parent, string name, int count)
    {
        UILabel[] labels = new UILabel[count];
        for (int i = 0; i < count; i++)
        {
            labels[i] = Scene.Child<UILabel>(parent, name + i);
        }
        return labels;
    }

    static void StatsScreen(Component variables, GameObject rowTemplate)
    {
        Scene.Set(variables, "_rendererPrefab", rowTemplate);
        // The info cards overlay is the one the roster editor's prefab holds (MenuScenes builds it).
        ManageRostersVariables rosters = Scene.Variables<ManageRostersVariables>("UIManageRostersPrefab");
        Scene.Set(variables, "_infoCardsPrefabTemplate", Scene.Field(rosters, "_infoCardsPrefabTemplate"));
        PlayerInfoPanelSidePanelVariables sidePanel = variables.gameObject.AddComponent<PlayerInfoPanelSidePanelVariables>();
        foreach (string vitals in new[] { "_leftJustifiedVitalStats", "_rightJustifiedVitalStats" })
        {
            ((GameObject)Scene.Field(sidePanel, vitals)).AddComponent<PlayerInfoPanelJustifiedVitalStatsVariables>();
        }
        variables.gameObject.AddComponent<PlayerInfoPanelColoredLayerVariables>();
    }
}
