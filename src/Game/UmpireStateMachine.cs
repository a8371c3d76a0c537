/*
 * Moves an umpire among three states. For each state it registers the transitions that state may
 * try, and it grants a requested transition only when the Umpire's data allows it: a pending call,
 * a fielder to avoid, or no fielder left to avoid. The Umpire component is taken from the same
 * GameObject.
 */
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Drives an umpire between idling, making a call and stepping out of a fielder's way.
    /// </summary>
    [RequireComponent(typeof(Umpire))]
    public class UmpireStateMachine : StateMachine
    {
        /// <summary>
        /// Each value is a single bit (1, 2, 4), so ids can be combined as masks, but
        /// CheckAndExecuteTransition matches one bit at a time.
        /// </summary>
        public enum eTransitions
        {
            Idle = 1 << 0,
            MakeCall = 1 << 1,
            Avoid = 1 << 2
        }

        private Umpire _umpire;

        public Umpire Umpire
        {
            get
            {
                if (_umpire == null)
                {
                    _umpire = GetComponent<Umpire>();
                }

                return _umpire;
            }
        }

        /// <summary>
        /// Caches the Umpire before base.Awake runs, so anything the base does there can already
        /// read it.
        /// </summary>
        protected override void Awake()
        {
            _umpire = GetComponent<Umpire>();
            base.Awake();
        }

        /// <summary>
        /// A new call wins over avoiding; an umpire goes back to idle once no fielder is to be
        /// avoided.
        /// </summary>
        protected override void CreateTransitions()
        {
            SetTransitions<UmpireStateIdle>((int)eTransitions.MakeCall, (int)eTransitions.Avoid);
            SetTransitions<UmpireStateMakeCall>((int)eTransitions.MakeCall, (int)eTransitions.Avoid, (int)eTransitions.Idle);
            SetTransitions<UmpireStateAvoid>((int)eTransitions.MakeCall, (int)eTransitions.Idle);
        }

        public override bool CheckAndExecuteTransition(int transitionId)
        {
            switch ((eTransitions)transitionId)
            {
                case eTransitions.MakeCall:
                    if (Umpire.NextCall != eUmpireCall.None)
                    {
                        return ChangeState<UmpireStateMakeCall>();
                    }
                    break;
                case eTransitions.Avoid:
                    if (Umpire.FielderToAvoid != null)
                    {
                        return ChangeState<UmpireStateAvoid>();
                    }
                    break;
                case eTransitions.Idle:
                    // Idle is refused while FielderToAvoid is set, so the avoid state lasts until
                    // that fielder is cleared.
                    if (Umpire.FielderToAvoid == null)
                    {
                        return ChangeState<UmpireStateIdle>();
                    }
                    break;
            }

            // A failed condition, or an id that is not exactly 1, 2 or 4 (a combined 3, for
            // example), returns false and changes no state.
            return false;
        }
    }
}
