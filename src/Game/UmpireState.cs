/*
 * Base for umpire states; Awake caches the umpire owned by the state machine.
 */
using GameFramework;
using UnityEngine;

namespace Game
{
    public class UmpireState : State
    {
        protected Umpire _umpire;

        protected virtual void Awake()
        {
            _umpire = (GetSM() as UmpireStateMachine).Umpire;
        }
    }
}
