/*
 * Watches one popup transition at a time and reports its answer. RunTransition records the
 * transition and its id. Each Run waits for the popup's leave task to finish, then reads and
 * clears the feedback stored under that id in PopupTransitionMap and raises onTransitionCompleted
 * with the chosen button and device. Enter and Leave drop any tracked transition.
 */
using System;
using GFContextLib;
using GFAsyncLib;


namespace Game
{
	public class PopupFeedbackComponent : GFContextComponent
	{
		public event Action<PopupTransitionMap.ePopupTransition, PopupButtonData, GameFramework.Device> onTransitionCompleted = delegate { };

		private GFContextMgr.ContextTransition _popupTransition;
		private PopupTransitionMap.ePopupTransition _transitionId;

		// It runs while its context enters too: a popup may be answered before that ends (the game-ready
		// popup of a continued game holds the in-game setup's entry).
		public PopupFeedbackComponent()
			: base(new ActionTaskCount(0, 0, 1, 1, 0, 0), GFContextRunScope.eRunWhenActive)
		{

		}

		public PopupTransitionMap.ePopupTransition TransitionId
		{
			get { return _transitionId; }
		}

		protected override GFAsyncTask Enter(uint aActionTask)
		{
			ResetTransition();
			return AsyncTaskMgr.DoneInstance;
		}

		protected override GFAsyncTask Leave(uint aActionTask)
		{
			ResetTransition();
			return AsyncTaskMgr.DoneInstance;
		}

		protected override void Run(float aDeltaTime)
		{
			if (_popupTransition != null && _popupTransition.LeaveContextTask.IsDone)
			{
				// The id is copied before ResetTransition clears the fields. Tracking is cleared
				// before the event is raised, so a handler that calls RunTransition for a new
				// popup is not wiped afterwards.
				var transitionId = _transitionId;
				var userFeedback = PopupTransitionMap.GetPopupFeedback(transitionId);
				PopupTransitionMap.ResetPopupFeedback(transitionId);

				ResetTransition();

				if (userFeedback != null)
				{
					// Feedback whose Object is not a PopupButtonData arrives as a null selection.
					var selection = userFeedback.Object as PopupButtonData;
					var device = userFeedback.Device;

					onTransitionCompleted(transitionId, selection, device);
				}
			}
		}

		public void RunTransition(GFContextMgr.ContextTransition transition, PopupTransitionMap.ePopupTransition transitionId)
		{
			// Replacing a tracked transition discards any feedback already stored for the old id.
			if (_popupTransition != null)
				PopupTransitionMap.ResetPopupFeedback(_transitionId);

			_popupTransition = transition;
			_transitionId = transitionId;
		}

		void ResetTransition()
		{
			_popupTransition = null;
			_transitionId = PopupTransitionMap.ePopupTransition.None;
		}

	}
}
