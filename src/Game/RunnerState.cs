/*
 * Base class for runner states: on Awake it caches the Runner from the owning RunnerStateMachine,
 * and it reads the baseball from the BallGameModel singleton on each access.
 */
using UnityEngine;
namespace Game
{
    [RequireComponent(typeof(RunnerStateMachine))]
    public class RunnerState : State
    {
        protected Runner Runner { get; set; }

        protected Baseball Baseball 
        {
            get { return ManagerSingleton<BallGameModel>.Instance.Baseball; }
        }

        protected virtual void Awake()
        {
            Runner = (GetSM() as RunnerStateMachine).Runner;
        }
	}
}
