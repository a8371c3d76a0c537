/*
 * Renders one player row of a substitutions list. SetData stores the row data, fills the name,
 * position, handedness and lineup labels, and shows either batting stats or pitching stats with a
 * stamina bar. Text colour, a selection highlight with a spinning switch clip, and button callouts
 * are then driven through SetSelected, SetHighlighted and SetButtonState. Awake subscribes the row
 * to the shared focus controller, and the row reacts only when the focused object is its own game
 * object: it turns black with callouts on focus and white on unfocus. The single rotation tween is
 * created the first time it is needed and loops by restarting itself from its finish handler.
 */
using System;
using System.Collections.Generic;
using GameFramework;
using UnityEngine;

namespace Game
{
    public class FullSubstitutionsRenderer : UIRenderer<FullSubstitutionsData>
    {
        #region Editor Properties

        [SerializeField]
        private UILabel _lineupNumber;

        [SerializeField]
        private UILabel _position;

        [SerializeField]
        private UILabel _handedness;

        [SerializeField]
        private UILabel _playerName;

        [SerializeField]
        private UILabel _gamesPlayed;

        [SerializeField]
        private UILabel _atBats;

        [SerializeField]
        private UILabel _battingAverage;

        [SerializeField]
        private UILabel _homeRuns;

        [SerializeField]
        private UILabel _runsBattedIn;

        [SerializeField]
        private UILabel _stolenBases;

        [SerializeField]
        private UILabel _gamesPlayedPitcher;

        [SerializeField]
        private UILabel _stamina;

        [SerializeField]
        private UILabel _inningsPitched;

        [SerializeField]
        private UILabel _earnedRunAverage;

        [SerializeField]
        private UILabel _strikeOuts;

        [SerializeField]
        private UILabel _walksHitsInningsPitched;

        /// <summary>
        /// Shown only while the row is selected through SetSelected.
        /// </summary>
        [SerializeField]
        private UISprite _selectedHighlight;

        /// <summary>
        /// Sprite that spins while the row is selected; its tween is stored in _rotator.
        /// </summary>
        [SerializeField]
        private UISprite _switchClip;

        [SerializeField]
        private GameObject _buttonCallouts;

        /// <summary>
        /// Holds one callout sprite per eButtonMode value, indexed by the enum's integer value, so
        /// Count sizes it at two slots. The loops that use the array skip empty entries.
        /// </summary>
        [SerializeField]
        private UISprite [] _buttonCalloutSprites = new UISprite[(int)eButtonMode.Count];

        /// <summary>
        /// Shown only in pitcher mode. Its width scales with the player's maximum stamina, and its
        /// fill shows the minimum stamina against that maximum.
        /// </summary>
        [SerializeField]
        private RbiStatBar _staminaBar;

        /// <summary>
        /// Seconds for one turn of the switch clip. It is read only when the tween is first
        /// created, so changing it later does not affect a tween that already exists.
        /// </summary>
        [SerializeField]
        private float _rotationTime = 1.5f;

        #endregion

        /// <summary>
        /// Created on the first highlighted SetSelected call and reused after that. It stays null
        /// until then, which is why OnDestroy checks it.
        /// </summary>
        private TweenRotation _rotator;

        /// <summary>
        /// Count is not a mode but the number of modes, used as the array size and as the loop
        /// bound.
        /// </summary>
        public enum eButtonMode
        {
            PlayerSwap,
            PositionSwap,
            Count
        }

        private eButtonMode _buttonMode;

        /// <summary>
        /// Only SetData assigns this. SetSelected and SetHighlighted allow it to be null, but
        /// SetVisual reads it without a check.
        /// </summary>
        public FullSubstitutionsData Data
        {
            get;
            protected set;
        }

        /// <summary>
        /// Subscribes on creation so focus changes reach this row. OnDestroy removes the same
        /// handlers so the singleton's events stop calling a destroyed renderer.
        /// </summary>
        private void Awake()
        {
            UIScreenViewMgr.Instance.FocusController.OnFocusEvent += OnFocusEvent;
            UIScreenViewMgr.Instance.FocusController.OnUnfocusEvent += OnUnfocusEvent;
        }

        private void OnDestroy()
        {
            UIScreenViewMgr.Instance.FocusController.OnFocusEvent -= OnFocusEvent;
            UIScreenViewMgr.Instance.FocusController.OnUnfocusEvent -= OnUnfocusEvent;

            if (_rotator != null)
            {
                EventDelegate.Remove(_rotator.onFinished, OnRotateSwitchClipFinished);
            }
        }

        /// <summary>
        /// The order matters: Data must be stored before SetVisual reads it. The SetSelected call
        /// then resets the row to white, unselected and with the lineup number visible, or to gray
        /// when the data is disabled.
        /// </summary>
        public override void SetData(FullSubstitutionsData obj)
        {
            Data = obj;
            
            SetVisual();

            SetSelected(Color.white, false);
        }

        private void SetVisual()
        {
            //
            // Make sure lineup number display is correct
            if (Data.DisplayLineupNumber == true && Data.LineupNumber > 0)
            {
                _lineupNumber.text = (Data.LineupNumber.ToString() + ". ");
            }
            else
            {
                _lineupNumber.text = String.Empty;
            }

            //
            // The text to display for pinch hitters is "PH" and not there shortname ("1B", "SS", etc)
            if (Data.IsPinchHitter == true)
            {
                _position.text = "PH";
            }
            else
            {
                _position.text = Data.Position.GetPositionShortName();
            }

            _handedness.text = Data.Handedness.GetHandednessString();
            _playerName.text = Data.PlayerName;

            //
            // Sort the batter stats out so when we switch to pitcher stats, these don't
            // render.
            _gamesPlayed.gameObject.SetActive(false);
            _atBats.gameObject.SetActive(false);
            _battingAverage.gameObject.SetActive(false);
            _homeRuns.gameObject.SetActive(false);
            _runsBattedIn.gameObject.SetActive(false);
            _stolenBases.gameObject.SetActive(false);

            // Read once so every block below tests the same value. Batting labels are shown only
            // when this is false, and pitching labels only when it is true.
            bool displayPitcherStats = Data.DisplayPitcherStats;

            if (displayPitcherStats == false)
            {
                _gamesPlayed.gameObject.SetActive(true);
                _gamesPlayed.text = Data.GamesPlayed.ToString();
            }

            if (displayPitcherStats == false)
            {
                _atBats.gameObject.SetActive(true);
                _atBats.text = Data.AtBats.ToString();
            }

            if (displayPitcherStats == false)
            {
                _battingAverage.gameObject.SetActive(true);
                _battingAverage.text = Data.Average;
            }

            if (displayPitcherStats == false)
            {
                _homeRuns.gameObject.SetActive(true);
                _homeRuns.text = Data.HomeRuns.ToString();
            }

            if (displayPitcherStats == false)
            {
                _runsBattedIn.gameObject.SetActive(true);
                _runsBattedIn.text = Data.RunsBattedIn.ToString();
            }

            if (displayPitcherStats == false)
            {
                _stolenBases.gameObject.SetActive(true);
                _stolenBases.text = Data.StolenBases.ToString();
            }

            //
            // Sort the pitcher stats out
            _gamesPlayedPitcher.gameObject.SetActive(false);
            _stamina.gameObject.SetActive(false);
            _inningsPitched.gameObject.SetActive(false);
            _earnedRunAverage.gameObject.SetActive(false);
            _strikeOuts.gameObject.SetActive(false);
            _walksHitsInningsPitched.gameObject.SetActive(false);
            _staminaBar.gameObject.SetActive(false);

            if (displayPitcherStats == true)
            {
                _gamesPlayedPitcher.gameObject.SetActive(true);
                _gamesPlayedPitcher.text = Data.GamesPlayedPitcher.ToString();
            }

            //
            // Update the stamina bar
            if (displayPitcherStats == true)
            {
                _staminaBar.gameObject.SetActive(true);

                // 99 is the full-width stamina scale. A StaminaMax of 66 on a BaseWidth of 300
                // gives 66/99 ≈ 0.667, and a bar width of 200 after truncating to int.
                float maxStam = 99.0f;
                var maxPercent = Data.StaminaMax / maxStam;
                var maxBarWidth = (int)(_staminaBar.BaseWidth * maxPercent);
                _staminaBar.SetWidth(maxBarWidth);

                // The fill is measured against the player's own maximum, not against 99, so it
                // shows StaminaMin relative to the already shortened bar.
                var minPercent = Data.StaminaMin / Data.StaminaMax;
                _staminaBar.StatProgressBar.value = minPercent;
            }

            if (displayPitcherStats == true)
            {
                _inningsPitched.gameObject.SetActive(true);
                _inningsPitched.text = Data.InningsPitched.ToString();
            }

            if (displayPitcherStats == true)
            {
                _earnedRunAverage.gameObject.SetActive(true);
                _earnedRunAverage.text = Data.EarnedRunAverage.ToString();
            }

            if (displayPitcherStats == true)
            {
                _strikeOuts.gameObject.SetActive(true);
                _strikeOuts.text = Data.StrikeOuts.ToString();
            }

            if (displayPitcherStats == true)
            {
                _walksHitsInningsPitched.gameObject.SetActive(true);
                _walksHitsInningsPitched.text = Data.WalksHitsInningsPitched.ToString();
            }
        }

        /// <summary>
        /// A disabled row is forced to gray whatever colour is passed; with no Data yet, the
        /// requested colour is kept. Only the lineup, position, handedness, name and batting-stat
        /// labels are recoloured. Showing the highlight also shows and spins the switch clip and
        /// hides the lineup number, which reappears when the highlight is cleared.
        /// </summary>
        public void SetSelected(Color newColor, bool showHighlight = false)
        {
            if (Data != null)
            {
                if (Data.Enabled == false)
                {
                    newColor = Color.gray;
                }
            }

            _lineupNumber.color = newColor;
            _position.color = newColor;
            _handedness.color = newColor;
            _playerName.color = newColor;
            _gamesPlayed.color = newColor;
            _atBats.color = newColor;
            _battingAverage.color = newColor;
            _homeRuns.color = newColor;
            _runsBattedIn.color = newColor;
            _stolenBases.color = newColor;

            _selectedHighlight.gameObject.SetActive(showHighlight);

            _switchClip.gameObject.SetActive(showHighlight);

            if (showHighlight == true)
            {
                // Runs on every highlighted call; after the first call it restarts the existing
                // tween from its start angle.
                RotateSwitchClip();
            }

            _lineupNumber.gameObject.SetActive(!showHighlight);
        }


        /// <summary>
        /// Called by the focus handlers. It applies the same gray override and recolouring as
        /// SetSelected, but toggles the button callouts instead of the selection highlight and
        /// switch clip, and hides the lineup number while highlighted.
        /// </summary>
        public void SetHighlighted(Color newColor, bool showHighlight)
        {
            if (Data != null)
            {
                if (Data.Enabled == false)
                {
                    newColor = Color.gray;
                }
            }

            _lineupNumber.color = newColor;
            _position.color = newColor;
            _handedness.color = newColor;
            _playerName.color = newColor;
            _gamesPlayed.color = newColor;
            _atBats.color = newColor;
            _battingAverage.color = newColor;
            _homeRuns.color = newColor;
            _runsBattedIn.color = newColor;
            _stolenBases.color = newColor;

            _lineupNumber.gameObject.SetActive(!showHighlight);

            _buttonCallouts.gameObject.SetActive(showHighlight);
        }

        /// <summary>
        /// Points each assigned callout sprite at the given atlas; unassigned slots are skipped.
        /// </summary>
        public void SetPlatformAtlas(UIAtlas atlas)
        {
            for (int index = 0; index < (int)eButtonMode.Count; ++index)
            {
                var sprite = _buttonCalloutSprites[index];

                if (sprite != null)
                {
                    sprite.atlas = atlas;
                }
            }
        }

        /// <summary>
        /// Activates only the callout whose index equals the given mode and hides the rest. Passing
        /// Count matches no slot, so every callout is hidden.
        /// </summary>
        public void SetButtonState(eButtonMode buttonState)
        {
            for (int index = 0; index < (int)eButtonMode.Count; ++index)
            {
                var sprite = _buttonCalloutSprites[index];

                if (sprite != null)
                {
                    sprite.gameObject.SetActive(buttonState == (eButtonMode)index);
                }
            }
        }

        /// <summary>
        /// The first call builds a tween from the clip's current rotation to 359 degrees about Z
        /// over _rotationTime and hooks its finish event. Later calls reuse that tween through the
        /// same restart handler.
        /// </summary>
        private void RotateSwitchClip()
        {
            if (_rotator == null)
            {
                var eulerAngle = new Vector3(0, 0, 359.0f);
                var rotation = Quaternion.Euler(eulerAngle);

                _rotator = TweenRotation.Begin(_switchClip.gameObject, _rotationTime, rotation);
                EventDelegate.Add(_rotator.onFinished, OnRotateSwitchClipFinished);
            }
            else
            {
                OnRotateSwitchClipFinished();
            }
        }

        /// <summary>
        /// Rewinds and replays the tween, so the clip keeps spinning while it stays active.
        /// OnDestroy unhooks this handler.
        /// </summary>
        private void OnRotateSwitchClipFinished()
        {
            _rotator.ResetToBeginning();
            _rotator.PlayForward();
        }

        void OnFocusEvent(GameObject go, Device device)
        {
            // The focus controller raises these events for every focusable object, so each row
            // ignores events meant for other objects.
            if (go == gameObject)
            {
                SetHighlighted(Color.black, true);
            }
        }

        void OnUnfocusEvent(GameObject go, Device device)
        {
            if (go == gameObject)
            {
                SetHighlighted(Color.white, false);
            }
        }

        private void OnAnimationEnd(int animation)
        {
        }
    }
}
