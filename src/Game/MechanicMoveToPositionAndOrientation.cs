/*
 * Mechanic that moves a Player from a start to a final position, turns it from a start to a final
 * facing, or both, over a set interpolation time. Each Proccess method first resets, then stores
 * the endpoints, and activates only if something actually differs. While active, Execute adds
 * deltaTime to the elapsed time, lerps position and slerps facing. Once the time is reached it
 * deactivates itself, and through OnDeactivated this runs Reset and clears every endpoint.
 * TransitionDone is false only while a transition is running.
 */
using UnityEngine;

namespace Game
{
	public class MechanicMoveToPositionAndOrientation : BaseMechanic
	{
		Player _player;

		// Transition
		private bool _updateOrientation;
		private bool _updatePosition;
		private bool _transitionDone = true;

		private float _interpolationTime;
		private float _currentInterpolationTime;

      private Vector3 _startPosition = Vector3.zero;
      private Vector3 _finalPosition = Vector3.zero;
		private Vector3 _startOrientation = Vector3.zero;
      private Vector3 _finalOrientation = Vector3.zero;

		public MechanicMoveToPositionAndOrientation(Player player)
		{
			_player = player;
			_type = MechanicsDefinition.MechanicType.eMechanic_MoveToPositionAndOrientation;

			// Moves the status from NotCreated to Deactivated, which runs OnDeactivated and so
			// Reset.
			Activate(false);
		}

      public bool TransitionDone
      {
         get { return _transitionDone; }
      }

		protected override void OnDeactivated()
		{
			Reset();
		}

		public override void Execute(float deltaTime)
		{
			if (!_transitionDone)
			{
				_currentInterpolationTime += deltaTime;

				if (_updatePosition)
				{
					UpdateTransitionPosition();
				}

				if (_updateOrientation)
				{
					UpdateTransitionOrientation();
				}

				// Lerp and Slerp clamp their fraction to 0..1, so on the overshooting tick (e.g.
				// 1.02 of 1.0 seconds) the player lands exactly on the final values before the
				// mechanic shuts down.
				if (_currentInterpolationTime >= _interpolationTime)
				{
					_transitionDone = true;
					Activate(false);
				}
			}
		}

		public void ProccessMoveAndOrientationAction(Vector3 startPosition, Vector3 finalPosition, Vector3 startOrientation, 
																	Vector3 finalOrientation, float interpolationTime = 1.0f)
		{
			Reset();

			_interpolationTime = interpolationTime;

         _startPosition = startPosition;
         _finalPosition = finalPosition;
			_startOrientation = startOrientation;

			// A zero final orientation means no turn is requested. Otherwise it is flattened onto
			// XZ and normalized, e.g. (3, 5, 4) becomes (0.6, 0, 0.8).
			if (finalOrientation.magnitude != 0.0f)
			{
				Vector3 orientation = finalOrientation;
				orientation.y = 0.0f;
				orientation.Normalize();
				_finalOrientation = orientation;
			}
			// Position and orientation are flagged separately, so either or both may animate. If
			// neither differs, the mechanic stays inactive and TransitionDone stays true.
			if (!_startPosition.Equals(_finalPosition))
			{
				_updatePosition = true;
				_transitionDone = false;

				Activate(true);
			}
			// Compared with the flattened unit vector, so a start orientation that is not flat and
			// unit length counts as different.
			if (finalOrientation.magnitude != 0.0f && !_startOrientation.Equals(_finalOrientation))
			{
				_updateOrientation = true;
				_transitionDone = false;

				Activate(true);
			}
		}

      public void ProccessMoveAction(Vector3 startPosition, Vector3 finalPosition, float interpolationTime = 1.0f)
      {
         Reset();

         _interpolationTime = interpolationTime;

         _startPosition = startPosition;
         _finalPosition = finalPosition;
         
         if (!_startPosition.Equals(_finalPosition))
         {
            _updatePosition = true;
            _transitionDone = false;

            Activate(true);
         }
      }

      public void ProccessOrientationAction(Vector3 startOrientation, Vector3 finalOrientation, 
                                                               float interpolationTime = 0.25f, bool forceFinalOrientation = false)
		{
			// With a zero final orientation, nothing happens and any running transition keeps
			// going, because Reset is only called inside this branch.
			if (finalOrientation.magnitude != 0.0f)
			{
				Reset();

				_interpolationTime = interpolationTime;

				_startOrientation = startOrientation;

				Vector3 orientation = finalOrientation;
				orientation.y = 0.0f;
				orientation.Normalize();
				_finalOrientation = orientation;

				if (!_startOrientation.Equals(_finalOrientation))
				{
					_updateOrientation = true;
					_transitionDone = false;

					Activate(true);
				}

            // Turns the transform straight to the final facing via LookAt, whether or not an
            // interpolated turn was also started.
            if(forceFinalOrientation)
            {
               GoToFinalOrientation();
            }
			}
		}

      public void UpdateTransitionPosition()
      {
         var position = Vector3.Lerp(_startPosition, _finalPosition, _currentInterpolationTime/_interpolationTime);
         _player.SetPosition(position);
      }

		public void UpdateTransitionOrientation()
		{
			var orientation = Vector3.Slerp(_startOrientation, _finalOrientation, _currentInterpolationTime/_interpolationTime);
			_player.FaceDirection_XZ(orientation);
		}

      private void GoToFinalPosition()
      {
         _player.SetPosition(_finalPosition);
      }

		private void GoToFinalOrientation()
		{
          Vector3 lookAt = _player.GetPosition() + _finalOrientation;
 
				_player.transform.LookAt(lookAt, Vector3.up);
      }

      public void Reset()
      {
         // If the mechanic was active, this runs OnDeactivated, which calls Reset again. That
         // nested call finds the status already Deactivated, so SetStatus returns without
         // recursing further.
         Activate(false);

			_transitionDone = true;
			_updateOrientation = false;
			_updatePosition = false;
			_interpolationTime = 0.0f;
			_currentInterpolationTime = 0.0f;

         _startPosition = Vector3.zero;
         _finalPosition = Vector3.zero;
			_startOrientation = Vector3.zero;
      _finalOrientation = Vector3.zero;
      }
   }
}
