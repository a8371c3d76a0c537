using System;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The role that a player has assumed. Each type of role (ie: Fielder, Runner, etc..) must derive from
	/// this class.
	/// </summary>
	public abstract class RoleBase<T> : IDisposable where T : ActionBase
	{
		/// <summary>
		/// Gets the current action that this role is executing.
		/// </summary>
		/// <value>The current action.</value>
		public T CurrentAction
		{
			get {return _currentAction;}
			protected set
			{
				// PreviousActionType is read before the outgoing action is cleared below, and is
				// Undefined when there was none.
				PreviousActionType = (_currentAction == null) ? eActionType.Undefined : _currentAction.ActionType;
				
				// The outgoing action is stopped before the swap, but setting the same action
				// again does not stop it.
				if (_currentAction != null && _currentAction != value)
				{
					_currentAction.Stop();
					_currentAction = null;
				}
				
				_currentAction = value;

				if (OnActionChanged != null)
				{
					OnActionChanged(CurrentAction);
				}
			}
		}
		
		/// <summary>
		/// Gets the type of the previous action.
		/// </summary>
		/// <value>The type of the previous action.</value>
		public eActionType PreviousActionType {get; private set;}

		/// <summary>
		/// Execute the current action.
		/// </summary>
		/// <param name="deltaTime">The elapsed time in seconds since the last frame.</param>
		public abstract void Execute(float deltaTime);

		/// <summary>
		/// Initialize this role. This is called right after the role has been instantiated before this role is used.
		/// </summary>
		public void Init()
		{
			RegisterDelegates();
		}
		
		/// <summary>
		/// Dispose instance resources and unsubscribe any delegates.
		/// </summary>
		public void Dispose()
		{
			// Delegates are removed before the action is disposed, so no callbacks arrive during
			// teardown.
			UnregisterDelegates();
			
			if (CurrentAction != null)
			{
				CurrentAction.Dispose();
			}
		}

		public string GetCurrentAction()
		{
			if (CurrentAction != null)
				return CurrentAction.GetType().ToString();
			else
				return "No Action";
		}

		public void Reset()
		{
			// Clears the action through the setter, which stops it and notifies OnActionChanged
			// listeners.
			CurrentAction_OnFinished();
		}
		
		/// <summary>
		/// Register to any delegates that this role needs to execute actions.
		/// </summary>
		protected abstract void RegisterDelegates();
		
		/// <summary>
		/// Unregister to any delegates this role subscribes to.
		/// </summary>
		protected abstract void UnregisterDelegates();
		
		/// <summary>
		/// Invoked when the current action has finished.
		/// </summary>
		protected void CurrentAction_OnFinished()
		{
			CurrentAction = null;
		}

		#region Private Members
		private T _currentAction;
		#endregion
		
		#region Public Members
		/// <summary>
		/// Callback for when the current action has changed.
		/// </summary>
		public Action<T> OnActionChanged;
		#endregion
	}
}
