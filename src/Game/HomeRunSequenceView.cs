/*
 * Drives the home-run celebration screen. SetHomeRunSequence caches the teams and the inning side.
 * A coroutine then loads team assets, clones the 3D set piece, and fills the before-and-after
 * score labels, the hit distance and the scoring team's logos. Show and Hide pair the animation
 * subscription, and Hide destroys the cloned set piece. PlayAnim asks the animator for a clip, and
 * the finished callback drives the rest: RollText slides a score container and clears the old
 * score, while Outro notifies the game model and dispatches eHomeRunSequenceComplete, which
 * HomeRunSequenceComponent uses to end its context.
 */
using System;
using UnityEngine;
using System.Collections;

namespace Game
{
	public class HomeRunSequenceView : UIScreenView
	{
		protected HomeRunSequenceVariables _menuVariables;
		/// <summary>
		/// Target y position of the score-container roll tween.
		/// </summary>
		private static readonly float kLabelContainerDelta = -100.0f;
		/// <summary>
		/// Passed to TweenPosition.Begin as the tween's duration in seconds, not as a wait before
		/// it starts.
		/// </summary>
		private static readonly float kLabelContainerRollDelay = 0.5f;
		private eTeam _homeRunTeam;
		private eTeam _awayTeam;
		private eTeam _homeTeam;
		private HomeRunSequenceVariables.eHRSSide _sideScored;
		private InningSide _inningSide;
		private int _runsScored;
		private GameObject _3dAnim;

		public HomeRunSequenceView(UIScreenID uiScreenId, UnityEngine.Object prefab, GameObject destObj)
			: base(uiScreenId, prefab, destObj)
		{
		}

		public override void Show()
		{
			base.Show();

			// Subscribing here and unsubscribing in Hide keeps one handler per showing, so
			// animation callbacks are not handled twice.
			_menuVariables.OnAnimationFinished += OnAnimationFinished;
			ManagerSingleton<CameraManager>.Instance.ChangeMode(CameraMode.HomeRunSequence, -1f);

			OnEntered();

			SetCommonBackgroundVisibility(false);
		}

		public override void Hide()
		{
			base.Hide();
			_menuVariables.OnAnimationFinished -= OnAnimationFinished;

			// Removes the set-piece clone made in SetupHomeRunSetPiece.
			UnityEngine.Object.Destroy(_3dAnim);

			OnLeft();
		}

		public override void Focus()
		{
			base.Focus();
			SetCommonBackgroundVisibility(false);
		}

		public override void Unfocus()
		{
			base.Unfocus();
			SetCommonBackgroundVisibility(true);
		}

		protected override void Init()
		{
			base.Init();
		}

		public override void Destroy()
		{
			_menuVariables = null;
			base.Destroy();
		}

		protected override void ResolveAssets()
		{
			// Show, Hide, PlayAnim and the setup coroutine all dereference _menuVariables, which
			// is assigned only here.
			_menuVariables = uiObject.GetComponent<HomeRunSequenceVariables>();
		}

		/// <summary>
		/// teams and runs are indexed 0 for away and 1 for home, and runsScored is the number of
		/// runs this home run added. The setup runs as a coroutine hosted by SimulationDataManager,
		/// so this method returns before the labels are filled.
		/// </summary>
		public void SetHomeRunSequence(eTeam teamScored, eTeam[] teams, int[] runs, int runsScored, InningSide iS)
		{
			_inningSide = iS;
			_awayTeam = teams[0];
			_homeTeam = teams[1];
			_homeRunTeam = teamScored;
			_runsScored = runsScored;

			ManagerSingleton<SimulationDataManager>.Instance.StartCoroutine(SetupHomeRunSetPiece(teamScored, teams, runs, runsScored));
		}

		private IEnumerator SetupHomeRunSetPiece(eTeam teamScored, eTeam[] teams, int[] runs, int runsScored)
		{
			// Waits until LoadGeoAssets finishes before cloning the set piece.
			yield return _menuVariables.StartCoroutine(_menuVariables.HomeRunSetPiece.LoadGeoAssets(teamScored));
			_3dAnim = (GameObject)UnityEngine.Object.Instantiate(_menuVariables.HomeRunSetPiece.gameObject);

			foreach (AntialiasingAsPostEffect comp in _3dAnim.GetComponentsInChildren<AntialiasingAsPostEffect>())
			{
				comp.enabled = false;
			}

			foreach (DepthOfField34 comp in _3dAnim.GetComponentsInChildren<DepthOfField34>())
			{
				comp.enabled = false;
			}

			int layerMask = LayerMask.NameToLayer("UITeamSelectLeftLogo");  // The layer we expect it to be on	

			// Only the clone's root object is checked and moved to the UITeamSelectLeftLogo layer;
			// its children keep their layers.
			if (_3dAnim.layer != layerMask)
			{
				Debug.Log("[*] Element: " + _3dAnim.name + " set to wrong layer (" + _3dAnim.layer + "), correcting to: " + layerMask);
				_3dAnim.layer = layerMask;
			}

			// Because && binds tighter than ||, this branch runs when the away team scored and the
			// two teams differ, or when both sides use the same team and it is the top of the
			// inning. Example: an away total of 5 after a 3-run homer shows 2 as previous and 5 as
			// new, and the new home label is blanked. If neither branch matches, the labels keep
			// their earlier text.
			if (teamScored == _awayTeam && _awayTeam != _homeTeam || (_awayTeam == _homeTeam && _inningSide == InningSide.Top))
			{
				_menuVariables.TeamScores[(int)HomeRunSequenceVariables.eHomeRunSequenceScores.PrevAwayScore].text = (runs[0] - _runsScored).ToString();
				_menuVariables.TeamScores[(int)HomeRunSequenceVariables.eHomeRunSequenceScores.PrevHomeScore].text = runs[1].ToString();

				_menuVariables.TeamScores[(int)HomeRunSequenceVariables.eHomeRunSequenceScores.NewAwayScore].text = runs[0].ToString();
				_menuVariables.TeamScores[(int)HomeRunSequenceVariables.eHomeRunSequenceScores.NewHomeScore].text = string.Empty;
			}
			else if (teamScored == _homeTeam && _awayTeam != _homeTeam || (_awayTeam == _homeTeam && _inningSide == InningSide.Bottom))
			{
				_menuVariables.TeamScores[(int)HomeRunSequenceVariables.eHomeRunSequenceScores.PrevAwayScore].text = runs[0].ToString();
				_menuVariables.TeamScores[(int)HomeRunSequenceVariables.eHomeRunSequenceScores.PrevHomeScore].text = (runs[1] - _runsScored).ToString();

				_menuVariables.TeamScores[(int)HomeRunSequenceVariables.eHomeRunSequenceScores.NewAwayScore].text = String.Empty;
				_menuVariables.TeamScores[(int)HomeRunSequenceVariables.eHomeRunSequenceScores.NewHomeScore].text = runs[1].ToString();
			}

			// Set text to a default value
			_menuVariables.DistLabel.text = "Unset";

			// Without a baseball or a trajectory, the label keeps its default text and no RPC is
			// sent.
			if (ManagerSingleton<BallGameModel>.Instance.Baseball != null && ManagerSingleton<BallGameModel>.Instance.Baseball.Trajectory != null)
			{
				Vector3 baseballEndPos;
				// An infinite FirstBounceTime means the ball never bounced, so the trajectory's
				// end position is used instead.
				if (ManagerSingleton<BallGameModel>.Instance.Baseball.Trajectory.FirstBounceTime != Mathf.Infinity)
				{
					// It was a (home)run, display the distance from the batter box
					baseballEndPos = ManagerSingleton<BallGameModel>.Instance.Baseball.Trajectory.GetPosition(ManagerSingleton<BallGameModel>.Instance.Baseball.Trajectory.FirstBounceTime);
				}
				else
				{
					// It must have left quickly (not bouncing) 
					baseballEndPos = ManagerSingleton<BallGameModel>.Instance.Baseball.Trajectory.GetEndPosition();
				}

				// Set the distance label
				float dist = Vector3.Distance(baseballEndPos, ManagerSingleton<BallGameModel>.Instance.Bases[3].GetPosition());
				// Example: 120 m becomes 393.7 ft, which the int cast truncates to 393.
				dist = dist * 3.28084f; // Meters to feet

				SetDistance((int)dist);
				// The same truncated value goes to every client through
				// RPC_HomeRunSequenceView_SetDistance.
				ManagerSingleton<BallGameModel>.Instance.SendServerToClientRPC("RPC_HomeRunSequenceView_SetDistance",
				RPCMode.All, new object[] { (int)dist });
			}

			SetTeamTextures(teamScored);
		}

		public void SetDistance(int dist)
		{
			// Builds the localized distance word, a colon and a space, the number, then the feet
			// abbreviation appended directly.
			_menuVariables.DistLabel.text = UILocalization.kDistance + ": " + dist + UILocalization.kFeetAbbreviation;

		}

		private void SetTeamTextures(eTeam teamScored)
		{
			// Each logo slot gets the scoring team's material, logo, normal map and outline, all
			// indexed by the team's enum value. TeamOutlines therefore needs at least as many
			// entries as TeamTextures.
			for (int i = 0; i < _menuVariables.TeamTextures.Length; i++)
			{
				_menuVariables.TeamTextures[i].material = ManagerSingleton<UITextureManager>.Instance.TeamMaterials[(int)_homeRunTeam];
				_menuVariables.TeamTextures[i].mainTexture = ManagerSingleton<UITextureManager>.Instance.TeamLogoTextures[(int)_homeRunTeam];
				if (_menuVariables.TeamTextures[i].material != null)
				{
					// A null material only logs a warning, and the outline is still assigned.
					_menuVariables.TeamTextures[i].material.SetTexture("_BumpMap", ManagerSingleton<UITextureManager>.Instance.TeamNormalMaps[(int)_homeRunTeam]);
				}
				else
				{
					Debug.LogWarning("TeamLogo could not be found (material is null)");
				}
				_menuVariables.TeamOutlines[i].mainTexture = ManagerSingleton<UITextureManager>.Instance.TeamOutlineTextures[(int)_homeRunTeam];

			}
		}

		/// <summary>
		/// Selects a clip by writing its enum value to the animator's Transition integer. With no
		/// animator, the finish handler runs at once, so an Outro request still completes the
		/// sequence.
		/// </summary>
		public void PlayAnim(HomeRunSequenceVariables.eAnimationControllers animationController, HomeRunSequenceVariables.eAnimationList animationType)
		{
			if (_menuVariables.HomeRunSequenceAnimators[(int)animationController] != null)
			{
				_menuVariables.HomeRunSequenceAnimators[(int)animationController].SetInteger("Transition", (int)animationType);
			}
			else
			{
				OnAnimationFinished(animationType);
			}
		}

		#region events
		private void OnAnimationFinished(HomeRunSequenceVariables.eAnimationList clip)
		{
			switch (clip)
			{
				case HomeRunSequenceVariables.eAnimationList.Intro:
					break;

				case HomeRunSequenceVariables.eAnimationList.Outro:
					// Ends the cutscene in the game model. The dispatched event then lets
					// HomeRunSequenceComponent unsubscribe and end its context.
					ManagerSingleton<BallGameModel>.Instance.HomeRunCutsceneFinished();
					DispatchEvent(UIEventID.eHomeRunSequenceComplete, PrimaryDevice);
					break;

				case HomeRunSequenceVariables.eAnimationList.RollText:
					// Set the new text value now the label has rolled down
					GameObject labelContainer = null;
					EventDelegate.Callback del = null;
					// Uses the same side test as SetupHomeRunSetPiece, so the container chosen and
					// the label cleared follow the scoring side.
					if (_homeRunTeam == _awayTeam
						&& _awayTeam != _homeTeam
						|| _awayTeam == _homeTeam
						&& _inningSide == InningSide.Top)
					{
						labelContainer = _menuVariables.LabelContainers[(int)HomeRunSequenceVariables.eHRSSide.Home];
						del = delegate {
							_menuVariables.TeamScores[(int)HomeRunSequenceVariables.eHomeRunSequenceScores.PrevAwayScore].text = string.Empty;
						};
					}
					else if (_homeRunTeam == _homeTeam
						&& _awayTeam != _homeTeam
						|| _awayTeam == _homeTeam
						&& _inningSide == InningSide.Bottom)
					{
						labelContainer = _menuVariables.LabelContainers[(int)HomeRunSequenceVariables.eHRSSide.Away];
						del = delegate {
							_menuVariables.TeamScores[(int)HomeRunSequenceVariables.eHomeRunSequenceScores.PrevHomeScore].text = string.Empty;
						};
					}

					// If neither branch matched, both are null and no tween runs.
					if (labelContainer != null && del != null)
					{
						// Moves the container to y = kLabelContainerDelta over
						// kLabelContainerRollDelay seconds, keeping its x and z.
						TweenPosition tw = TweenPosition.Begin(labelContainer,
						kLabelContainerRollDelay,
						new Vector3(labelContainer.transform.position.x,
						kLabelContainerDelta,
						labelContainer.transform.position.z));

						// Added as a one-shot callback, so the previous-score label is cleared
						// once, after the roll finishes, and the delegate does not stay on the
						// tween.
						EventDelegate.Add(tw.onFinished, del, true);
					}

					break;
			}
		}
		#endregion
	}
}
