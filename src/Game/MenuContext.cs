using GFAsyncLib;
using GFContextLib;

namespace Game
{
    /// <summary>
    /// A context with a UI screen: its MenuComponent shows the screen on the given UI layer, and its
    /// PopupUserFeedbackComponent reports the answers of popups opened from it. Subclasses order
    /// their own components around MenuComponent.
    /// </summary>
    public class MenuContext : GFContext
    {
        public MenuContext(GFAsyncTaskMgr aAsyncTaskMgr, string uiLayerName, UIScreenID uiScreenId)
            : base(aAsyncTaskMgr)
        {
            MenuComponent = new MenuComponent(uiLayerName, uiScreenId);
            AddContextComponent(MenuComponent);

            PopupUserFeedbackComponent = new PopupFeedbackComponent();
            AddContextComponent(PopupUserFeedbackComponent);
        }

        public MenuComponent MenuComponent { get; private set; }

        public PopupFeedbackComponent PopupUserFeedbackComponent { get; private set; }
    }
}
