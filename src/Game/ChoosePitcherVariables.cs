/*
 * Drives the choose-pitcher screen by owning two side objects: the left side is the local player
 * and the right side mirrors the opponent. Start maps each side's input device to that side, sets
 * the button prompts, and creates the info-card overlay that both sides are initialized with.
 * Device input is routed through that map, and opponent network messages always go to the right
 * side. In a connected ranked game, a countdown is built as a chain of one-second task sequences,
 * advanced in Update. When it reaches zero it forces the local side ready, raises OnTimerElapsed
 * and tells remote peers. Animation events are turned into OnAnimationFinished notifications.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameFramework;



namespace Game
{
	public class ChoosePitcherVariables : MonoBehaviour 
	{
		/////////////////////////
		// Public Functions /////
		/////////////////////////

		public event System.Action OnTimerElapsed = delegate { };

    	public enum eAnimationList
    	{
    		Idle,
    		Intro,
    		Outro
    	}

    	public event System.Action<eAnimationList> OnAnimationFinished = delegate { };

		public ChoosePitcherSideVariables LeftVariables 	{ get { return _leftVariables; } }
		public ChoosePitcherSideVariables RightVariables 	{ get { return _rightVariables; } }



		/////////////////////////
		// Protected Functions //
		/////////////////////////
		void Start()
		{
			// Dictionary.Add throws if both sides report the same SideDevice, so the two sides
			// must use distinct devices.
			_deviceToSideMap.Add(_leftVariables.SideDevice, _leftVariables);
			_deviceToSideMap.Add(_rightVariables.SideDevice, _rightVariables);

			ManagerSingleton<PromptsManager>.Instance.Clear();
			var buttonMethods = new List<ButtonPrompt>{
				new ButtonPrompt(PromptType.eB_Button, UILocalization.kPromptBack),
				new ButtonPrompt(PromptType.eY_Button, UILocalization.kShowPlayerInfoCard),
				new ButtonPrompt(PromptType.eA_Button, UILocalization.kTeamSelectionNext)
			};
			ManagerSingleton<PromptsManager>.Instance.Set(buttonMethods, true);

		
			
			_screenTitle.text = UILocalization.kChoosePitcherScreenTitle;
			_rankedTimerLabel.text = string.Empty;

			// Info Card Setup
			var infoCardsObj = NGUITools.AddChild(_infoCardOffset, _infoCardsPrefabTemplate);
			var infoCardsOverlay = infoCardsObj.GetComponent<InfoCardsOverlay>();
			_infoCardsOverlay = infoCardsOverlay;

			// Both sides must be initialized after the overlay exists, because each receives its
			// own info card from it.
			_leftVariables.Init(_rendererPrefab, infoCardsOverlay.LeftInfoCard, true);
			infoCardsOverlay.SubscribeSwipes(true, false);

			_rightVariables.Init(_rendererPrefab, infoCardsOverlay.RightInfoCard, false);
		}

		/// <summary>
		/// Clearing the task stops Update from advancing the countdown, so no tick fires after
		/// teardown.
		/// </summary>
		public void Destroy()
		{
			_timerTask = null;
			_infoCardsOverlay.UnsubscribeSwipes();
			ManagerSingleton<PromptsManager>.Instance.Clear();
		}

		public void OnGenericInput(UIFocusController.GenericInputs input, Device device)
		{
			ChoosePitcherSideVariables side;
			// Input from a device that neither side owns is ignored.
			if (_deviceToSideMap.TryGetValue(device, out side))
			{
				side.OnGenericInput(input);
			}
		}

		public bool OnBackInput(Device device)
		{
			ChoosePitcherSideVariables side;
			if (_deviceToSideMap.TryGetValue(device, out side))
			{
				// Returns true only when the owning side accepts the back press; the view then
				// navigates back.
				if (side.OnBackInput())
				{
					return true;
				}
			}
			return false;
		}

		public void OnDialogCancelled()
		{
			_leftVariables.OnDialogCancelled();
			_rightVariables.OnDialogCancelled();
		}

		/// <summary>
		/// Both the local and the opponent side must be ready before the screen can advance.
		/// </summary>
		public bool		ReadyToAdvance	{ get { return _leftVariables.TeamReadyToAdvance && _rightVariables.TeamReadyToAdvance; } }

		protected void Update()
		{
			// A null task means no countdown is running.
			if (_timerTask != null)
			{
				_timerTask.Execute(Time.deltaTime);
			}
		}

		public void SetRankedTimerVisibility(bool isVisible)
		{
			_rankedTimer.SetActive(isVisible);
		}

		/// <summary>
		/// Worked trace: the value starts at 15 and the label shows 15. UpdateRankedTimer(15)
		/// queues a one-second wait followed by a tick. Each tick subtracts 1 and requeues, so the
		/// label reaches 0 after 15 ticks.
		/// </summary>
		public void StartRankedTimer()
		{
			_rankedTimerValue = kRankedTimerMaxTime;

			SetRankedTimerValue(Mathf.RoundToInt(_rankedTimerValue));
			SetRankedTimerVisibility(true);

			// start the updates
			UpdateRankedTimer(Mathf.RoundToInt(_rankedTimerValue));
		}

		public void SetRankedTimerValue(int secondsRemaining)
		{
			_rankedTimerLabel.text = secondsRemaining.ToString();
		}

		public void StopRankedTimer()
		{
			_timerTask = null;
		}

		private void UpdateRankedTimer(int secondsRemaining)
		{
			// Each sequence runs once: a one-second timer, then the tick. The tick builds the next
			// sequence, which keeps the countdown going.
			_timerTask = new TaskSequence(new TimerTask(kRankedTimerDeltaTime, true), new DelegateTask(()=>
			{
				OnRankedTimerTick();
			}));

			SetRankedTimerValue(secondsRemaining);
			// Peers receive every displayed value. When not connected, the task that was just
			// built is dropped at once, so the countdown only advances during a connected session.
			if(MultiplayerManager.IsConnected)
			{
				MultiplayerManager.Instance.SendRPC("RPC_ChoosePitcher_UpdateRankedTimer", RPCMode.Others, secondsRemaining);
			}
			else
			{
				StopRankedTimer();
			}
		}

		private void OnRankedTimerTick()
		{
			_rankedTimerValue -= 1f;
			// At zero the task is dropped and the value clamped, so no further tick runs. Peers
			// are sent the final 0 and then the finished message.
			if(_rankedTimerValue <= 0)
			{
				_timerTask = null;
				_rankedTimerValue = 0f;

				SetRankedTimerValue(0);

				ForceSideReady();
				OnTimerElapsed();

				if(MultiplayerManager.IsConnected)
				{	
					MultiplayerManager.Instance.SendRPC("RPC_ChoosePitcher_UpdateRankedTimer", RPCMode.Others, 0);
					MultiplayerManager.Instance.SendRPC("RPC_ChoosePitcher_RankedTimerFinished", RPCMode.Others);
				}
			}
			else
			{
				// The float counts down in whole seconds, so the rounding only guards the display
				// and RPC value.
				UpdateRankedTimer(Mathf.RoundToInt(_rankedTimerValue));		
			}
		}

		public void ForceSideReady()
		{
			// Only the local left side is forced ready; the right side follows the opponent's own
			// choices.
			if(!_leftVariables.IsSideReady())
			{
				_leftVariables.ForceSideReady();
			}
		}

		public void OnlineOpponentItemSelected(bool forceDefault)
		{
			_rightVariables.OnlineOpponentItemSelected(forceDefault);
		}

		public void OnlineOpponentScrollNext()
		{
			_rightVariables.OnlineOpponentScrollNext();
		}

		public void OnlineOpponentScrollPrev()
		{
			_rightVariables.OnlineOpponentScrollPrev();
		}

		public void OnlineOpponentItemFocused(int highlightedIndex)
		{
			_rightVariables.OnlineOpponentItemFocused(highlightedIndex);
		}

		public void OnlineOpponentBackPressed()
		{
			_rightVariables.OnlineOpponentBackPressed();
		}

		public void SendRosterToOpponent(bool useDH)
		{
			// Only the local side's roster is sent; the opponent's roster arrives through
			// UpdateOpponentRosterData.
			var currentSide = _leftVariables;
			currentSide.SendRosterToOpponent(useDH);
		}

		public void UpdateOpponentRosterData(string positions, string playerIds)
		{
			_rightVariables.UpdateOpponentRosterData(positions, playerIds);
		}

		public void SetLocalRosterInited()
		{
			_leftVariables.SetRosterInited();
		}

		public void SetOpponentRosterInited()
		{
			_rightVariables.SetRosterInited();
		}

		public bool AreAllRostersInited()
		{
			return (_leftVariables.IsRosterInited && _rightVariables.IsRosterInited);
		}

		public Animator AnimationController 			{ get { return _animationController; }}

		// animation events called from Animation
		public void OnAnimationCallback(int animationId)
		{
			// The clip's int must follow the enum order: 0 Idle, 1 Intro, 2 Outro.
			OnAnimationFinished((eAnimationList)animationId); 
		}
		
		/////////////////////////
		// Private Functions ////
		/////////////////////////

		void Awake()
		{
		}

		/////////////////////////
		// Private Variables ////
		/////////////////////////
		private const float kRankedTimerMaxTime	= 15f;
		/// <summary>
		/// Gives 15 ticks of one second each.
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
		private ChoosePitcherSideVariables _leftVariables;
		[SerializeField]
		private ChoosePitcherSideVariables _rightVariables;

		[SerializeField]
		private GameObject _infoCardsPrefabTemplate;
		[SerializeField]
		private GameObject _infoCardOffset;

		/// <summary>
		/// Filled in Start, keyed by each side's SideDevice.
		/// </summary>
		private Dictionary<Device, ChoosePitcherSideVariables> _deviceToSideMap = new Dictionary<Device, ChoosePitcherSideVariables>();

		private Task _timerTask;
		/// <summary>
		/// Seconds left as a float, lowered by kRankedTimerDeltaTime on each tick.
		/// </summary>
		private float _rankedTimerValue;

		private InfoCardsOverlay _infoCardsOverlay;

        [SerializeField]
        private Animator    _animationController;
        
	}
}
