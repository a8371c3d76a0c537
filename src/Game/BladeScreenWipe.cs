using UnityEngine;

using GameFramework;
using System;
using System.Collections;

namespace Game
{
	/// <summary>
	/// Drives the blade wipe animator through its "Transition" integer. The animator sends state
	/// events back through OnScreenWipeStateAnimationCallback.
	/// </summary>
	public class BladeScreenWipe : ManagerSingleton<BladeScreenWipe>
	{
		#region public types and properties

		/// <summary>
		/// The order matters because PlayAnim sends (int)state as the animator's "Transition"
		/// value, so the animator must use matching numbers.
		/// </summary>
		public enum eWipeState
		{
			None,
			Closed,
			Open,
			Intro,
			Outro,
			StaticClosed,
			Hidden
		}

		/// <summary>
		/// Gets the current state.  This may return none, if the wipe is currently not active
		/// </summary>
		public eWipeState CurrentState
		{
			get
			{
				return _currentState;
			}
		}

		#endregion
		#region	private vars

		[SerializeField] private Animator _bladeAnimatior;

		private eWipeState _currentState;
		private eWipeState _endState;
		private TaskSequence _delayTask;
		private Task.Status _wipeStatus;

		private Action		OnScreenWipeFinished;

		#endregion
		#region Unity func wrappers

		private void Awake()
		{
			base.Awake();

			//The screenwipe needs to be in the paused UI layer so it can run during a pause.
			gameObject.layer = LayerMask.NameToLayer( "UIForeground" );
		}

		private void Start()
		{
			ClearScreenWipe();
		}

		private void Update()
		{
			//Animations, model changes, etc, all work on delays by using this delayed action sequence thing.
			if( _delayTask != null )
			{
				// Delayed steps only advance while Update runs on this object. The sequence is
				// dropped once it reports Succeeded.
				_wipeStatus = _delayTask.Execute( Time.deltaTime );

				if( _wipeStatus == Task.Status.Succeeded )
				{
					_delayTask = null;
				}
			}
		}
		#endregion

		#region public functions
		/// <summary>
		/// A request for the current state is logged as an error and then ignored. In that case
		/// neither the callback nor the pending task is replaced, but _endState is still set.
		/// </summary>
		public void WipeScreenToStateWithDelay( float delay, eWipeState toState, System.Action ScreenWipeCallback = null )
		{

			//If we are currently in the state we would like to transition to, something is wrong.
			if( _currentState == toState)
			{
				Debug.LogError( "Current State is: " +_currentState+ " which is the same as the toState of: " + toState );
			}

			_endState = toState;

			//If we are currently not in the state we want to transition to.
			if(_currentState != toState )
			{
				// The callback is stored before PlayAnim. With no delay and no animator, PlayAnim
				// reaches the end state at once, and the new callback must already be there.
				OnScreenWipeFinished = ScreenWipeCallback;

				if( delay > 0 )
				{
					//Execute our animations in order.  First we'll wait for our delay before we setup our end state animations.
					_delayTask = new TaskSequence(
					new TimerTask( delay, true ),
					new DelegateTask( () =>
					{
						//We close in the middle of the screen first, then animate the screenwipe at its leisure.
						PlayAnim( toState );
					} )
					);
				}
				else
				{
					_delayTask = null;
					PlayAnim( toState );
				}
			}
		}

		/// <summary>
		/// Plays fromState and then toState, with an optional delay between them. The whole request
		/// is skipped when the wipe is already in fromState.
		/// </summary>
		public void WipeScreenFromStateToStateWithDelay( float delay, eWipeState fromState, eWipeState toState, System.Action ScreenWipeCallback = null )
		{

			//If we are currently in the state we would like to transition to, something is wrong.
			if( _currentState == toState)
			{
				Debug.LogError( "Current State is: " +_currentState+ " which is the same as the toState of: " + toState );
			}

			_endState = toState;

			//If we are currently not in the state we want to transition away from.
			if(_currentState != fromState )
			{
				
				if( delay > 0 )
				{
					//Execute our animations in order.  First we'll wait for our delay before we setup our end state animations.
					_delayTask = new TaskSequence(
					new DelegateTask( () =>
					{
						PlayAnim( fromState );
					} ),
					new TimerTask( delay, true ),
					new DelegateTask( () =>
					{
						//We close in the middle of the screen first, then animate the screenwipe at its leisure.
						PlayAnim( toState );
					} )
					);
				}
				else
				{
					// Even with no delay, both steps are queued, so they run from the next Update
					// rather than right away.
					_delayTask = new TaskSequence(
						new DelegateTask( () =>
						{
							PlayAnim( fromState );
						} ),
						new DelegateTask( () =>
						{
							PlayAnim( toState );
						} )
					);
				}

				OnScreenWipeFinished = ScreenWipeCallback;

			}
		}
		#endregion

		#region Animation callbacks

		private void ClearScreenWipe()
		{
			_delayTask = null;

			if( _bladeAnimatior != null )
			{
				// -1 matches no eWipeState value and so selects no transition.
				_bladeAnimatior.SetInteger( "Transition", -1 );
				//Reset our anim now we no longer need it.
				_bladeAnimatior.SetBool( "Reset", true );
			}

			_currentState = eWipeState.None;
		}

		private void PlayAnim( eWipeState screenWipeState )
		{
			if( _bladeAnimatior != null )
			{

				_bladeAnimatior.SetInteger( "Transition", (int)screenWipeState );
				// _currentState only changes here when an animator exists. Without one, it only
				// changes when Outro clears it back to None.
				_currentState = screenWipeState;
			}
			else
			{
				//If we have no animator, just call the callbacks and clear right away.
				OnScreenWipeStateAnimationCallback( screenWipeState );
			}
		}

		//By convention, this callback name must start with "On" and end with "Callback" in order for the unity editor to expose it.
		//Receiver: choose the gameobject that is going to HANDLE this callback. not the gameobject that has the animation.
		public void OnScreenWipeStateAnimationCallback( eWipeState state )
		{
			//When we reach our end state, call the screenwipe finished callback.
			if( state == _endState && OnScreenWipeFinished != null )
			{
				// The finished callback is deferred by one frame, so it runs after the cleanup in
				// the switch below.
				StartCoroutine( DelayForAnimCallbacks() );
			}

			//Some states need cleanup once reached.
			switch( state )
			{
				case eWipeState.Outro:
					ClearScreenWipe();
					break;
				case eWipeState.Hidden:
					if( _bladeAnimatior != null )
					{
						//Clear the reset flag.
						_bladeAnimatior.SetBool( "Reset", false );
					}
					break;
			}
		}

		private IEnumerator DelayForAnimCallbacks()
		{
			yield return null;
			// The field is read when the coroutine resumes, so a callback that was replaced or
			// cleared during that frame is the one that gets called.
			OnScreenWipeFinished();
		}

		#endregion
	}
}
