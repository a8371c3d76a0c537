/*
 * Sets a character's facial mood by writing the AnimType's integer value into the iMood parameter
 * and then firing the changeMood trigger on character.Mecanim.
 */
using UnityEngine;

namespace Game
{
  public static class FacialAnimHelper
  {
    #region Enumerations
    public enum AnimType
    {
      Default,
      Concentrated,
      Sad,
      Happy,
      Excited,
      Suprised,
      Frustrated
    }
    #endregion
    #region Static Properties (Hashses)
    public static readonly int iMoodHash = Mecanim.StringToHash( "iMood" );
    public static readonly int changeMoodHash = Mecanim.StringToHash( "changeMood" );
    #endregion
    public static void UpdateFacialMood( AnimType type, Character character )
    {
      // The enum's declaration order is the contract: Default sends 0 and Frustrated sends 6, so
      // inserting or reordering members changes the values written.
      character.Mecanim.SetInt( iMoodHash, ( int )type );
      character.Mecanim.SetTrigger( changeMoodHash );
    }
  }
}
