/*
 * Shows a paged help screen for the mobile controls and lets the user move between pages or leave.
 * Enter subscribes to the view's events, resets to the first page, shows it and sets up the exit
 * button. Leave removes the subscription so the callback stops firing once the context is gone.
 * OnUICallback changes the page index and redraws the page, or ends the screen.
 */
namespace Game
{
	using GFContextLib;
	using GFAsyncLib;
	using GameFramework;
	using UnityEngine;

	public class MobileControlsDetailsComponent : GFContextComponent
	{
		/// <summary>
		/// Valid page indices run from 0 to kPageCount - 1, and both page handlers clamp to that
		/// range.
		/// </summary>
		protected const int kPageCount = 4;

		protected bool _showDetailAboutClassicInput;
		protected int _pageIndex;
		protected bool _isIngameTutorial = false;

		public MobileControlsDetailsComponent(bool showDetailAboutClassicInput, bool isIngameTutorial)
			: base(new ActionTaskCount(createCount:0, disposeCount:0, enterCount:1, leaveCount:1, runCount:0, renderCount:0),
				   GFContextRunScope.eRunWhenActive)
		{
			_showDetailAboutClassicInput = showDetailAboutClassicInput;
            _isIngameTutorial = isIngameTutorial;
		}

		protected override GFAsyncTask Enter(uint aActionTask)
		{
			UIScreenFactory.MobileControlsDetailsViewInstance.OnUIScreenViewEvent += OnUICallback;

			// Every entry starts again at page 0, so coming back to this screen never resumes an
			// earlier page.
			_pageIndex = 0;
			UIScreenFactory.MobileControlsDetailsViewInstance.ShowPage(_pageIndex, _showDetailAboutClassicInput, _isIngameTutorial);
            UIScreenFactory.MobileControlsDetailsViewInstance.SetExitButton(_isIngameTutorial);
			
			return (AsyncTaskMgr.DoneInstance);
		}

		protected override GFAsyncTask Leave(uint aActionTask)
		{
			UIScreenFactory.MobileControlsDetailsViewInstance.OnUIScreenViewEvent -= OnUICallback;

			return (AsyncTaskMgr.DoneInstance);
		}

		private void OnUICallback(UIEventID eventId, object obj)
		{
			switch (eventId)
			{
				case UIEventID.eNavBack:
				{
					UIScreenView view = (UIScreenView)obj;
                    Device device = view.PrimaryDevice;
					
					// As an in-game tutorial the screen ends its own context; otherwise it goes
					// back through the context manager using the device of the view that raised
					// the event.
					if (_isIngameTutorial)
					{
						ContextMgr.RequestContextEnd();
					}
					else 
					{
						ContextMgr.RequestContextBackTransition(0,
	                                                            0,
	                                                            device);
					}
					break;
				}

				case UIEventID.eNextPage:
				{
					_pageIndex++;
					
					// Clamp rather than wrap: Next on page 3 raises the index to 4, which is set
					// back to 3, and page 3 is shown again.
					if (_pageIndex == kPageCount)
						_pageIndex--;
					
					UIScreenFactory.MobileControlsDetailsViewInstance.ShowPage(_pageIndex, _showDetailAboutClassicInput, _isIngameTutorial);
					break;
				}

				case UIEventID.ePreviousPage:
				{
					_pageIndex--;

					// Previous on page 0 gives -1, which is raised back to 0, so the first page is
					// redrawn.
					if (_pageIndex == -1)
						_pageIndex++;
					
					UIScreenFactory.MobileControlsDetailsViewInstance.ShowPage(_pageIndex, _showDetailAboutClassicInput, _isIngameTutorial);
					break;
				}
			}
		}
	}
}
