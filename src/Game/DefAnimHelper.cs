/*
 * Maps each AnimType to an AnimData built from animator hashes, and exposes those hashes plus a
 * small table of pre-tag timings. The static constructor assigns every hash field first, then
 * builds _animData from them, then fills the timing array and its maximum. That order matters: the
 * table copies int hash values when it is built, so a hash assigned after it would be stored as 0.
 * State entries pair a state hash with false and a float, while action entries pair a parameter
 * hash with true and no float. Callers read everything through GetAnimData and
 * GetPreTagAnimationTime.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game
{
  public static class DefAnimHelper
  {
    #region Enumerations
    public enum AnimType
    {
      IdleState,
      PitcherIdleState,
      PitcherIdleStretchState,
      CatcherIdleState,
      LocomotionState,
      LocomotionStateInstant,
      LoadedLocomotionState,
      Throw,
      ThrowAnyState,
      Catch,
      Tag,
      TagAbsorb,
      TagInterrupt,
      TagAbsorbInterrupt,
      Pitch,
      Pickoff,
      CatcherGetUp,
      HardTurn,
    }
    #endregion

    #region Static Data Members
    private static Dictionary<AnimType, AnimData> _animData;
    private static readonly float[] _preTagAnimationTimes;
    #endregion

    static DefAnimHelper()
    {
      // Every hash is assigned here, ahead of the _animData initializer below, so each value is
      // already set when it is copied into an AnimData.
      LocomotionStateHash = Mecanim.StringToHash( "Base Layer.Locomotion" );
      LoadedLocomotionStateHash = Mecanim.StringToHash( "Base Layer.LoadedLocomotion" );
      PitcherIdleStateHash = Mecanim.StringToHash( "Pitcher.PitcherIdle" );
      PitcherIdleStretchStateHash = Mecanim.StringToHash( "Pitcher.PitcherIdle_Stretch" );
      CatcherIdleStateHash = Mecanim.StringToHash( "Catcher.CatcherIdle" );
      // Hashes the same name as CommonAnimHelper.RunningStateTagHash.
      RunningStateTagHash = Mecanim.StringToHash( "Running" );
      CatchRootMotionHash = Mecanim.StringToHash( "Catch_RootMotion" );
      HardTurnTagHash = Mecanim.StringToHash( "HardTurn" );
      ThrowingTagHash = Mecanim.StringToHash( "Throwing" );
      TaggingTagHash = Mecanim.StringToHash( "Tagging" );
      PostPitchIdleTagHash = Mecanim.StringToHash( "PostPitchIdle" );
      RightHandedHash = Mecanim.StringToHash( "bRightHanded" );
      PitchStaminaHash = Mecanim.StringToHash( "stamina" );
      IsPitchHash = Mecanim.StringToHash( "isPitch" );
      PitchTypeHash = Mecanim.StringToHash( "pitchType" );
      IsPickoffHash = Mecanim.StringToHash( "isPickoff" );
      PickoffTargetHash = Mecanim.StringToHash( "pickoffTarget" );
      CatchHeightHash = Mecanim.StringToHash( "catchHeight" );
      CatchSideHash = Mecanim.StringToHash( "catchSide" );
      CatchTypeHash = Mecanim.StringToHash( "catchType" );
      ThrowDistanceHash = Mecanim.StringToHash( "throwDistance" );
      ThrowAngleHash = Mecanim.StringToHash( "throwAngle" );
      TagHeightHash = Mecanim.StringToHash( "tagHeight" );
      TurnAngleHash = Mecanim.StringToHash( "turnAngle" );
      HardTurnHash = Mecanim.StringToHash( "hardTurn" );
      IdleTypeHash = Mecanim.StringToHash( "idle" );
      IsThrowHash = Mecanim.StringToHash( "isThrow" );
      IsThrowAnyStateHash = Mecanim.StringToHash( "isThrowAnyState" );
      IsCatchHash = Mecanim.StringToHash( "isCatch" );
      IsTagHash = Mecanim.StringToHash( "isTag" );
      IsTagAbsorbHash = Mecanim.StringToHash( "isTagAbsorb" );
      IsTagInterruptHash = Mecanim.StringToHash( "isTagInterrupt" );
      IsTagAbsorbInterruptHash = Mecanim.StringToHash( "isTagAbsorbInterrupt" );
      CatchSideBlendHash = Mecanim.StringToHash( "catchSideBlend" );
      bHasBallHash = Mecanim.StringToHash( "bHasBall" );
      IsCatcherGetUp = Mecanim.StringToHash( "isCatcherGetUp" );
      iWindupHash = Mecanim.StringToHash( "iWindup" );
      // Hashes the same name as HardTurnHash, so the HardTurn entry below uses the same key that
      // HardTurnHash exposes.
      IsHardTurn = Mecanim.StringToHash( "hardTurn" );

      // Each of the 18 AnimType members has exactly one entry. IdleState and LocomotionState share
      // the same hash and 0.2 value, while LocomotionStateInstant uses that hash with 0.0. A
      // member added to the enum without an entry makes GetAnimData return null. A duplicate key
      // throws during type initialization, and then every later access to DefAnimHelper fails.
      _animData = new Dictionary<AnimType, AnimData>()
      {
				{ AnimType.IdleState, new AnimData(LocomotionStateHash, false, 0.2f) },
				{ AnimType.PitcherIdleState, new AnimData(PitcherIdleStateHash, false, 0.0f) },
				{ AnimType.PitcherIdleStretchState, new AnimData(PitcherIdleStretchStateHash, false, 0.2f) },
				{ AnimType.CatcherIdleState, new AnimData(CatcherIdleStateHash, false, 0.2f) },
				{ AnimType.LocomotionState, new AnimData(LocomotionStateHash, false, 0.2f) },
				{ AnimType.LocomotionStateInstant, new AnimData(LocomotionStateHash, false, 0.0f) },
				{ AnimType.LoadedLocomotionState, new AnimData(LoadedLocomotionStateHash, false, 0.2f) },
				{ AnimType.Throw, new AnimData (IsThrowHash, true) },
				{ AnimType.ThrowAnyState, new AnimData (IsThrowAnyStateHash, true) },
				{ AnimType.Catch, new AnimData (IsCatchHash, true) },
				{ AnimType.Tag, new AnimData (IsTagHash, true) },
				{ AnimType.TagAbsorb, new AnimData (IsTagAbsorbHash, true) },
				{ AnimType.TagInterrupt, new AnimData (IsTagInterruptHash, true) },
				{ AnimType.TagAbsorbInterrupt, new AnimData(IsTagAbsorbInterruptHash, true) },
        { AnimType.Pitch, new AnimData (IsPitchHash, true) },
        { AnimType.Pickoff, new AnimData (IsPickoffHash, true) },
				{ AnimType.CatcherGetUp, new AnimData (IsCatcherGetUp, true) },
				{ AnimType.HardTurn, new AnimData (IsHardTurn, true) },
      };

      // Indexed by (int)eTagHeight in GetPreTagAnimationTime, so only heights whose value is 0 or
      // 1 are in range; a height of 2 or more throws IndexOutOfRangeException.
      _preTagAnimationTimes = new float[]
      {
				0.22f, 0.12f, //waist 0, 1
      };

      // Cast<float>() on a float[] passes the values through unchanged; Max over { 0.22, 0.12 }
      // gives 0.22. Max throws if the array is ever emptied.
      MaxPreTagAnimationTime = _preTagAnimationTimes.Cast<float>().Max(); //get the max time
    }

    /// <summary>
    /// TryGetValue leaves data null on a miss, so callers must null-check the result for any type
    /// without an entry.
    /// </summary>
    public static AnimData GetAnimData( AnimType type )
    {
      AnimData data = null;
      if( !_animData.TryGetValue( type, out data ) )
      {
        data = null;
      }
      return data;
    }

    /// <summary>
    /// Only height selects the entry, and the tag type plays no part. For example, a height whose
    /// int value is 1 returns 0.12.
    /// </summary>
    public static float GetPreTagAnimationTime( eTagType type, eTagHeight height )
    {
      return _preTagAnimationTimes[( int )height];
    }

    //----------------------------------------------------
    #region Static Properties (Hashses)
    public static readonly int LocomotionStateHash;
    public static readonly int LoadedLocomotionStateHash;
    public static readonly int PitcherIdleStateHash;
    public static readonly int PitcherIdleStretchStateHash;
    public static readonly int CatcherIdleStateHash;
    public static readonly int RunningStateTagHash;
    public static readonly int CatchRootMotionHash;
    public static readonly int HardTurnTagHash;
    public static readonly int ThrowingTagHash;
    public static readonly int TaggingTagHash;
    public static readonly int PostPitchIdleTagHash;
    public static readonly int RightHandedHash;
    public static readonly int PitchStaminaHash;
    public static readonly int IsPitchHash;
    public static readonly int PitchTypeHash;
    public static readonly int IsPickoffHash;
    public static readonly int PickoffTargetHash;
    public static readonly int CatchHeightHash;
    public static readonly int CatchSideHash;
    public static readonly int CatchTypeHash;
    public static readonly int ThrowDistanceHash;
    public static readonly int ThrowAngleHash;
    public static readonly int TagHeightHash;
    public static readonly int TurnAngleHash;
    public static readonly int HardTurnHash;
    public static readonly int IdleTypeHash;
    public static readonly int IsThrowHash;
    public static readonly int IsThrowAnyStateHash;
    public static readonly int IsCatchHash;
    public static readonly int IsTagHash;
    public static readonly int IsTagAbsorbHash;
    public static readonly int IsTagInterruptHash;
    public static readonly int IsTagAbsorbInterruptHash;
    public static readonly int CatchSideBlendHash;
    public static readonly int bHasBallHash;
    public static readonly int IsCatcherGetUp;
    public static readonly int iWindupHash;
    public static readonly int IsHardTurn;


    /// <summary>
    /// Upper bound on every GetPreTagAnimationTime result, fixed once at type initialization from
    /// the array, and 0.22 with the current entries.
    /// </summary>
    public static readonly float MaxPreTagAnimationTime;
    #endregion
  }
}
