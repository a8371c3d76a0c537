/*
 * Sets the fielding camera's orbit direction, distance, height and field of view through a small
 * state machine. Initialize picks the starting state from the hit's first bounce.
 * OverrideCameraSettingsWithEditorValues, called once per LateUpdate, then advances the state on
 * the model's throw and overthrow flags and places the camera. Placement pivots on the camera's
 * current ground look point, so panning done elsewhere on this transform is kept.
 */
using UnityEngine;
using GameFramework;

[RequireComponent(typeof(Camera))]
public class FieldingCameraTransitionHandler : MonoBehaviour
{
	[SerializeField] FieldingCameraConstants _overthrowCameraConstants;
	[SerializeField] FieldingCameraConstants _outfieldCameraConstants;
	[SerializeField] FieldingCameraConstants _infieldMultiRunnerCameraConstants;
	[SerializeField] FieldingCameraConstants _infieldSingleRunnerCameraConstants;
	[SerializeField] FieldingCameraConstants _foulCameraConstants;

	private SharedFieldingCameraConstants _sharedFieldingCameraConstants;

	private AnimationCurve _fieldOfViewCurve;
	private AnimationCurve _horizontalDistCurve;
	private AnimationCurve _verticalDistanceCurve;

	private AnimationCurve _easeInEaseOutCurve;
	/// <summary>
	/// Blended outfield-to-infield set written by PerformFade; it is created in Awake and destroyed
	/// in OnDestroy.
	/// </summary>
	private FieldingCameraConstants _mixedCameraConstants;
	private float _elapsedTransitionTime;

	BallGameModelAbstraction _model = new BallGameModelAbstraction();

	private enum TransitionState
	{
		Outfield,
		FadingToInfield,
		Infield,
		Foul,
		Overthrow
	}

	private TransitionState CurrentTransitionState
	{
		get
		{
			return _currentTransitionState;
		}
		set 
		{
			_currentTransitionState = value;
		}
	}
	private TransitionState _currentTransitionState;

	private void SetTransitionState(TransitionState newState)
	{
		CurrentTransitionState = newState;
	}

	/// <summary>
	/// Read on every access, so it follows changes in the runner count during play.
	/// </summary>
	private FieldingCameraConstants InfieldCameraConstants
	{
		get
		{
			if (_model.ThereAreMultipleRunners())
			{
				return _infieldMultiRunnerCameraConstants;
			}
			return _infieldSingleRunnerCameraConstants;
		}
	}

	public void Awake()
	{
		_mixedCameraConstants = ScriptableObject.CreateInstance(typeof(FieldingCameraConstants)) as FieldingCameraConstants;
		_easeInEaseOutCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
	}

	public void OnDestroy()
	{
		Destroy(_mixedCameraConstants);
	}

	public void Initialize(SharedFieldingCameraConstants sharedFieldingCameraConstants)
	{
		// A ball that was not hit goes straight to infield without reading the shared constants or
		// building the fade curves.
		if (!ManagerSingleton<Game.BallGameModel>.Instance.WasBallHit)
		{
			SetTransitionState(TransitionState.Infield);
		}
		else
		{
			_sharedFieldingCameraConstants = sharedFieldingCameraConstants;

			RebuildCurves();

			_elapsedTransitionTime = 0;

			Vector3 firstBouncePosition = SimMathConstants.InFrontOfHomePlate;
			float angle = 0;
			// With no reported bounce the angle stays 0 and counts as within the fielding angle.
			// Otherwise the bounce point is flattened to the ground and normalised into an orbit
			// direction.
			if (_model.GetFirstBouncePosition(out firstBouncePosition))
			{
				firstBouncePosition.y = 0;
				firstBouncePosition = firstBouncePosition.normalized;
				angle = Vector3.Angle(SimMathConstants.InFrontOfHomePlate, firstBouncePosition);
			}
			bool withinFieldingAngles = angle < _sharedFieldingCameraConstants.MaxFieldingCameraAngle;
			bool withinInfieldAngles = _model.DoesBallStopWithinDistance(_sharedFieldingCameraConstants.InfieldHitThreshold);

			// Stopping within InfieldHitThreshold chooses infield or foul over outfield, and the
			// angle only splits infield from foul. With a 45 degree limit, a short ball bouncing
			// 60 degrees off goes to Foul, while a long one goes to Outfield.
			if (withinInfieldAngles)
			{
				if (withinFieldingAngles)
				{
					SetTransitionState(TransitionState.Infield);
				}
				else
				{
					_foulCameraConstants.OrientationXZ = firstBouncePosition;
					Camera.mainCamera.transform.LookAt(Vector3.zero);
					
					SetTransitionState(TransitionState.Foul);
				}
			}
			else
			{
				_outfieldCameraConstants.OrientationXZ = firstBouncePosition;
				SetTransitionState(TransitionState.Outfield);
			}
		}
		
		// Watching starts before the first placement so the model flags are live, and the call
		// places the camera in this same frame.
		_model.StartWatching();
		OverrideCameraSettingsWithEditorValues(0);
	}

	public void Done()
	{
		_model.StopWatching();
	}

	/// <summary>
	/// Progress 0 gives outfield values and progress 1 gives the values of the infield set chosen
	/// at this moment.
	/// </summary>
	private void RebuildCurves()
	{
		_fieldOfViewCurve = AnimationCurve.Linear(0, _outfieldCameraConstants.FieldOfView, 1, InfieldCameraConstants.FieldOfView);
		_horizontalDistCurve = AnimationCurve.Linear(0, _outfieldCameraConstants.HorizontalDistance, 1, InfieldCameraConstants.HorizontalDistance);
		_verticalDistanceCurve = AnimationCurve.Linear(0, _outfieldCameraConstants.VerticalDistance, 1, InfieldCameraConstants.VerticalDistance);
	}

	/// <summary>
	/// Overrides the other adjustments made by the camera.
	/// NOTE: Must be called in LateUpdate stage of the frame.
	/// </summary>
	public void OverrideCameraSettingsWithEditorValues(float squaredDistanceFromTarget)
	{
		HandleStateTransitions(squaredDistanceFromTarget);
		// Clearing the flags after each pass keeps a flag seen this frame from acting again next
		// frame.
		_model.ClearFlags();
	}

	/// <summary>
	/// Each pass either places the camera and returns, or changes state and loops so the new state
	/// places it this frame. For example, Outfield sees a throw and becomes FadingToInfield, and
	/// pass two applies the first fade step.
	/// </summary>
	private void HandleStateTransitions(float squaredDistanceFromTarget)
	{
		// allow a max of 2 transitions to occur in a frame.
		const int maxNumberTransitionsAllowedInOneUpdate = 2;
		int attempt = 0;
		while (attempt < maxNumberTransitionsAllowedInOneUpdate)
		{
			++attempt;
			switch (CurrentTransitionState)
			{
				case TransitionState.Overthrow:
				{
					if (_model.CheckBallThrownAndClearFlag())
					{
						SetTransitionState(TransitionState.Infield);
					}
					else
					{
						ConfigureCameraFromConstants(_overthrowCameraConstants);
						return;
					}
					break;
				}
				case TransitionState.Outfield:
				{
					if (_model.CheckBallThrownAndClearFlag())
					{
						SetTransitionState(TransitionState.FadingToInfield);
					}
					else
					{
						ConfigureCameraFromConstants(_outfieldCameraConstants);
						return;
					}
					break;
				}
				case TransitionState.FadingToInfield:
				{
					float fadeDuration = _sharedFieldingCameraConstants.FadeToInfieldDuration;
					if (_model.CheckOverthrownAndClearFlag())
					{
						_overthrowCameraConstants.OrientationXZ = _model.OverthrowDirection;
						SetTransitionState(TransitionState.Overthrow);
						// The camera is not placed this frame; the overthrow placement starts next
						// frame.
						return;
					}
					else if (_elapsedTransitionTime < fadeDuration)
					{
						// Clamping lands the last step exactly on the duration: a 1 s duration,
						// 0.95 s elapsed and a 0.1 s frame give 1.0. That frame applies the full
						// infield values, and the state switches to Infield next frame.
						_elapsedTransitionTime = Mathf.Clamp(_elapsedTransitionTime + Time.deltaTime, 0, fadeDuration);
						PerformFade();
						return;
					}
					else
					{
						SetTransitionState(TransitionState.Infield);
					}
					break;
				}
				case TransitionState.Infield:
				{
					if (_model.CheckOverthrownAndClearFlag())
					{
						_overthrowCameraConstants.OrientationXZ = _model.OverthrowDirection;
						SetTransitionState(TransitionState.Overthrow);
						return;
					}
					ConfigureCameraFromConstants(InfieldCameraConstants);
					return;
				}
				case TransitionState.Foul:
				{
					ConfigureCameraFromConstants(_foulCameraConstants);
					return;
				}
			}
		}

		// Reached only when both passes changed state, so nothing was placed this frame.
		if (attempt >= maxNumberTransitionsAllowedInOneUpdate)
		{
			Debug.Log("attempted to change state too many times in a single update");
		}
	}

	private void PerformFade()
	{
		float fadeDuration = _sharedFieldingCameraConstants.FadeToInfieldDuration;
		// A duration of zero or less keeps progress at 0, which gives the outfield values.
		float fadeProgress = 0;
		if (fadeDuration > 0)
		{
			fadeProgress = _elapsedTransitionTime / fadeDuration;
		}
		// The ease is a smooth step: 0.25 becomes about 0.156, so the values move about 16 percent
		// of the way to infield.
		fadeProgress = _easeInEaseOutCurve.Evaluate(fadeProgress);
		_mixedCameraConstants.FieldOfView				= _fieldOfViewCurve.Evaluate(fadeProgress);
		_mixedCameraConstants.HorizontalDistance		= _horizontalDistCurve.Evaluate(fadeProgress);
		_mixedCameraConstants.VerticalDistance			= _verticalDistanceCurve.Evaluate(fadeProgress);
		_mixedCameraConstants.OrientationXZ				= Vector3.Lerp(_outfieldCameraConstants.OrientationXZ, InfieldCameraConstants.OrientationXZ, fadeProgress);
		_mixedCameraConstants.NearClippingPlaneDistance	= InfieldCameraConstants.NearClippingPlaneDistance;

		ConfigureCameraFromConstants(_mixedCameraConstants);
	}

	private void ConfigureCameraFromConstants(FieldingCameraConstants constants)
	{
		Vector3 center;
		VectorTools.RayPlaneIntersect(transform.position, transform.forward,
												Vector3.zero, Vector3.up, out center);
		// The pivot is where the forward ray meets the ground plane. Example: pivot (10,0,20),
		// orientation (0,0,1), horizontal 15 and vertical 8 place the camera at (10,8,5).
		Vector3 position = center - constants.OrientationXZ * constants.HorizontalDistance;
		position.y = constants.VerticalDistance;
		transform.position = position;
		transform.LookAt(center);

		camera.fieldOfView = constants.FieldOfView;
		camera.nearClipPlane = constants.NearClippingPlaneDistance;
	}
}
