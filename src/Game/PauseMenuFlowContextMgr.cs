/*
 * Builds the pause menu and its sub-screens on the "UIPauseMenuLayer" layer from six uids
 * registered at construction. The two player selection uids share PlayerSubstitutionContext and
 * choose pitcher or batter. The two full-substitution uids share FullSubstitutionsContext and pass
 * ePauseMenuContext or ePitcherSelectContext as the last argument.
 */
using GFAsyncLib;
using GFContextLib;

namespace Game
{
	public class PauseMenuFlowContextMgr : GFContextMgr
	{
		private string _uILayerName = "UIPauseMenuLayer";

		public PauseMenuFlowContextMgr(GFAsyncTaskMgr aAsyncTaskMgr) : base(aAsyncTaskMgr)
		{
			RegisterContextUid((uint)ContextUid.ePauseMenuContext, false);
			RegisterContextUid((uint)ContextUid.ePitcherSelectContext, false);
			RegisterContextUid((uint)ContextUid.eBatterSelectContext, false);
			RegisterContextUid((uint)ContextUid.eFullSubstitutionsFromPauseMenuContext, false);
			RegisterContextUid((uint)ContextUid.eFullSubstitutionsFromQuickSubsContext, false);
			RegisterContextUid((uint)ContextUid.eControlsInGameContext, false);
		}

		/// <summary>
		/// Values after the first are implicit, so they run from 1 to 6 in declaration order.
		/// Inserting a member shifts every later value; for example, eControlsInGameContext is 6
		/// only while five members come before it.
		/// </summary>
		public enum ContextUid : uint
		{
			ePauseMenuContext = 1U,
			ePitcherSelectContext,
			eBatterSelectContext,
			eFullSubstitutionsFromPauseMenuContext,
			eFullSubstitutionsFromQuickSubsContext,
			eControlsInGameContext
		}

		protected override GFContext CreateContext(uint aContextUid)
		{
			switch((ContextUid)aContextUid)
			{
			case ContextUid.ePauseMenuContext:
				return new PauseMenuContext(AsyncTaskMgr, _uILayerName, UIScreenID.ePauseMenu);

			case ContextUid.ePitcherSelectContext:
				return new PlayerSubstitutionContext(AsyncTaskMgr, _uILayerName, UIScreenID.ePlayerSubstitution, PlayerSubtitutionType.Pitcher);

			case ContextUid.eBatterSelectContext:
				return new PlayerSubstitutionContext(AsyncTaskMgr, _uILayerName, UIScreenID.ePlayerSubstitution, PlayerSubtitutionType.Batter);

			case ContextUid.eFullSubstitutionsFromPauseMenuContext:
				return new FullSubstitutionsContext(AsyncTaskMgr, _uILayerName, UIScreenID.eFullSubstitutions, ContextUid.ePauseMenuContext);

			case ContextUid.eFullSubstitutionsFromQuickSubsContext:
				return new FullSubstitutionsContext(AsyncTaskMgr, _uILayerName, UIScreenID.eFullSubstitutions, ContextUid.ePitcherSelectContext);

			case ContextUid.eControlsInGameContext:
				return new ControlsInGameContext(AsyncTaskMgr, _uILayerName, UIScreenID.eControls);
			}
			
			// Unhandled uids return null.
			return null;
		}
	}
}
