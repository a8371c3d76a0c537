/*
 * Routes a runner's game events and per-frame updates to one of up to three behaviour controllers.
 * A network observer gets only the network controller. Any other runner always gets an AI
 * controller, plus a user controller when it is user controllable. The AI starts active, and
 * control passes to the user when OverrideAi is called or when the runner stands at a base outside
 * a foul ball. Reset hands control back, and Dispose releases every controller and unsubscribes
 * from the runner.
 */
using UnityEngine;

using GameFramework;


namespace Game
{
	public class RunnerController : Controller
	{
		#region ~~~~~ Attributes ~~~~~	
		private UserRunnerController _userController;
		private AiRunnerController _aiController;
		private NetworkRunnerController _networkController;
		/// <summary>
		/// Receives most forwarded events; it is set in the constructor, Reset and OverrideAi,
		/// always to one of the three controllers above.
		/// </summary>
		private BaseRunnerController _activeController;
		private Runner _runner;
		#endregion

		#region ~~~~~ Constructors ~~~~~
		public RunnerController( Runner runner, bool userControllable )
		{
			_runner = runner;

			// Listen for delevered notifications
			_runner.OnStandingAtBase += OnStandingAtBase;

			if( IsNetworkObserver )
			{
				// Networked remote client
				CreateNetworkController( runner );

				_activeController = _networkController;
			}
			else
			{
				if( userControllable )
				{
					// Local control
					CreateUserController( runner );
				}

				// Created for every non-observer runner, user-controlled or not, because the AI
				// stays in charge until control is handed to the user.
				CreateAiController( runner );

				_activeController = _aiController;
			}
		}
		#endregion
		
		#region ~~~~~ Properties ~~~~~
		public bool IsUserControllable { get { return _userController != null; } }

		/// <summary>
		/// True whenever the user controller is not in charge, including runners with no user
		/// controller, since null never equals the active controller.
		/// </summary>
		public bool IsDispatchable { get { return _userController != _activeController; } }

		private bool IsNetworkObserver { get { return ManagerSingleton<BallGameModel>.Instance.IsNetworkObserver; } }

		public bool HasAdvanceBaseCommand { get { return _activeController.HasAdvanceBaseCommand; } }
		#endregion
		
		#region ~~~~~ Public Methods ~~~~~
		public override void Dispose ()
		{			
			if (_userController != null)
			{
				_userController.Dispose();
				_userController = null;
			}
			
			if (_aiController != null)
			{
				_aiController.Dispose();
				_aiController = null;
			}
			
			if (_networkController != null)
			{
				_networkController.Dispose();
				_networkController = null;
			}
			
			// This must happen before _runner is cleared on the next line, because the unsubscribe
			// goes through that reference.
			_runner.OnStandingAtBase -= OnStandingAtBase;
			_runner = null;
			
			base.Dispose ();
		}
		#endregion
		
		#region ~~~~~ Methods ~~~~~
		private void CreateUserController (Runner runner)
		{
			_userController = new UserRunnerController(runner);
		}

		private void CreateAiController (Runner runner)	
		{
			_aiController = new AiRunnerController(runner);
		}

		private void CreateNetworkController (Runner Runner)
		{
			_networkController = new NetworkRunnerController(Runner);
		}

		/// <summary>
		/// Clears queued user commands and returns control to the network or AI controller, undoing
		/// any earlier OverrideAi.
		/// </summary>
		public override void Reset ()
		{
			base.Reset ();
			
			if (_userController != null)
				_userController.ClearInputQueue();
			
			_activeController = IsNetworkObserver ? _networkController : (BaseRunnerController)_aiController;
		}

		/// <summary>
		/// The user controller is updated every frame so it keeps collecting input while the AI is
		/// active. The active controller is updated only when it is not the user one, so a
		/// user-driven runner is never updated twice. The current action then runs in user or AI
		/// mode to match whoever is active.
		/// </summary>
		public void Execute (float deltaTime)
		{
			bool executeAI = true;
			
			//update the user
			if (IsUserControllable)
			{
				_userController.Update(deltaTime);
				if (_activeController == _userController)
					executeAI = false;		// We don't need to execute the AI if we are controlling this runner
			}
			
			//update the ai
			if (executeAI)
			{
				_activeController.Update(deltaTime);
			}
			
			//update current action
			if (_runner.CurrentAction != null)
			{
				if (_activeController == _userController)
					_runner.CurrentAction.ExecuteUser(deltaTime);
				else
					_runner.CurrentAction.ExecuteAI(deltaTime);
			}
		}

		/// <summary>
		/// Switches only when a user controller exists; otherwise the AI or network controller
		/// stays active.
		/// </summary>
		public void OverrideAi ()
		{
			if (IsUserControllable)
			{
				_activeController = _userController;
			}
		}

		public void CheckShouldRunWhileIdling (float catchTime)
		{
			_activeController.CheckShouldRunWhileIdling(catchTime);
		}

		private void OnStandingAtBase( Runner runner, Base theBase )
		{
			// Need this for fouling balls back to base where runner is
			if( ManagerSingleton<BallGameModel>.Instance.IsBallFoul )
			{
				return;
			}

			// As the runner gets to a base, hand control to the user
			if( IsUserControllable && _activeController == _aiController )
			{
				OverrideAi();
			}
			
			// Goes to whichever controller is active now, which is the user one right after the
			// switch above.
			_activeController.OnStandingAtBase(theBase);
		}

		/// <summary>
		/// A user-driven runner never runs on its own. Example: after OverrideAi, IsDispatchable is
		/// false, so this returns false without asking any controller.
		/// </summary>
		public bool ShouldRun (float runnerLeadOnBall, bool testAggressiveness)
		{
			return IsDispatchable && _activeController.ShouldRun(runnerLeadOnBall, testAggressiveness);
		}
		
		/// <summary>
		/// Stealing is decided automatically only for runners with no user controller; user
		/// controllable runners steal through UserStealBase instead.
		/// </summary>
		public bool ShouldSteal ()
		{
			return IsDispatchable && !IsUserControllable && _activeController.ShouldSteal();
		}

		public void OnFlyBallCaught ()
		{
			_activeController.OnFlyBallCaught();
		}

		public void OnBallHit (eHitType hitType)
		{
			_activeController.OnBallHit(hitType);	
		}

		public void OnBallTouchedGround ()
		{
			_activeController.OnBallTouchedGround();
		}

		public void OnOverthrow (eThrowLocation throwLocation, Vector3 ballVelocity)
		{
			_activeController.OnOverthrow(throwLocation, ballVelocity );
		}

		public void OnCatchFailed ( bool isError, Fielder failedCatcher )
		{		
			if( _runner.IsInRunDown )
			{
				// Runner is in a rundown and trying to find the next base, but the throw back to that base has
				// dropped, therefore we need to cancel the running behavior so we don't cause the runner to overrun
				// the back base wit a false-positive rundown complete
				ManagerSingleton<BallGameModel>.Instance.DispatchRunDownEnded( _runner );
			}

			// Forwarded to the AI controller rather than the active one, whoever is in charge.
			_aiController.OnCatchFailed(isError, failedCatcher);
		}

		public void OnPickOff ()
		{
			_activeController.OnPickOff();
		}
		
		public void OnRunnerReachedHalfwayToBase()
		{
			_activeController.OnRunnerReachedHalfWayToTarget();
		}

		/// <summary>
		/// Asks the user controller whenever one exists, even while the AI is active.
		/// </summary>
		public bool CheckTakeDouble ()
		{
			if (IsUserControllable)
				return _userController.CanTakeDouble();
			else
				return _aiController.CanTakeDouble();
		}

		/// <summary>
		/// Commands are queued on the user controller and ignored for runners without one; Reset
		/// clears that queue.
		/// </summary>
		public void UserStealBase ()
		{
			if (IsUserControllable)
			{
				_userController.AddStealCommand();
			}
		}

		public void UserAdvanceToBase()
		{
			if( IsUserControllable )
			{
				_userController.AddAdvanceBaseCommand();
			}
		}

		public void UserReturnToBase ()
		{
			if( IsUserControllable )
			{
				_userController.AddReturnToBaseCommand();
			}
		}
		#endregion
	}
}
