/*
 * Calls the constructor's callback each time its context leaves, before the base leave logic runs;
 * entering only defers to the base.
 */
using GFContextLib;
using GFAsyncLib;
namespace Game
{
	public class SaveGameComponent : GFContextComponent
	{
		public delegate void OnCompleted();
		private OnCompleted _onCompleted;

		public SaveGameComponent( OnCompleted onCompleted )
			:base(new ActionTaskCount(0, 0, 1, 1, 0, 0))
		{
			_onCompleted = onCompleted;
		}

		protected override GFAsyncTask Enter(uint actionTask)
		{
			GFAsyncTask result = base.Enter (actionTask);

			return result;
		}
		protected override GFAsyncTask Leave(uint actionTaskUid)
		{
			if(_onCompleted != null)
			{
				_onCompleted();
			}

			return base.Leave (actionTaskUid);
		}
	}
}
