/*
 * Fills a pitcher card from a player and a roster type: name, large head picture, throwing hand
 * and a one-line stats summary. SetTeamData separately applies a team's color and big logo. Each
 * widget is optional and is skipped when not assigned.
 */
namespace Game
{
  public class PitcherOfDayRenderer : UIRenderer<PitcherOfDayRenderer.PitcherOfTheDayInfo>
  {
    [UnityEngine.SerializeField]
    private UITexture _pitcherTexture;

    [UnityEngine.SerializeField]
    private UITexture _pitcherTeamTexture;

    [UnityEngine.SerializeField]
    private UISprite _pitcherTeamColor;

    [UnityEngine.SerializeField]
    private UILabel _pitcherName;

    [UnityEngine.SerializeField]
    private UILabel _pitcherHand;

    [UnityEngine.SerializeField]
    private UILabel _pitcherStatsLabel;

    /// <summary>
    /// This pairs the player with the roster type that the head-picture lookup needs.
    /// </summary>
    public class PitcherOfTheDayInfo
    {
      public PitcherOfTheDayInfo (PlayerData playerData, eRosterType rosterType)
      {
        PlayerData = playerData;
        RosterType = rosterType;
      }
      public PlayerData PlayerData { get; private set; }
      public eRosterType RosterType { get; private set; }
    }

    public override void SetData(PitcherOfDayRenderer.PitcherOfTheDayInfo obj)
    {
      SetVisual(obj);
    }

    private void SetVisual(PitcherOfDayRenderer.PitcherOfTheDayInfo info)
    {
      var playerData = info.PlayerData;
      
      if (_pitcherName !=null)
      {
        _pitcherName.text = playerData.FirstName + ". " + playerData.LastName;
      }

      if (_pitcherTexture != null)
      {
		    _pitcherTexture.mainTexture = ManagerSingleton<TeamAssets>.Instance.GetPlayerPicture(playerData.Id, info.RosterType, TeamAssets.ePlayerHeadSize.Large);
      }

      if( _pitcherHand != null )
      {
        // Any ThrowSide other than Left shows the right-hand text.
        _pitcherHand.text = playerData.ThrowSide == eHandedness.Left ? UILocalization.kPlayerLeftHand : UILocalization.kPlayerRightHand;
      }

      
      if (_pitcherStatsLabel != null)
      {
        var eraLabel = UILocalization.kPitcherStatsEra;
        var eraStat = playerData.PitchingStats.GetStat(eStats.ERA, true).ToString("F");
        // Starting pitchers show strikeouts as the second stat, and all others show saves. An ERA
        // of 3.25 with 180 strikeouts reads as the ERA caption, ": 3.25  |  ", then the SO caption
        // and ": 180", with ERA in fixed-point format.
        var secondLabel = (playerData.NaturalPosition == eRBITeamPosition.StartingPitcher) ? UILocalization.kPitcherStatsSo : UILocalization.kPitcherStatsSv;
        var secondStat = (playerData.NaturalPosition == eRBITeamPosition.StartingPitcher) ? playerData.PitchingStats.GetStat(eStats.SO, true).ToString() : playerData.PitchingStats.GetStat(eStats.SV, true).ToString();

        _pitcherStatsLabel.text = eraLabel + ": " + eraStat + "  |  " + secondLabel + ": " + secondStat;
      }
    }

    /// <summary>
    /// This is independent of SetData, because the caller supplies the team separately. The logo is
    /// indexed by the team's integer value in TeamAssets.Teams.
    /// </summary>
    public void SetTeamData(eTeam team)
    {
      if (_pitcherTeamColor != null)
      {
        _pitcherTeamColor.color = ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(team).Color;
      }
  
      if (_pitcherTeamTexture != null)
      {
        var tempSprite = ManagerSingleton<TeamAssets>.Instance.Teams[(int)team].BigLogo2d;
        _pitcherTeamTexture.mainTexture = tempSprite;
      }
    }
  }
}
