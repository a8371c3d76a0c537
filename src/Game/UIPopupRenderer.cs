/*
 * Shows a popup button's label text from its data and lets callers recolour that label.
 */
using UnityEngine;

namespace Game
{
	public class UIPopupRenderer : UIRenderer<PopupButtonData>
	{
		#region Inspector
		public UILabel Label;
		#endregion Inspector
		
		#region Public Properties
		public PopupButtonData Data { get; protected set; }

		#endregion Public Properties
		
		#region Renderer Overrides
		public override void SetData (PopupButtonData obj)
		{
			Data = obj;
			// A null label in the data leaves the label's current text in place.
			if (Label != null && Data.Label != null)
			{
				Label.text = Data.Label;
			}
		}

		public void SetTextColor(Color color)
		{
			Label.color = color;
		}
		#endregion Renderer Overrides
	}
}
