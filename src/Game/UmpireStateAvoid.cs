using GameFramework;
using UnityEngine;

namespace Game
{	
    public class UmpireStateAvoid : UmpireState
    {
        public override bool In()
        {
			bool retVal = base.In();

            _umpire.State = Umpire.eUmpireState.Avoid;

            return retVal;
        }

        public override bool Execute()
        {
			bool retVal = base.Execute();
			
			// Transitions run first; if one fires, this state is gone and must not move the
			// umpire.
			if (GetSM().ExecuteTransitions())
			{
				// This state has been popped, abort the rest.
				return true;
			}

			UmpireConstants umpireConstants = ManagerSingleton<BallGameModel>.Instance.UmpireDispatcher.UmpireConstants;

			Vector2 escapeTarget = GetEscapeTarget(_umpire.GetXZPosition(), _umpire.FielderToAvoid.GetXZPosition(),
			                                       _umpire.DefaultPosition, umpireConstants.MovementRadius, umpireConstants.AvoidStopDistance);

			// Returning the umpire's own position means it is already at least the stop distance
			// from the fielder.
			if (escapeTarget == _umpire.GetXZPosition())
			{
				// Nowhere to escape, stop here.
				_umpire.ClearFielderToAvoid();
                _umpire.SetRunningAnimationSpeed(0.0f);
			}
			else
			{
				// The umpire matches the fielder's top speed so it can keep ahead of the fielder.
				_umpire.MoveToward(escapeTarget.ToVector3XZ(), _umpire.FielderToAvoid.MaxMovingSpeed * GetSM().DeltaTime);
                _umpire.SetRunningAnimationSpeed(_umpire.FielderToAvoid.MaxMovingSpeed);

				// Look at the direction we are traveling
				_umpire.FaceDirection_XZ(escapeTarget.ToVector3XZ() - _umpire.GetPosition());
				
				// Debug Info
				DebugTools.DrawDebugMarkerAtPosition(escapeTarget.ToVector3XZ(), Color.white);
			}
			
			return retVal;
        }

		private static Vector2 GetEscapeTarget(Vector2 umpirePosition, Vector2 fielderPosition, Vector2 movementCircleCenter,
		                                       float movementCircleRadius, float escapeStopDistance)
		{
			Vector2 umpireToFielder = umpirePosition - fielderPosition;
			float umpireToFielderSquaredDistance = umpireToFielder.sqrMagnitude;

			float stopDistSquared = escapeStopDistance * escapeStopDistance;
			// Squared distances avoid a square root; at or past the stop distance there is no need
			// to move.
			if (umpireToFielderSquaredDistance >= stopDistSquared)
			{
				return umpirePosition;
			}

			float movementSquaredRadius = movementCircleRadius * movementCircleRadius;
			// Point on the line from the fielder through the umpire, exactly the stop distance
			// from the fielder.
			Vector2 directEscapeTarget = fielderPosition + umpireToFielder.normalized * escapeStopDistance;

			bool isDirectTargetOutside = (directEscapeTarget - movementCircleCenter).sqrMagnitude > movementSquaredRadius;
			if (isDirectTargetOutside)
			{

				Vector2 mainVector = umpirePosition - movementCircleCenter;
				Vector2 subVector = fielderPosition - movementCircleCenter;

				//Calcule signed angle from mainVector to subVector
				float angle = Vector2.Angle(subVector, mainVector) * Mathf.Sign(subVector.Cross(mainVector));
				
				float subVectorMag = subVector.magnitude;

				// Law of cosines: finds the angle at the circle centre between the fielder and the
				// point on the circle that lies the stop distance from the fielder. If no such
				// point exists the Acos argument is clamped to -1..1, giving the closest angle.
				float rotationAngle = Mathf.Acos(Mathf.Clamp((subVector.sqrMagnitude + movementSquaredRadius - stopDistSquared) /
												(2 * subVectorMag * movementCircleRadius), -1.0f, 1.0f)) * Mathf.Rad2Deg;
				
				// Rotates toward the umpire's side of the fielder so the escape does not cross the
				// fielder's path.
				rotationAngle *= Mathf.Sign(angle);

				return movementCircleCenter + VectorTools.Rotate(subVector, rotationAngle).normalized * movementCircleRadius;

			}
			else
			{
				return directEscapeTarget;
			}
		}
    }
}
