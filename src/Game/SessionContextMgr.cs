/*
 * Creates session contexts from one uid and hands each the Session kept in _session at
 * construction; any other uid yields null.
 */
using GFAsyncLib;
using GFContextLib;

namespace Game
{
	public class SessionContextMgr : GFContextMgr
	{
		private Session _session;

		public SessionContextMgr(GFAsyncTaskMgr asyncTaskMgr, Session session) : base(asyncTaskMgr)
		{
			_session = session;
			RegisterContextUid((uint)ContextUid.eSessionContext, false);
		}

		public enum ContextUid : uint
		{
			eSessionContext = 1U
		}

		protected override GFContext CreateContext(uint aContextUid)
		{
			switch ((ContextUid)aContextUid)
			{
			case ContextUid.eSessionContext:
				return new SessionContext(AsyncTaskMgr, _session);
			}

			return null;
		}
	}
}
