/*
 * Puts the pitcher in the set position before a pitch. In takes the arm slot and windup from
 * player data and the motion type from Fielder.GetMotionType. Each can be overridden by a
 * serialized field, applied, and followed by the stretch or standard idle animation, facing the
 * catcher. Execute only tries idle, locomotion and resting transitions.
 */
using GameFramework;
using UnityEngine;

namespace Game
{
	public class FielderStatePitcherSet : FielderState
	{
	    #region SerializeField
	    [SerializeField]
	    private ePitchingArmSlot _forceArmSlot = ePitchingArmSlot.Count;
	    [SerializeField]
	    private ePitchingWindup _forceWindup = ePitchingWindup.Count;
	    [SerializeField]
	    private Fielder.ePitchingMotionType _motionType = Fielder.ePitchingMotionType.Count;
	    #endregion
	    
	    private Vector2 _defaultPosition;

	    public override bool In()
	    {
	        base.In();

	        _fielder.SetRunningAnimationSpeed(0);

	        Fielder.ePitchingMotionType motionType = Fielder.GetMotionType();

	        _fielder.SetStaminaAnimBlend();

	        ePitchingArmSlot armSlot = _fielder.PlayerData.PitchingArmSlot;
	        ePitchingWindup windup = _fielder.PlayerData.PitchingWindup;

	        // Count is the default of all three serialized fields and means no override.
	        if (_forceArmSlot != ePitchingArmSlot.Count)
	            armSlot = _forceArmSlot;

	        if (_forceWindup != ePitchingWindup.Count)
	            windup = _forceWindup;

	        if (_motionType != Fielder.ePitchingMotionType.Count)
	            motionType = _motionType;

	        _fielder.SetPitchParams(armSlot, windup);

	        // Any motion type other than Stretch plays the standard pitcher idle.
	        if (motionType == Fielder.ePitchingMotionType.Stretch)
	        {
	            _fielder.PlayAnim(DefAnimHelper.AnimType.PitcherIdleStretchState);
	        }
	        else
	        {
	            _fielder.PlayAnim(DefAnimHelper.AnimType.PitcherIdleState);
	        }
	        _fielder.FaceDirection_XZ(ManagerSingleton<BallGameModel>.Instance.GetFielder(eDefensePosition.ke_Catcher).GetPosition() - _fielder.GetPosition());

	        return true;
	    }

	    public override bool Execute()
	    {
	        bool executeDone = base.Execute();

	        if (GetSM().ExecuteTransitions(UtilsHelper.GetBitMask<FielderStateFlags>(FielderStateFlags.Idle, FielderStateFlags.Locomotion, FielderStateFlags.Resting)))
	            return true;

	        return executeDone;
	    }

	    public override void Out()
	    {
	        
	    }
	}
}
