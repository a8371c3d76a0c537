/*
 * Abstract base for fielder states, giving each one its Fielder, the shared baseball from the game
 * model and its state machine. Awake resolves the fielder from the attached FielderStateMachine,
 * so every member that uses _fielder depends on Awake having run.
 */
using GameFramework;

using System;
using UnityEngine;

namespace Game
{
    [RequireComponent(typeof(FielderStateMachine))]
    public abstract class FielderState : State
    {
		protected Fielder _fielder;

		protected FielderState()
		{
		}

        protected Baseball Baseball
        {
            get { return ManagerSingleton<BallGameModel>.Instance.Baseball; }
        }

        protected virtual void Awake()
        {
			_fielder = (GetSM() as FielderStateMachine).Fielder;
        }

		protected StateMachine SM
		{
			get { return GetSM(); }
		}

		protected FielderController controller
		{
			get { return _fielder.FielderController; }
		}

        public override string ToString()
        {
			var fielderEnum = (Enum)_fielder.DefensivePosition;
			return "Fielder[" + fielderEnum + "] (" + GetStateName() + ")";
        }
    }
}
