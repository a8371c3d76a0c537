/*
 * Screen view that finds the TrcVariables component on its UI object when assets resolve. It calls
 * OnEntered after the base Show and OnLeft after the base Hide.
 */
using GameFramework;
using UnityEngine;

namespace Game
{
	public class TrcView: UIScreenView
	{
		protected TrcVariables _menuVariables;

		public TrcView(UIScreenID uiScreenId, Object prefab, GameObject destObj) : base(uiScreenId, prefab, destObj)
		{
		}
		
		protected override void Reset()
		{
			base.Reset();
		}
		
		public override void Show()
		{
			base.Show();
			OnEntered();
		}
		
		public override void Hide()
		{
			base.Hide();
			OnLeft();
		}
		
		protected override void ResolveAssets()
		{
			_menuVariables = uiObject.GetComponent<TrcVariables>();
		}
		
		public override void Destroy()
		{
			// Cleared before the base teardown so the view holds no reference to the component
			// after Destroy.
			_menuVariables = null;
			base.Destroy();
		}
	}
}
