/*
 * Builds the upsell screen under uid 1 on the "UITRCLayer" layer and passes GameFlowContextMgr's
 * eNewsPaperContext uid, the same value GameFlowContextMgr gives its in-game upsell variant; any
 * other uid yields null.
 */
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    public class UpsellScreenContextMgr : GFContextMgr
	{
		private string _uILayerName = "UITRCLayer";

		public UpsellScreenContextMgr(GFAsyncTaskMgr aAsyncTaskMgr) : base(aAsyncTaskMgr)
		{
			RegisterContextUid((uint)ContextUid.eUpsellContext, false);
		}

		public enum ContextUid : uint
		{
			eUpsellContext = 1U
		}

		protected override GFContext CreateContext(uint aContextUid)
		{
			switch ((ContextUid)aContextUid)
			{
				case ContextUid.eUpsellContext:
				return new UpsellScreenContext(AsyncTaskMgr, _uILayerName, UIScreenID.eUpsellScreen, GameFlowContextMgr.ContextUid.eNewsPaperContext);
			}

			return null;
		}
	}
}
