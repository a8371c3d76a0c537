#region Namespaces
using System;
using UnityEngine;

#endregion Namespaces


namespace Game
{
	public class UIObjectDepth : MonoBehaviour
	{
		private int _depth = 0;

		protected UIWidget[] _widgets = null;

		public int Depth 
		{ 
			get
			{
				return _depth;
			}
			// Each set first rebases child depths so the lowest becomes zero, then adds the new
			// value. Example: children at 5 and 7 with Depth set to 10 end at 10 and 12, and
			// setting it again does not add on top.
			set
			{
				_depth = value;
				//Note:  UIPanel should have taken care of this for us.  But it doesn't seem to reset the draw order correctly
				//so we have to do it ourselves. 
				_widgets = GetWidgetsOrderedByDepth ();				
				if (_widgets != null)
				{
					for (int i = 0; i < _widgets.Length; i++)
					{
						_widgets[i].depth += _depth;
					}
				}
			}
		}
		
		private UIWidget[] GetWidgetsOrderedByDepth()
		{
			UIWidget[] result = GetComponentsInChildren<UIWidget> (true);
			// Sorting by depth keeps the lowest widget first, which is the one used as the offset
			// to subtract.
			Array.Sort (result, delegate(UIWidget widgetA, UIWidget widgetB)
			{
				return widgetA.depth.CompareTo (widgetB.depth);
			});

			// With no widgets there is no first depth to read, so the empty array is returned
			// before indexing.
			if (result.Length == 0)
			{
				return result;
			}
			
			//Release the subtracted depth.  We'll reapply it after we've sorted.
			//This ensures that we don't have holes in the depth ordering and always bump
			//our depth by the same amount for panels 
			int depthToRestore = result[0].depth;
			for (int i = 0; i < result.Length; i++)
			{
				result[i].depth -=depthToRestore;
			}
			return result;
		}
	}
}
