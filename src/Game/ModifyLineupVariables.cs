/*
 * Drives the two-sided lineup editing screen. Start maps each side's input device to its
 * ModifyLineupSideVariables, installs the button prompts, spawns the info-card overlay and
 * initialises both sides with the renderer prefab and their own info card. Per-device input is
 * routed through that device map, while the online opponent's actions are applied straight to the
 * right side. A ranked countdown is held as a one-second task that is rebuilt each second and
 * advanced by Update. Each tick lowers the shared seconds value, relabels it and broadcasts it; at
 * zero it raises OnTimerElapsed and forces the left side ready.
 */
using System;
using System.Collections.Generic;
using GameFramework;
using GameFramework.debug;
using UnityEngine;

namespace Game
{
    public class ModifyLineupVariables : MonoBehaviour
    {
        /// <summary>
        /// Starting countdown in seconds. With one-second ticks, a countdown started at 30 reaches
        /// 0 after 30 ticks, so it lasts about thirty seconds.
        /// </summary>
        private const float kRankedTimerMaxTime = 30f;
        /// <summary>
        /// Length of each TimerTask step. OnRankedTimerTick always subtracts a fixed 1 per tick, so
        /// changing only this stretches real time without changing the number of ticks.
        /// </summary>
        private const float kRankedTimerDeltaTime = 1f;

        [SerializeField]
        private UILabel _screenTitle;
        
        [SerializeField]
        private UILabel _rankedTimerLabel;
        [SerializeField]
        private GameObject _rankedTimer;

        [SerializeField]
        private GameObject _rendererPrefab;

        [SerializeField]
        private ModifyLineupSideVariables _leftVariables;
        [SerializeField]
        private ModifyLineupSideVariables _rightVariables;
        /// <summary>
        /// Filled in Start from each side's SideDevice. Dictionary.Add throws if both sides report
        /// the same device, so the two sides need distinct devices.
        /// </summary>
        private Dictionary<Device, ModifyLineupSideVariables> _deviceToSideMap = new Dictionary<Device, ModifyLineupSideVariables>();

        [SerializeField]
        private GameObject _infoCardsPrefabTemplate;
        [SerializeField]
        private GameObject _infoCardOffset;

        /// <summary>
        /// Current countdown step. Null means no countdown is running, and Update then skips it.
        /// </summary>
        private Task _timerTask;
        /// <summary>
        /// Seconds left, stored as a float. It drops by one per tick and is rounded to an int for
        /// display and broadcast.
        /// </summary>
        private float _rankedTimerValue;
        private InfoCardsOverlay _infoCardsOverlay;

        [SerializeField]
        private Animator _animationController;

        /// <summary>
        /// Initialised with an empty delegate so that raising it with no subscribers does not
        /// throw.
        /// </summary>
        public event Action OnTimerElapsed = delegate {  };

        void Start()
        {
            _deviceToSideMap.Add(_leftVariables.SideDevice, _leftVariables);
            _deviceToSideMap.Add(_rightVariables.SideDevice, _rightVariables);

            List<ButtonPrompt> Prompts = new List<ButtonPrompt>();
            Prompts.Add(new ButtonPrompt(PromptType.eB_Button, UILocalization.kPromptBack));
            Prompts.Add(new ButtonPrompt(PromptType.eA_Button, UILocalization.kPromptSwapPlayer));
            Prompts.Add(new ButtonPrompt(PromptType.eX_Button, UILocalization.kPromptSwapPosition));
            Prompts.Add(new ButtonPrompt(PromptType.eY_Button, UILocalization.kShowPlayerInfoCard));
            Prompts.Add(new ButtonPrompt(PromptType.eStart_Button, UILocalization.kPromptStartGame));
            ManagerSingleton<PromptsManager>.Instance.Set(Prompts, true, null);

            _screenTitle.text = UILocalization.kModifyLineupScreenTitle;
            _rankedTimerLabel.text = string.Empty;

            // The overlay is created as a child of the offset object. Its left and right info
            // cards are handed to the matching side, so it must exist before either Init call;
            // Destroy also depends on it.
            GameObject infoCardsObj = NGUITools.AddChild(_infoCardOffset, _infoCardsPrefabTemplate);
            InfoCardsOverlay infoCardsOverlay = infoCardsObj.GetComponent<InfoCardsOverlay>();
            _infoCardsOverlay = infoCardsOverlay;

            _leftVariables.Init(_rendererPrefab, infoCardsOverlay.LeftInfoCard);
            infoCardsOverlay.SubscribeSwipes(true, false);

            _rightVariables.Init(_rendererPrefab, infoCardsOverlay.RightInfoCard);
        }

        public ModifyLineupSideVariables LeftVariables { get { return _leftVariables; } }
        public ModifyLineupSideVariables RightVariables { get { return _rightVariables; } }

        public void Destroy()
        {
            _infoCardsOverlay.UnsubscribeSwipes();

            _timerTask = null;
            ManagerSingleton<PromptsManager>.Instance.Clear();
        }

        public void SaveLineupsForGame()
        {
            _leftVariables.SaveLineupsForGame();
            _rightVariables.SaveLineupsForGame();
        }

        public void OnGenericInput(UIFocusController.GenericInputs input, Device device)
        {
            ModifyLineupSideVariables sideVariables;
            // Input from a device that belongs to neither side is ignored.
            if (_deviceToSideMap.TryGetValue(device, out sideVariables))
            {
                sideVariables.OnGenericInput(input);
            }
        }

        public bool OnBackInput(Device device)
        {
            ModifyLineupSideVariables sideVariables;
            if (_deviceToSideMap.TryGetValue(device, out sideVariables))
            {
                // Returns true only when the side consumed the back press. An unmapped device, or
                // a side that declines the press, gives false.
                if (sideVariables.OnBackInput())
                {
                    return true;
                }
            }
            return false;
        }

        public bool ReadyToAdvance
        {
            get
            {
                // Both sides must report ready; the view checks this before advancing on a Start
                // press.
                return _leftVariables.TeamReadyToAdvance && _rightVariables.TeamReadyToAdvance;
            }
        }

        protected void Update()
        {
            // Drives the countdown with frame time. Once the task is cleared by a stop, by the
            // countdown elapsing or by Destroy, nothing advances.
            if (_timerTask != null)
                _timerTask.Execute(Time.deltaTime);
        }

        public enum eAnimationList
        {
            Idle,
            Intro,
            Outro
        }

        public Animator AnimationController
        {
            get
            {
                return _animationController;
            }
        }

        public event Action<eAnimationList> OnAnimationFinished = delegate {  };

        /// <summary>
        /// Called with the clip's integer id, following the enum order: 0 gives Idle, 1 gives Intro
        /// and 2 gives Outro. Reordering eAnimationList therefore changes which clip listeners
        /// receive.
        /// </summary>
        public void OnAnimationCallback(int animationId)
        {
            OnAnimationFinished((eAnimationList)animationId);
        }

        void Awake()
        {
        }

        public void SetRankedTimerVisibility(bool isVisible)
        {
            _rankedTimer.SetActive(isVisible);
        }

        public void StartRankedTimer()
        {
            // Resets to the full time and shows 30 before the first tick; UpdateRankedTimer then
            // schedules the first one-second step.
            _rankedTimerValue = kRankedTimerMaxTime;
            SetRankedTimerValue(Mathf.RoundToInt(_rankedTimerValue));
            SetRankedTimerVisibility(true);
            UpdateRankedTimer(Mathf.RoundToInt(_rankedTimerValue));
        }

        public void StopRankedTimer()
        {
            _timerTask = null;
        }
            
        public void SetRankedTimerValue(int secondsRemaining)
        {
            _rankedTimerLabel.text = secondsRemaining.ToString();
        }

        void UpdateRankedTimer(int secondsRemaining)
        {
            // A fresh sequence is built each second: wait one step, then run OnRankedTimerTick,
            // which calls back here. The countdown thus chains itself until it reaches zero.
            _timerTask = new TaskSequence(
                new TimerTask(kRankedTimerDeltaTime, true),
                new DelegateTask(delegate { OnRankedTimerTick(); })
            );

            SetRankedTimerValue(secondsRemaining);
            // Each remaining value is sent to the other peers. Without a connection, the task just
            // built is dropped, so offline the value is shown but never ticks down.
            if (MultiplayerManager.IsConnected)
            {
                ManagerSingleton<MultiplayerManager>.Instance.SendRPC("RPC_ModifyLineup_UpdateRankedTimer", RPCMode.Others, secondsRemaining);
            }
            else
            {
                StopRankedTimer();
            }
        }

        void OnRankedTimerTick()
        {
            // Example: from 30, the first tick gives 29, which is rebuilt and broadcast. The
            // thirtieth tick gives 0 and takes the finishing branch.
            _rankedTimerValue -= 1f;

            if (_rankedTimerValue <= 0f)
            {
                // Clearing the task first keeps Update from running the finished sequence again.
                _timerTask = null;

                _rankedTimerValue = 0f;

                SetRankedTimerValue(0);

                // Subscribers run before the left side is forced ready and before the final values
                // are sent to peers.
                OnTimerElapsed();

                ForceSideReady();

                if (MultiplayerManager.IsConnected)
                {
                    ManagerSingleton<MultiplayerManager>.Instance.SendRPC("RPC_ModifyLineup_UpdateRankedTimer", RPCMode.Others, 0);

                    ManagerSingleton<MultiplayerManager>.Instance.SendRPC("RPC_ModifyLineup_RankedTimerFinished", RPCMode.Others);
                }
            }
            else
            {
                UpdateRankedTimer(Mathf.RoundToInt(_rankedTimerValue));
            }
        }

        /// <summary>
        /// Only the left side is forced here. The right side's readiness comes from its own input,
        /// from SetSideReadyForOnlineOpponent or from the AI path in the view.
        /// </summary>
        public void ForceSideReady()
        {
            if (!_leftVariables.IsSideReady())
            {
                _leftVariables.ForceSideReady();
            }
        }

        /// <summary>
        /// The methods from here on apply the online opponent's actions to the right side. The
        /// direction is added exactly as given; for example, a count of 3 with -1 becomes 2.
        /// </summary>
        public void ScrollBenchForOnlineOpponent(int direction)
        {
            _rightVariables.BenchScrollCount += direction;
        }

        public void FocusItemForOnlineOpponent(int highlightedIndex)
        {
             _rightVariables.SetFocusedItem(highlightedIndex);
        }

        public void SelectItemForOnlineOpponent()
        {
            _rightVariables.DoLineupSwap();
        }

        public void FieldingSwapForOnlineOpponent()
        {
            _rightVariables.DoFieldingSwap();
        }

        public void HandleBackPressForOnlineOpponent()
        {
            _rightVariables.HandleBackPressForOnlineOpponent();
        }

        public void SetSideReadyForOnlineOpponent()
        {
            _rightVariables.SetSideReady();
        }
    }
}
