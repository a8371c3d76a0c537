using UnityEngine;

namespace Game
{
    /// <summary>
    /// One of the four bases. The fielder covering it stands at FieldingPosition, a runner
    /// touches it at RunnerPosition; the base object itself sits between the two.
    /// </summary>
    public class Base : ThrowLocation
    {
        public eBaseType BaseType
        {
            get { return (eBaseType)Type; }
        }

        public Vector3 RunnerPosition { get; private set; }

        /// <summary>
        /// The fielder standing on the base, if any.
        /// </summary>
        public Fielder DefendingFielder { get; set; }

        public Fielder FirstCoveringFielder { get; set; }

        public Fielder SecondCoveringFielder { get; set; }

        /// <summary>
        /// Play time at which the ball can be at this base: thrown now by the fielder holding it,
        /// or thrown after the catch by the fielder about to catch it; infinite otherwise.
        /// </summary>
        public float BallArrivalTime
        {
            get
            {
                BallGameModel model = ManagerSingleton<BallGameModel>.Instance;
                Fielder holder = model.Baseball != null ? model.Baseball.Owner : null;
                if (holder != null)
                {
                    return ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime + OutOpportunity.GetThrowTimeAtLocation(holder, this);
                }

                Fielder catcher = model.FielderDispatcher != null ? model.FielderDispatcher.FocusedFielder : null;
                if (catcher != null && catcher.Catch != null && catcher.Catch.CatchType != eCatchType.None)
                {
                    return catcher.Catch.CatchTime + OutOpportunity.GetThrowTimeAtLocation(catcher, this);
                }

                return float.PositiveInfinity;
            }
        }

        public void Init(Vector3 fieldingPosition, Vector3 runnerPosition)
        {
            FieldingPosition = fieldingPosition;
            RunnerPosition = runnerPosition;
            transform.position = (fieldingPosition + runnerPosition) * 0.5f;
        }

        public Vector3 GetPosition()
        {
            return transform.position;
        }

        public Vector2 GetXZPosition()
        {
            Vector3 position = GetPosition();
            return new Vector2(position.x, position.z);
        }

        public Vector3 GetCenterOfBase()
        {
            return transform.position;
        }

        /// <summary>
        /// A base is made by the player factory, which hears of its end as of its other instances'.
        /// </summary>
        void OnDestroy()
        {
            if (ManagerSingleton<PlayerFactory>.IsValid())
            {
                ManagerSingleton<PlayerFactory>.Instance.OnInstanceDestroyed(this);
            }
        }
    }
}
