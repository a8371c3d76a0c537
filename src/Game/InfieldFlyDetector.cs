using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Decides the infield fly rule: with first and second base occupied and fewer than two
    /// outs, a fair fly ball an infielder can catch is called an out (when it peaks) so the
    /// defence cannot drop it on purpose for a double play.
    /// </summary>
    [Serializable]
    public class InfieldFlyDetector
    {
        public enum eInfieldFlyCall
        {
            No,
            Maybe,
            Yes
        }

        /// <summary>
        /// Distance from home plate (ground plane) within which a fly ball is an infield fly.
        /// </summary>
        [SerializeField]
        private float _infieldRadius = 40.0f;

        /// <summary>
        /// The play qualifies: fewer than two outs, runners on first and second, and a fly ball
        /// or pop-up.
        /// </summary>
        public bool InfieldFlyRuleApplies(BallGameModel model)
        {
            if (model.Outs >= 2 || (model.HitType != eHitType.FlyBall && model.HitType != eHitType.PopUp))
            {
                return false;
            }

            return model.RunnerCollection.GetRunnerAtBase(eBaseType.ke_FirstBase) != null &&
                   model.RunnerCollection.GetRunnerAtBase(eBaseType.ke_SecondBase) != null;
        }

        /// <summary>
        /// Maybe until the ball peaks; then Yes when it will come down fair within the infield,
        /// No otherwise.
        /// </summary>
        public eInfieldFlyCall CheckInfieldFlyCall(BallGameModel model, float currentTime)
        {
            BaseballTrajectory trajectory = model.Baseball != null ? model.Baseball.Trajectory : null;
            if (trajectory == null)
            {
                return eInfieldFlyCall.No;
            }

            float previousHeight = trajectory.GetPosition(Mathf.Max(trajectory.StartTime, currentTime - 0.05f)).y;
            float height = trajectory.GetPosition(currentTime).y;
            if (height > previousHeight)
            {
                // Still rising.
                return eInfieldFlyCall.Maybe;
            }

            float firstBounceTime = trajectory.FirstBounceTime;
            float landingTime = (!float.IsInfinity(firstBounceTime) && firstBounceTime > trajectory.StartTime) ? firstBounceTime : trajectory.EndTime;
            Vector3 landing = trajectory.GetPosition(landingTime);
            bool fair = landing.x >= 0.0f && landing.z >= 0.0f;
            bool infield = new Vector2(landing.x, landing.z).magnitude <= _infieldRadius;

            return fair && infield ? eInfieldFlyCall.Yes : eInfieldFlyCall.No;
        }
    }
}
