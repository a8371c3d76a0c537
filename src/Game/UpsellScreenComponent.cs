/*
 * Keeps a timed upsell screen running while its context is active and reacts to its UI events.
 * Enter hides the logo camera, subscribes to the view's events and the boot manager's forced
 * context end, and builds a timer-then-quit sequence. Run steps that sequence only while focused.
 * Leave unsubscribes and shows the logo camera again when back led to the main-menu context or the
 * context was force-ended.
 */
using GameFramework;
using UnityEngine;

namespace Game {
/// <summary>
/// Timed upsell screen: after 20 s of focus the application quits; back goes on to the context it was given.
/// </summary>
public class UpsellScreenComponent : MultiplayerManagerCallbackListenerComponent
{
	const float kUpsellScreenDelay = 20f;

	GameFlowContextMgr.ContextUid _prevContext;

	// Upsell Task
	GameFramework.TaskSequence _task;

	/// <summary>
	/// Set when back returns to the main-menu context or on a forced end; Leave then re-enables the
	/// logo camera that Enter hid.
	/// </summary>
	bool _shouldReactivateLogoCamera = false;
	bool _sessionEnded = false;

	public UpsellScreenComponent(GameFlowContextMgr.ContextUid prevContext)
		: base(
			new GFContextLib.GFContextComponent.ActionTaskCount(0, 0, 1/* enter */, 1/* leave */, 0, 0),
			GFContextLib.GFContextRunScope.eRunWhenActive
		)
    {
		_prevContext = prevContext;
    }

	protected override GFAsyncLib.GFAsyncTask Enter(uint aActionTask)
	{
		_shouldReactivateLogoCamera = false;

		_sessionEnded = false;
		EnableLogoCamera(false);

		UIScreenFactory.UpsellScreenViewInstance.OnUIScreenViewEvent += OnUICallback;

		ManagerSingleton<BootManager>.Instance.OnForceContextEnd += OnForceContextEnd;

		_task = new TaskSequence(
			new TimerTask(kUpsellScreenDelay),
			new DelegateTask(() => OnUpsellScreenFinished())
		);

        return base.Enter(aActionTask);
	}

	protected override void Run(float aDeltaTime)
	{
		base.Run(aDeltaTime);

		// A forced context end, flagged by OnForceContextEnd, cancels the countdown so the
		// application does not quit after it.
		if (_sessionEnded)
		{
			_sessionEnded = false;

			if (_task != null)
			{
				_task = null;
			}
		}

		if (_task != null && FocusStatus == GFContextLib.GFContextFocusStatus.eFocused)
		{
			Task.Status result = _task.Execute(aDeltaTime);

			if (result == Task.Status.Succeeded)
			{
				 _task = null;
			}
		}
	}

	protected override GFAsyncLib.GFAsyncTask Leave(uint aActionTask)
	{
		if (_shouldReactivateLogoCamera)
		{
			EnableLogoCamera(true);
		}

		// Clean up
		_sessionEnded = false;
		
		base.Leave(aActionTask);

		UIScreenFactory.UpsellScreenViewInstance.OnUIScreenViewEvent -= OnUICallback;

		ManagerSingleton<BootManager>.Instance.OnForceContextEnd -= OnForceContextEnd;

		return AsyncTaskMgr.DoneInstance;
	}

	private void OnUICallback(UIEventID eventId, object obj)
	{
		switch(eventId)
		{
			case UIEventID.eNavBack:
				Device device = (Device)obj;

				// Unsubscribing at once keeps a repeated back press from requesting the transition
				// twice.
				UIScreenFactory.UpsellScreenViewInstance.OnUIScreenViewEvent -= OnUICallback;
				
				if (_prevContext == GameFlowContextMgr.ContextUid.eXblaMainMenuContext)
				{
					_shouldReactivateLogoCamera = true;
				}

				ContextMgr.RequestContextTransition((uint)_prevContext, 0, device);
				_task = null;
				break;
			// Continue and marketplace both stop the countdown and quit at once.
			case UIEventID.eNavContinue:
			case UIEventID.eShowMarketPlace:
				_task = null;
                Application.Quit();
				break;
		}
	}

	private void OnUpsellScreenFinished()
	{
        Application.Quit();
	}

	/// <summary>
	/// Only a main user whose profile is not a guest can count as signed in; any other user returns
	/// false without asking Core.
	/// </summary>
	private bool IsDeviceSignedIn(Device device, bool online)
	{
		bool signedIn = false;

		User user = ManagerSingleton<GlobalData>.Instance.Session.FindUser(device);
		if (user.IsMainUser && user.Profile.IsGuest == false)
		{
			signedIn = Core.IsUserSignedIn((uint)device, online);
		}

		return signedIn;
	}

	private void DisplaySignInMessage(string title, string message)
	{
	}

	/// <summary>
	/// A missing tagged object or camera is skipped silently.
	/// </summary>
	private void EnableLogoCamera(bool aEnable)
	{
		var logoCamera = GameObject.FindGameObjectWithTag("RBILogoCamera");
		if (logoCamera != null)
		{
			var camera = logoCamera.camera;
			if (camera != null)
			{
				camera.enabled = aEnable;
			}
		}
	}

	private void OnForceContextEnd()
	{
		// Focus is unfocused after forcing context end
		_sessionEnded = true;
		_shouldReactivateLogoCamera = true;
	}

	// Override this method to specify the primary device
	protected override Device GetDevice ()
	{
		return UIScreenFactory.UpsellScreenViewInstance.PrimaryDevice;
	}
}
}
