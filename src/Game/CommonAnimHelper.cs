/*
 * Holds a float threshold named SharpTurnThreshold, set to 140, and integer keys computed once at
 * type initialization by passing fixed names to Mecanim.StringToHash, so callers reuse the stored
 * ints.
 */
using UnityEngine;

namespace Game
{
  public class CommonAnimHelper
  {
    #region Static Data Members
    public static readonly float SharpTurnThreshold = 140f;
    #endregion
    #region Static Properties (Hashses)
    public static readonly int LeanHash = Mecanim.StringToHash("lean");
    public static readonly int RandomHash = Mecanim.StringToHash("random");
    public static readonly int RunSpeedHash = Mecanim.StringToHash("runningSpeed");
    public static readonly int iRunningSpeedHash = Mecanim.StringToHash("iRunningSpeed");
    public static readonly int RunningStateTagHash = Mecanim.StringToHash("Running");
    #endregion
  }
}
