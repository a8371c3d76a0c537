/*
 * On entry, ends the context manager when there is no previous context (uid 0), otherwise requests
 * a back transition carrying the active device.
 */
using GFContextLib;
using GFAsyncLib;
using GameFramework;

namespace Game
{
	public class PopContextComponent : GFContextComponent
	{
		public PopContextComponent()
			: base(new ActionTaskCount(0, 0, 1, 0, 0, 0))
		{
		}

		protected override GFAsyncTask Enter(uint aActionTask)
		{
			base.Enter(aActionTask);
			if (ContextMgr.PreviousContextUid == 0)
			{
				ContextMgr.RequestContextEnd();
			}
			else
			{
				// UserData holds either the Device itself or an object array whose first element
				// is the Device.
				Device activeDevice = Context.UserData is Device ? (Device)Context.UserData : (Device)((object[])Context.UserData)[0];
				ContextMgr.RequestContextBackTransition(0, 0, activeDevice);
			}
			return AsyncTaskMgr.DoneInstance;
		}
	}
}
