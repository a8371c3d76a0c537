/*
 * Builds the legal screen under its own uid 1 on the "UITRCLayer" layer, whereas
 * GameFlowContextMgr builds the same LegalScreenContext class on its menu layer; any other uid
 * yields null.
 */
using GFAsyncLib;
using GFContextLib;

namespace Game
{
	public class LegalScreenContextMgr : GFContextMgr
	{
		private string _uILayerName = "UITRCLayer";

		public LegalScreenContextMgr(GFAsyncTaskMgr aAsyncTaskMgr) : base(aAsyncTaskMgr)
		{
			RegisterContextUid((uint)ContextUid.eLegalContext, false);
		}

		public enum ContextUid : uint
		{
			eLegalContext = 1U
		}

		protected override GFContext CreateContext(uint aContextUid)
		{
			switch ((ContextUid)aContextUid)
			{
				case ContextUid.eLegalContext:
				return new LegalScreenContext(AsyncTaskMgr, _uILayerName,  UIScreenID.eLegalScreen);
			}

			return null;
		}
	}
}
