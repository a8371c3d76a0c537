/*
 * Lets a local device switch which fielder the user controls. Each Execute tracks the switch
 * button's held and just-pressed state with a press timer, and a fresh press after a hit or a
 * missed throw target asks the dispatcher to switch the focused fielder. The switch is refused
 * when the ball has an owner or is dead, outside fielding mode, when the focused fielder is within
 * ten feet of the ball, or when that fielder is assisted or forced to AI.
 */
using GameFramework;
using UnityEngine;

namespace Game
{
    public class UserFielderDispatcherController : FielderDispatcherController
    {
        /// <summary>
        /// In feet; multiplied by ConversionUtils.kFootToMeter before comparing with the world
        /// distance.
        /// </summary>
        private const float _distanceToDeactivateControl = 10f;
        private GameFramework.Device _device;

        private bool _switchGetButton;
        private bool _switchGetButtonDown;
        private float _switchPressTime;

        private string SwitchInputStr { get { return InputUtils.GetInputName(InputUtils.eInput.Fielding_Switch, (int)_device); } }

        public UserFielderDispatcherController(GameFramework.Device device)
        {
            _device = device;
        }

        public override void Execute(float deltaTime)
        {
            base.Execute(deltaTime);

            _switchGetButton = InputManagerAbstractionLayer.Instance.GetButton(SwitchInputStr);
            // True only on the first held frame, while the timer is still 0; release resets the
            // timer.
            _switchGetButtonDown = _switchGetButton && 0f == _switchPressTime;
            _switchPressTime = _switchGetButton ? _switchPressTime + deltaTime : 0f;

            Baseball ball = ManagerSingleton<BallGameModel>.Instance.Baseball;

            if (_switchGetButtonDown)
            {
                if (ball.IsHit || ball.HasMissedThrowTarget)
                {
                    UpdateSwitchActiveFielder();
                }
            }
        }

        private void UpdateSwitchActiveFielder()
        {
            BallGameModel m = ManagerSingleton<BallGameModel>.Instance;
            Baseball ball = m.Baseball;

            bool isFieldingOwned = ball.Owner == null && !m.IsBallDead && m.FieldingMode && m.FielderDispatcher.FocusedFielder != null && m.Baseball.Owner == null;
            bool hitADoubler = false;
            bool controlDeactivatedAtDistance = false;
            Fielder fielder = m.FielderDispatcher.FocusedFielder;

            if (isFieldingOwned)
            {
                float distance = Vector3.Distance(ball.GetPosition(), fielder.GetPosition());

                // Being this close to a loose ball blocks the switch.
                if (distance <= _distanceToDeactivateControl * ConversionUtils.kFootToMeter)
                {
                    controlDeactivatedAtDistance = true;
                }
            }

            if (isFieldingOwned && !hitADoubler && !controlDeactivatedAtDistance && !fielder.FielderController.AssistedFielding && !fielder.FielderController.ForceAIControll)
            {
                m.FielderDispatcher.SwitchFocusedFielder();
            }
        }
    }
}
