using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The controls onboarding entries: a title and description per entry, with the touch buttons
    /// each one highlights or shows.
    /// </summary>
    public class OnboardingData : ScriptableObject
    {
        /// <summary>
        /// The label group shown on one highlighted button.
        /// </summary>
        [Serializable]
        public class ButtonLabelPair
        {
            public UIButtonPrompts.MobilePromptType ButtonId;
            public int ButtonStringGroup;
        }

        [Serializable]
        public class OnboardingItem
        {
            public eControlSchemes Category;
            public string Title;
            public string MobileDescription;
            public UIButtonPrompts.MobilePromptType MobileHighlightedButtons;
            public UIButtonPrompts.MobilePromptType MobileNormalButtons;
            public ButtonLabelPair[] MobileButtonLabelPairs;
        }

        [SerializeField]
        private List<OnboardingItem> _onboardingItems = new List<OnboardingItem>();

        public List<OnboardingItem> OnboardingItems
        {
            get { return _onboardingItems; }
        }
    }
}
