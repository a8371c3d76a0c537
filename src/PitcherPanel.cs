/*
 * When notified, fills a starting-pitcher panel for either the user's team or the computer's team
 * in the active season. It sets the team tint, head picture, handedness, name, win-loss record and
 * ERA.
 */
using UnityEngine;
using Game;

public class PitcherPanel : Observer
{
  [SerializeField]
  private UILabel[] _labelsToLocalize = null;

  [SerializeField]
  private UILabel _handedness = null;

  [SerializeField]
  private UILabel _name = null;

  [SerializeField]
  private UILabel _winsAndLosses = null;

  [SerializeField]
  private UILabel _earnedRunAverage = null;

  [SerializeField]
  private ePlayerType _playerType = ePlayerType.eUser;

  [SerializeField]
  private UISprite _teamColorSprite = null;

  [SerializeField]
  private UITexture _pitcherHeadImage = null;

  public override void Notify()
  {
    var currSeason = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveSeason;

    var userTeam = currSeason.CurrentUserTeam;

    var compTeam = currSeason.CompTeam;

    string[] labels = {UILocalization.kSeasonHubPitcherWinLoss, UILocalization.kPitcherStatsEra};

    // Captions are assigned in order, win-loss then ERA. The array holds two texts, so at most two
    // labels can be listed.
    for (int i = 0; i < _labelsToLocalize.Length; ++i)
    {
      _labelsToLocalize[i].text = labels[i];
    }
    var team = _playerType == ePlayerType.eUser ? userTeam : compTeam;
    _teamColorSprite.color = ManagerSingleton<SimulationDataManager>.Instance.TeamColors.TeamColors[(int)team].Tint3Color;

    var rosterType = ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.RosterType;
    var rbiTeam = ManagerSingleton<SimulationDataManager>.Instance.GetRBITeam(team, rosterType);
    var startingPitcherIndex = ManagerSingleton<GlobalData>.Instance.GameSetup.GetStartingPitcherIndex(team, false);


    int pitcherId;
    // A 16-player roster reads the starting pitcher from ClassicPitcherList, and any other size
    // reads from FullPitcherList, both at the index GameSetup returns.
    if (currSeason.RosterSize == 16)
    {
      pitcherId = rbiTeam.ClassicPitcherList[startingPitcherIndex].PlayerId;
    }
    else
    {
      pitcherId = rbiTeam.FullPitcherList[startingPitcherIndex].PlayerId;
    }

    var pitcher = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(rosterType).GetPlayer(pitcherId);

    _pitcherHeadImage.mainTexture = ManagerSingleton<TeamAssets>.Instance.GetPlayerPicture(pitcher.Id, rosterType, TeamAssets.ePlayerHeadSize.Large);
    var throwSide = pitcher.ThrowSide;

    // Handedness text is set only for Left or Right, and any other value leaves the label as it
    // was.
    if (throwSide == eHandedness.Left)
    {
      _handedness.text = UILocalization.kSeasonHubLeftHandedPitcher;
    }
    else if (throwSide == eHandedness.Right)
    {
      _handedness.text = UILocalization.kSeasonHubRightHandedPitcher;
    }

    // Only the first character of FirstName is used, followed by a period, a space and LastName.
    _name.text = pitcher.FirstName[0] + ". " + pitcher.LastName;

    var teamStatsId = team;

    // For an All-Star team, the stats are looked up under the pitcher's own Team instead.
    if (team.IsAllStar())
    {
      teamStatsId = pitcher.Team;
    }
    var playerStats = currSeason.GetTeamPlayerStatsForTeam(teamStatsId);

    var pitcherStats = playerStats.GetPlayerStatsRecord((int)pitcher.Id);

    _earnedRunAverage.text = pitcherStats.GetERAasString();
    // The record reads wins, a hyphen, then losses, for example 12-7.
    _winsAndLosses.text = pitcherStats.Wins + "-" + pitcherStats.Losses;
  }
}
