/*
 * Fills the vital stats block of a player info panel, then shows either the pitcher layout or the
 * non-pitcher layout. Both handedness captions are written every time, but only the value
 * belonging to the layout about to be shown is updated.
 */
using UnityEngine;

namespace Game
{
  public class PlayerInfoPanelJustifiedVitalStatsVariables : MonoBehaviour
  {
    [SerializeField]
    private UILabel _birthplaceLabel = null;

    [SerializeField]
    private UILabel _birthplaceValue = null;

    [SerializeField]
    private UILabel _heightWeightLabel = null;

    [SerializeField]
    private UILabel _heightWeightValue = null;

    [SerializeField]
    private UILabel _pitcherHandednessLabel = null;

    [SerializeField]
    private UILabel _pitcherHandednessValue = null;

    [SerializeField]
    private UILabel _playerHandednessLabel = null;

    [SerializeField]
    private UILabel _playerHandednessValue = null;

    [SerializeField]
    private UILabel _secondPositionLabel = null;

    [SerializeField]
    private UILabel _secondPositionValue = null;

    [SerializeField]
    private GameObject _justifiedPitcher = null;

    [SerializeField]
    private GameObject _justifiedPlayer = null;

    public void UpdateWithPlayerData(PlayerData playerData)
    {
      // Static Text
      _birthplaceLabel.text = UILocalization.kBirthplace + ":";
      _heightWeightLabel.text = UILocalization.kHeightWeight + ":";
      _pitcherHandednessLabel.text = UILocalization.kBatThrowHandedness + ":";
      _playerHandednessLabel.text = UILocalization.kBatThrowHandedness + ":";
      _secondPositionLabel.text = UILocalization.kSecondPosition + ":";

      // Data Text
      var birthplace = playerData.BirthCity + ", ";
      // Players whose BirthCountry is "USA" show city and state, and all others show city and
      // country.
      if (playerData.BirthCountry == "USA")
      {  
        birthplace += playerData.BirthState;
      }
      else
      {
        birthplace += playerData.BirthCountry;
      }
      _birthplaceValue.text = birthplace;

      // With an integer Height of 74, feet is 6 and the remainder is 2, so the text reads 6' 2"
      // followed by a slash and the weight.
      var feet = playerData.Height / 12;

      _heightWeightValue.text = feet + "' " + (playerData.Height - (feet * 12)) + "\"/" + playerData.Weight;

      var isPitcher = playerData.NaturalPosition.IsPitcher();

      // Deal with Secondary position
      if (!isPitcher)
      {
        // For non-pitchers, the second-position value shows the short name of NaturalPosition.
        _secondPositionValue.text = playerData.NaturalPosition.GetPositionShortName();
        _playerHandednessValue.text = playerData.BatSide.GetHandednessString() + "/" + playerData.ThrowSide.GetHandednessString();
      }
      else
      {
        _pitcherHandednessValue.text = playerData.BatSide.GetHandednessString() + "/" + playerData.ThrowSide.GetHandednessString();
      }

      // Deal with Player vs. Pitcher
      _justifiedPitcher.SetActive(isPitcher);
      _justifiedPlayer.SetActive(!isPitcher);
    }
  }
}
