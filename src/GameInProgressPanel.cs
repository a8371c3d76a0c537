using Game;
using Game.SaveGame;
using UnityEngine;

/// <summary>
/// This component isn't really a good fit for a renderer. It is really more just a
/// behaviour and sits a part of MainView rather than needing a parent component
/// to call SetData() on it.
/// </summary>
class GameInProgressPanel : Observer
{
    [SerializeField]
    private UILabel _inningLabel;

    [SerializeField]
    private UILabel _inningsSuffix;

    [SerializeField]
    private UILabel _scoreLabel;

    [SerializeField]
    private UILabel _outsLabel;

    [SerializeField]
    private GameObject _drawWhenSaveExists;

    [SerializeField]
    private GameObject _drawWhenNoSave;

    public override void Notify()
    {
        GameProgress gameProgress =  ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress;
        GameInProgress gameInProgress = gameProgress.ActiveGameInProgress;
        bool hasSaveData = gameInProgress.IsDataValid;
        // Exactly one of the two groups is visible. With no valid save, the labels below keep
        // whatever text they had before.
        _drawWhenNoSave.SetActive(!hasSaveData);
        _drawWhenSaveExists.SetActive(hasSaveData);

        if(!hasSaveData)
        {
            return;
        }

        // The stored inning is zero-based. A stored 0 is shown as inning 1, and that shown number
        // also picks the suffix.
        uint currentInning = gameInProgress.InningInfo.CurrentInning + (uint)1;
        _inningLabel.text = currentInning.ToString();
        _inningsSuffix.text = gameInProgress.GetInningSuffix(currentInning);
        _outsLabel.text = gameInProgress.InningInfo.Outs.ToString() + " " + UILocalization.kSavedGameOuts;

        eTeam userTeam = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveSeason.CurrentUserTeam;
        // Score is always written user first, then the other side. The user's team is matched
        // against the home team, and any other team counts as away.
        GameInProgress.TeamData userTeamData = gameInProgress.HomeTeamInfo.Team == userTeam ? gameInProgress.HomeTeamInfo : gameInProgress.AwayTeamInfo;
        GameInProgress.TeamData cpuTeamData = gameInProgress.HomeTeamInfo.Team == userTeam ? gameInProgress.AwayTeamInfo : gameInProgress.HomeTeamInfo;
        _scoreLabel.text = userTeamData.TeamScoreData.TotalRuns.ToString() + " - " + cpuTeamData.TeamScoreData.TotalRuns.ToString();
    }
}
