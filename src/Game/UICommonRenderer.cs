/*
 * Copies text from CommonButtonData onto up to three labels; an unassigned label or null text
 * leaves that label unchanged.
 */
using UnityEngine;

namespace Game
{
	public class UICommonRenderer : UIRenderer<CommonButtonData>
	{
		public UILabel Label;
		public UILabel Description;
		public UILabel Control;

		public CommonButtonData Data
		{
			get;
			protected set;
		}

		public override void SetData(CommonButtonData obj)
		{
			Data = obj;
			SetVisual();
		}

		private void SetVisual()
		{
			// Data must be set, since its fields are read without a null check.
			if (Label != null && Data.Label != null)
			{
				Label.text = Data.Label;
			}

			if (Description != null && Data.Description != null)
			{
				Description.text = Data.Description;
			}

			if (Control != null && Data.Control != null)
			{
				Control.text = Data.Control;
			}
		}
	}
}
