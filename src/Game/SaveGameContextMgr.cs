/*
 * Sets up a context manager that knows a single uid, eSaveGameContext with value 1, and registers
 * it at construction; CreateContext returns null for any other uid.
 */
using System;
using GFAsyncLib;
using GFContextLib;

namespace Game
{
	public class SaveGameContextMgr : GFContextMgr
	{
		public SaveGameContextMgr(GFAsyncTaskMgr asyncTaskMgr) : base(asyncTaskMgr)
		{
			RegisterContextUid((uint)ContextUid.eSaveGameContext, false);
		}

		public enum ContextUid : uint
		{
			eSaveGameContext = 1U
		}

		protected override GFContext CreateContext(uint aContextUid)
		{
			switch ((ContextUid)aContextUid)
			{
			case ContextUid.eSaveGameContext:
				throw new Exception("Not implemented");
			}

			return null;
		}
	}
}
