using System.Collections.Generic;
using GameFramework;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The box score after a game. The player continues with select once continuing is allowed;
    /// leaving is reported so the game can be saved first.
    /// </summary>
    public class PostGameStatsView : UIScreenView
    {
        public PostGameStatsView(UIScreenID uiScreenId, Object prefab, GameObject destObj)
            : base(uiScreenId, prefab, destObj)
        {
        }

        /// <summary>
        /// Whether select continues past the screen.
        /// </summary>
        public bool CanContinue { get; set; }

        public override void Show()
        {
            base.Show();
            foreach (PostGamePitcherPanel panel in uiObject.GetComponentsInChildren<PostGamePitcherPanel>(true))
            {
                panel.PopulateData();
            }

            CanContinue = true;
            CreatePromptBar(ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode);

            UIScreenViewMgr.Instance.FocusController.Activate();
            AddInputSelectListener(OnSelectInput);
            OnEntered();
        }

        public override void Hide()
        {
            RemoveInputSelectListener();
            UIScreenViewMgr.Instance.FocusController.Deactivate();
            RemoveAllPrompts();
            base.Hide();
            OnLeft();
        }

        /// <summary>
        /// Shows the continue prompt when continuing is allowed.
        /// </summary>
        public void CreatePromptBar(eGameMode gameMode)
        {
            List<ButtonPrompt> prompts = new List<ButtonPrompt>();
            if (CanContinue)
            {
                prompts.Add(new ButtonPrompt(PromptType.eA_Button, UILocalization.kPromptOK));
            }
            ManagerSingleton<PromptsManager>.Instance.Set(prompts, true);
        }

        public void RemoveAllPrompts()
        {
            ManagerSingleton<PromptsManager>.Instance.Clear();
        }

        /// <summary>
        /// Ends the screen: listeners are told the game may be saved before leaving.
        /// </summary>
        public void LeavePostGameStats()
        {
            RemoveInputSelectListener();
            DispatchEvent(UIEventID.eGameSavedOnExitPostGame, this);
        }

        protected override void ResolveAssets()
        {
        }

        private void OnSelectInput(bool isDown, Device device)
        {
            if (isDown && CanContinue && device == PrimaryDevice)
            {
                OnContinueSelected(device);
            }
        }
    }
}
