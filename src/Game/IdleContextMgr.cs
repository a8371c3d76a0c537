/*
 * Holds a single idle context under uid 1, registered at construction; CreateContext builds an
 * IdleContext for that uid and returns null for any other.
 */
using GFAsyncLib;
using GFContextLib;

namespace Game
{
	public class IdleContextMgr : GFContextMgr
	{
		public IdleContextMgr(GFAsyncTaskMgr aAsyncTaskMgr) : base(aAsyncTaskMgr)
		{
			RegisterContextUid((uint)ContextUid.eIdleContext, false);
		}

		public enum ContextUid : uint
		{
			eIdleContext = 1U
		}

		protected override GFContext CreateContext(uint aContextUid)
		{
			switch ((ContextUid)aContextUid)
			{
			case ContextUid.eIdleContext:
				return new IdleContext(AsyncTaskMgr);
			}

			return null;
		}
	}
}
