/*
 * Builds a menu context that adds one HomeRunSequenceComponent, whose Enter fills the home-run
 * view and whose UI callback ends the context once the sequence completes.
 */
using GFAsyncLib;
using GFContextLib;

namespace Game
{
	public class HomeRunSequenceContext : MenuContext
	{
		protected HomeRunSequenceComponent _homeRunSequenceComponent;
		public HomeRunSequenceContext(GFAsyncTaskMgr aAsyncTaskMgr, string uiLayerName, UIScreenID uiScreenId)
			: base(aAsyncTaskMgr, uiLayerName, uiScreenId)
		{
			_homeRunSequenceComponent = new HomeRunSequenceComponent();
			AddContextComponent(_homeRunSequenceComponent);
			// The enter and leave dependencies name the same two components, in swapped order.
			AddContextComponentDependency(GFContextAction.eEnter, MenuComponent, _homeRunSequenceComponent);
			AddContextComponentDependency(GFContextAction.eLeave, _homeRunSequenceComponent, MenuComponent);
		}
	}
}
