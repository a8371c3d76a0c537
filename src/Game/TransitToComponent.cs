/*
 * Context component whose one enter task asks the context manager to move to a fixed context,
 * passing this context's user data along. Unless transitionOnContextChange is set, the request is
 * skipped while another transition is pending.
 */
namespace Game {
public class TransitToComponent : GFContextLib.GFContextComponent {
	GameFlowContextMgr.ContextUid _context;
	bool _transitionOnContextChange;

	public TransitToComponent(GameFlowContextMgr.ContextUid context, bool transitionOnContextChange = false) : base(new GFContextLib.GFContextComponent.ActionTaskCount(0, 0, 1, 0, 0, 0), (GFContextLib.GFContextRunScope)0) {
		_context = context;
		_transitionOnContextChange = transitionOnContextChange;
	}

	protected override GFAsyncLib.GFAsyncTask Enter(uint actionTask) {
		if (_transitionOnContextChange || ContextMgr.PendingContextTransitionCount == 0) {
			ContextMgr.RequestContextTransition((uint)_context, 0, base.Context.UserData, true);
		}
		return base.Enter(actionTask);
	}
}
}
