/*
 * Builds popup screens on the "UIPopupLayer" layer from five uids. Two uids build OptionsContext,
 * one with MainMenuOptions and one with PauseMenuOptions. The home run sequence uses the same
 * HomeRunSequenceContext class that GameFlowContextMgr builds on its menu layer.
 */
using GFAsyncLib;
using GFContextLib;

namespace Game
{
	public class PopupFlowContextMgr : GFContextMgr
	{
		private string _uILayerName = "UIPopupLayer";

		public PopupFlowContextMgr(GFAsyncTaskMgr aAsyncTaskMgr) : base(aAsyncTaskMgr)
		{
			RegisterContextUid((uint)ContextUid.eGenericPopupContext, false);
			RegisterContextUid((uint)ContextUid.eGameOptionsPopupContext, false);
			RegisterContextUid((uint)ContextUid.eGeneralOptionsPopupContext, false);
			RegisterContextUid((uint)ContextUid.ePauseOptionsPopupContext, false);
            RegisterContextUid((uint)ContextUid.eHomeRunSequencePopupContext, false);
		}

		/// <summary>
		/// Values after the first are implicit and run from 1 to 5; eHomeRunSequencePopupContext is
		/// 5, so inserting a member before it renumbers it.
		/// </summary>
		public enum ContextUid : uint
		{
			eGenericPopupContext = 1U,
			eGameOptionsPopupContext,
			eGeneralOptionsPopupContext,
			ePauseOptionsPopupContext,
            eHomeRunSequencePopupContext
		}

		protected override GFContext CreateContext(uint aContextUid)
		{
			switch((ContextUid)aContextUid)
			{
			case ContextUid.eGenericPopupContext:
				return new GenericPopupContext(AsyncTaskMgr, _uILayerName, UIScreenID.eGenericPopup);
			case ContextUid.eGameOptionsPopupContext:
				return new GameOptionsContext(AsyncTaskMgr, _uILayerName, UIScreenID.eGameOptions);

			case ContextUid.eGeneralOptionsPopupContext:
				return new OptionsContext(AsyncTaskMgr, _uILayerName, UIScreenID.eOptions, OptionsType.MainMenuOptions);

			case ContextUid.ePauseOptionsPopupContext:
				return new OptionsContext(AsyncTaskMgr, _uILayerName, UIScreenID.eOptions, OptionsType.PauseMenuOptions);

            case ContextUid.eHomeRunSequencePopupContext:
                return new HomeRunSequenceContext(AsyncTaskMgr, _uILayerName, UIScreenID.eHomeRunSequence);
			}
			return null;
		}
	}
}
