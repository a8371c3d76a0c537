/*
 * Provides two loading screens on the popup layer, both built from LoadingContext and differing
 * only in screen id: eLoadingMenus for uid 2 and eLoading for uid 1.
 */
using GFAsyncLib;
using GFContextLib;

namespace Game
{
	public class LoadingFlowContextMgr : GFContextMgr
	{
		private string _uILayerName = "UIPopupLayer";

		public LoadingFlowContextMgr(GFAsyncTaskMgr aAsyncTaskMgr) : base(aAsyncTaskMgr)
		{
			RegisterContextUid((uint)ContextUid.eInGameLoadingContext, false);
			RegisterContextUid((uint)ContextUid.eMainMenusLoadingContext, false);
		}

		public enum ContextUid : uint
		{
			eInGameLoadingContext	= 1U,
			eMainMenusLoadingContext= 2U,
		}

		protected override GFContext CreateContext(uint aContextUid)
		{
			switch((ContextUid)aContextUid)
			{
			case ContextUid.eMainMenusLoadingContext:
				return new LoadingContext(AsyncTaskMgr, _uILayerName, UIScreenID.eLoadingMenus);
			case ContextUid.eInGameLoadingContext:
				return new LoadingContext(AsyncTaskMgr, _uILayerName, UIScreenID.eLoading);
			}
			// Uids other than 1 and 2 fall through to null.
			return null;
		}
	}
}
