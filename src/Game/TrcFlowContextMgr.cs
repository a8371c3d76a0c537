/*
 * Builds the single TrcContext, uid 1, on the "UITRCLayer" layer with the eTrc screen, the same
 * layer the legal and upsell managers use; any other uid gives null.
 */
using GFAsyncLib;
using GFContextLib;

namespace Game
{
	public class TrcFlowContextMgr : GFContextMgr
	{
		private string _uILayerName = "UITRCLayer";

		public TrcFlowContextMgr(GFAsyncTaskMgr aAsyncTaskMgr) : base(aAsyncTaskMgr)
		{
			RegisterContextUid((uint)ContextUid.eTrcContext, false);
		}

		public enum ContextUid : uint
		{
			eTrcContext = 1U
		}

		protected override GFContext CreateContext(uint aContextUid)
		{
			switch ((ContextUid)aContextUid)
			{
				case ContextUid.eTrcContext:
				return new TrcContext(AsyncTaskMgr, _uILayerName, UIScreenID.eTrc);
			}

			return null;
		}
	}
}
