/*
 * Builds per-category lists of onboarding entries from the mobile fields of the OnboardingData
 * items. It then fills the title, description and mobile button states for one chosen entry.
 * Button states come from two bitmasks, in which bit i controls MobileButtons[i].
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Game
{
	public class ControlsOnboardingPanel : MonoBehaviour
	{
		/////////////////////////
		// Public Functions /////
		/////////////////////////

		public void Initialize(RuntimePlatform platform)
		{
			foreach (var item in OnboardingDataObj.OnboardingItems)
			{
				var entry = new OnboardingEntry();

				entry.Title = item.Title;
				entry.Description = item.MobileDescription;
				entry.HighlightedButtons = (int)item.MobileHighlightedButtons;
				entry.NormalButtons = (int)item.MobileNormalButtons;
                entry.MobileButtonLabelPairs = item.MobileButtonLabelPairs;

				AddItem(item.Category, entry);
			}
		}

		private void AddItem(eControlSchemes category, OnboardingEntry entry)
		{
			if (!_categoryMap.ContainsKey(category))
			{
				_categoryMap.Add(category, new List<OnboardingEntry>{entry});
			}
			else
			{
				_categoryMap[category].Add(entry);
			}
		}

		public int GetCategoryCount(eControlSchemes category)
		{
			List<OnboardingEntry> list;
			if (_categoryMap.TryGetValue(category, out list))
			{
				return list.Count;
			}
			// A category with no entries counts as 0.
			return 0;
		}

		public void ShowOnboarding(eControlSchemes category, int index)
		{
			// Throws if the category has no entries or the index is outside 0..count-1, so check
			// GetCategoryCount first.
			var entry = _categoryMap[category][index];

			Title.text = Localization.Get(entry.Title);
			Description.text = Localization.Get(entry.Description);

			var highlightedButtons = entry.HighlightedButtons;
			var normalButtons = entry.NormalButtons;

			// only for mobile
			for (int i = 0; i < MobileButtons.Length; i++)
			{
				if (MobileButtons[i] != null)
				{
					// Highlighted takes priority over normal, and buttons in neither mask are
					// disabled. Example: highlighted 5 (binary 101) and normal 2 highlight buttons
					// 0 and 2 and enable button 1.
					if ((highlightedButtons & (1 << i)) > 0)
					{
						// Stays -1 when no label pair matches this button's bit.
						var buttonPromptGroupIndex = -1;
						// find the stringgroup entry
						for (int j = 0; j < entry.MobileButtonLabelPairs.Length; j++)
						{
							// ButtonId is compared as a single-bit value, so MobileButtons[3]
							// matches ButtonId 8.
							if ((int)entry.MobileButtonLabelPairs[j].ButtonId == (1 << i))
							{
								buttonPromptGroupIndex = entry.MobileButtonLabelPairs[j].ButtonStringGroup;
								break;
							}
						}
						MobileButtons[i].Highlight(buttonPromptGroupIndex);
					}
					else if ((normalButtons & (1 << i)) > 0)
					{
						MobileButtons[i].Enable();
					}
					else
					{
						MobileButtons[i].Disable();
					}
				}
			}
		}

		/////////////////////////
		// Private Variables ////
		/////////////////////////

		private class OnboardingEntry
		{
			public string Title;
			public string Description;
			public int HighlightedButtons;
			public int NormalButtons;
			public OnboardingData.ButtonLabelPair[] MobileButtonLabelPairs;
		}

		private Dictionary<eControlSchemes, List<OnboardingEntry>> _categoryMap = new Dictionary<eControlSchemes, List<OnboardingEntry>>();

		[SerializeField]        private OnboardingData OnboardingDataObj;
		[SerializeField]        private UILabel Title;
		[SerializeField]        private UILabel Description;

		[SerializeField]        private GameObject PS4GamePad;
		[SerializeField]        private GameObject XBoxOneGamePad;
		[SerializeField]        private GameObject PcGamePad;
		private                 GameObject _gamePadImage;


		[SerializeField]
		private UISprite[] PS4ButtonHighlightsprites = new UISprite[Enum.GetValues(typeof(UIButtonPrompts.PromptType)).Length];
		[SerializeField]
		private UISprite[] XBoxOneButtonHighlightSprites = new UISprite[Enum.GetValues(typeof(UIButtonPrompts.PromptType)).Length];
		[SerializeField]
		private UISprite[] PCButtonHighlightsprites = new UISprite[Enum.GetValues(typeof(UIButtonPrompts.PromptType)).Length];

		/// <summary>
		/// One slot per MobilePromptType value; null slots are skipped in ShowOnboarding.
		/// </summary>
		[SerializeField]			private ControlsOnboardingButton[] MobileButtons = new ControlsOnboardingButton[Enum.GetValues(typeof(UIButtonPrompts.MobilePromptType)).Length];

	}
}
