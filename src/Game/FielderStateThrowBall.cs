/*
 * Fielder state that plays a throw. In subscribes to the throw-release and throw-ended animation
 * events and creates a fresh ThrowManager. Execute advances that manager each tick until the
 * animation has finished or the current action is no longer ThrowBall; then it tries the
 * Locomotion transition. Out unsubscribes, resets the throw and zeroes the fielder's speed. The
 * two event handlers write CurrentAnimationStatus, and that is the value Execute checks.
 */
using UnityEngine;

namespace Game
{
   public class FielderStateThrowBall : FielderState
   {
      private eThrowType _throwType;
      private DefAnimHelper.AnimType _throwAnimType;
      private ThrowManager _throwManager;

      // INIT

      public FielderStateThrowBall()
      {
      }

      public bool IsThrowing
      {
         // Reads the ThrowManager created in In, so reading it before the state is first entered
         // dereferences null.
         get { return _throwManager.IsAnimStarted; }
      }

      public override bool In()
      {
         _fielder.StateThrowBallStatus.CurrentStateStatus = eStateStatus.Entering;
         base.In();

         _fielder.AnimationEventDispatcher.OnThrowballAnimEvent += OnThrowballAnimEvent;
         _fielder.AnimationEventDispatcher.OnThrowEndedAnimEvent += OnThrowEndedAnimEvent;

         _throwManager = new ThrowManager(_fielder);
         _throwType = _fielder.Throw.Type;
         // When the fielder already stands on the throw spot of its last touched base, root motion
         // is turned off so the throw animation does not carry it off that spot.
         if (_fielder.LastTouchingBase != eBaseType.ke_None && _fielder.IsTouchingLocation(_fielder.LastTouchingBase.GetThrowLocation()))
         {
            _fielder.Mecanim.applyRootMotion = false;
         }

         return true;
      }

      public override bool Execute()
      {
         var bRet = base.Execute();
         
         _fielder.StateThrowBallStatus.CurrentStateStatus = eStateStatus.Running;
         // Recomputed every tick, because IsNearTheFence or the fielder's spot can change
         // mid-throw. Either condition keeps the animation from moving the fielder.
         _fielder.Mecanim.applyRootMotion = !_fielder.IsNearTheFence &&
            !(_fielder.LastTouchingBase != eBaseType.ke_None && _fielder.IsTouchingLocation(_fielder.LastTouchingBase.GetThrowLocation()));

         if (_fielder.StateThrowBallStatus.CurrentAnimationStatus == eAnimationStatus.Finished ||
             _fielder.CurrentAction == null || _fielder.CurrentAction.ActionType != eActionType.ThrowBall)
         {
            // Returns early only if a Locomotion transition actually fires; otherwise the throw
            // keeps updating this tick.
            if (GetSM().ExecuteTransitions(GameFramework.UtilsHelper.GetBitMask<FielderStateFlags>(FielderStateFlags.Locomotion)))
            {
               return true;
            }
         }

         _throwManager.UpdateThrow(GetSM().DeltaTime);

         return bRet;
      }

      public override void Out()
      {
         _fielder.StateThrowBallStatus.CurrentStateStatus = eStateStatus.Exiting;
         base.Out();
         
         if (_fielder.Throw != null)
         {
            _fielder.Throw.Reset();
         }
         
         _fielder.AnimationEventDispatcher.OnThrowballAnimEvent -= OnThrowballAnimEvent;
         _fielder.AnimationEventDispatcher.OnThrowEndedAnimEvent -= OnThrowEndedAnimEvent;
       
         _fielder.Mecanim.applyRootMotion = false;

         // Makes IsThrowing report false once the state has been left.
         _throwManager.IsAnimStarted = false;

         _fielder.MovingSpeed = 0f;
      }

      // SIGNALS

      private void OnThrowballAnimEvent(AnimationEvent animEvent)
      {
         // The ball has left the hand: transitions become allowed and the animator's has-ball flag
         // is cleared.
         _fielder.StateThrowBallStatus.CurrentAnimationStatus = eAnimationStatus.CanTransition;
         _fielder.Mecanim.SetBool(DefAnimHelper.bHasBallHash, false);
      }

      private void OnThrowEndedAnimEvent(AnimationEvent animEvent)
      {
         // Finished makes the next Execute attempt the Locomotion transition.
         _fielder.StateThrowBallStatus.CurrentAnimationStatus = eAnimationStatus.Finished;
         _fielder.Mecanim.applyRootMotion = false;
         _fielder.Throw.Reset();
         _fielder.PlayAnim(DefAnimHelper.AnimType.LocomotionStateInstant);               
      }
   }
}
