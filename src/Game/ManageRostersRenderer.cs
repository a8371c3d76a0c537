/*
 * Displays one roster row on the roster management screen and drives its visual states. SetData
 * stores the row data, fills the labels through SetVisual and resets the row to the unselected
 * look. Focus events from the shared focus controller then switch the row between unselected and
 * highlighted, and SetSelected marks it as chosen and starts the looping switch-clip rotation.
 * PlaySelectedAnimation raises the view's IsPlayerSwapAnimPlaying flag, and a Swoosh animation
 * event arriving through OnAnimationCallback lowers it and leaves the row highlighted. SetLocked
 * grays the labels and disables the collider.
 */
using GameFramework;
using System;
using UnityEngine;

namespace Game
{
  /// <summary>
  /// Renderer for RostersPlayerData, used by ManageRosters screen.
  /// </summary>
  public class ManageRostersRenderer : UIRenderer<RostersPlayerData>
  {
    /// <summary>
    /// Animation events pass these values as integers through OnAnimationCallback, so the order
    /// matters: Swoosh is 0.
    /// </summary>
    public enum eAnimationList
    {
      Swoosh,
    };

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

    [SerializeField]
    private UISprite _selectedHighlight;

    [SerializeField]
    private GameObject _switchClip;

    [SerializeField]
    private UISprite _lineupSwapCallout;

    [SerializeField]
    private UISprite _fieldingSwapCallout;

    [SerializeField]
    private GameObject _background;

    [SerializeField]
    private RbiStatBar _staminaBar;

    // Flags
    private TweenRotation _rotator;
    /// <summary>
    /// This is true only between SetSelected and the next SetUnselected or SetHighlighted. The
    /// focus handlers skip a selected row, so moving focus does not clear the selection.
    /// </summary>
    private bool _selected = false;
    /// <summary>
    /// This can only be written, through IsFieldingSwap. When true, SetHighlighted shows the
    /// fielding callout, and when false it shows the lineup callout.
    /// </summary>
    private bool _isFieldingSwap = false;

    // Properties
    public RostersPlayerData Data { get; protected set; }
    public bool IsFieldingSwap { set { _isFieldingSwap = value; } }

    // Events
    public event Action<eAnimationList> OnAnimationFinished = delegate { };

    /// <summary>
    /// This is public and can be replaced. Awake installs a default that gives focus to this row,
    /// and OnClick only invokes whatever is stored here.
    /// </summary>
    public Action OnClickCallback;

    private void Awake()
    {
      SetPlatformAtlas(ManagerSingleton<PromptsManager>.Instance.PromptAtlas);

      // Every row subscribes to the shared controller, and the handlers filter by their own
      // gameObject. OnDestroy removes these subscriptions.
      UIScreenViewMgr.Instance.FocusController.OnFocusEvent += OnFocusEvent;
      UIScreenViewMgr.Instance.FocusController.OnUnfocusEvent += OnUnfocusEvent;

      OnClickCallback = () =>
      {
        UIScreenViewMgr.Instance.FocusController.SetFocus(this.gameObject, Device.UnityInputDevice1, true);
      };
    }

    private void OnDestroy()
    {
      // Unsubscribe from events
      UIScreenViewMgr.Instance.FocusController.OnFocusEvent -= OnFocusEvent;
      UIScreenViewMgr.Instance.FocusController.OnUnfocusEvent -= OnUnfocusEvent;

      if (_rotator != null)
      {
        // The tween exists only after the first SetSelected, so removing its finish callback is
        // guarded.
        EventDelegate.Remove(_rotator.onFinished, OnRotateSwitchClipFinished);
      }
    }

    // Sets renderer data
    public override void SetData(RostersPlayerData obj)
    {
      Data = obj;
      OnAnimationFinished += OnRendererAnimationFinished;
      SetVisual();
      // Resetting to unselected after the labels are filled keeps a reused row from carrying over
      // the highlight or selection of earlier data.
      SetUnselected();
    }

    // This automatically gets called by an animation event when a clip is finished.
    public void OnAnimationCallback( int animationId )
    {
      // The integer is cast straight to eAnimationList. OnAnimationFinished starts with an empty
      // delegate, so invoking it works with no outside subscribers. After any clip, the row takes
      // the highlighted look.
      OnAnimationFinished( (eAnimationList)animationId );
      SetHighlighted();
    }

    private void SetVisual()
    {
      // A positive LineupNumber puts the row in the batting order, so for 3 the labels read "3. "
      // and the current position. Otherwise the number label shows the natural position and the
      // position label stays empty.
      if( Data.LineupNumber > 0 )
      {
        _lineupNumber.text = Data.LineupNumber.ToString() + ". ";
        _position.text = Data.Position.GetPositionShortName();
      }
      else
      {
        _lineupNumber.text = Data.NaturalPosition.GetPositionShortName();
        _position.text = string.Empty;
      }

      _playerName.text = Data.PlayerName;

      // Default inactive
      _gamesPlayed.gameObject.SetActive( false );
      _atBats.gameObject.SetActive( false );
      _battingAverage.gameObject.SetActive( false );
      _homeRuns.gameObject.SetActive( false );
      _runsBattedIn.gameObject.SetActive( false );
      _stolenBases.gameObject.SetActive( false );
      _gamesPlayedPitcher.gameObject.SetActive( false );
      _stamina.gameObject.SetActive( false );
      _inningsPitched.gameObject.SetActive( false );
      _earnedRunAverage.gameObject.SetActive( false );
      _strikeOuts.gameObject.SetActive( false );
      _walksHitsInningsPitched.gameObject.SetActive( false );
      _staminaBar.gameObject.SetActive( false );
      _handedness.gameObject.SetActive( false );

      // Every stat label starts hidden, so switching between the pitcher and batter layouts never
      // leaves the other layout's labels showing. An EmptyStatsEntry row keeps only the number,
      // position and name.
      if( !Data.EmptyStatsEntry )
      {
        // The pitcher layout is chosen by the row's current Position, not NaturalPosition, and
        // ForceBatterDisplay turns it back to the batter layout.
        bool showPitcherDisplay = Data.Position == eRBITeamPosition.StartingPitcher || Data.Position == eRBITeamPosition.ReliefPitcher;

        if( showPitcherDisplay && !Data.ForceBatterDisplay )
        {
          _gamesPlayedPitcher.gameObject.SetActive( true);
          // The stamina bar is shown in place of the _stamina label, which stays hidden.
          _staminaBar.gameObject.SetActive( true);
          _inningsPitched.gameObject.SetActive( true);
          _earnedRunAverage.gameObject.SetActive( true);
          _strikeOuts.gameObject.SetActive( true);
          _walksHitsInningsPitched.gameObject.SetActive( true);
          _handedness.gameObject.SetActive( true);

          _gamesPlayedPitcher.text = Data.GamesPlayedPitcher.ToString();

          // The bar width scales StaminaMax against 99. With StaminaMax 66 and a BaseWidth of 300,
          // scaleFactor is about 0.667 and the bar is set to 200 wide, truncated by the int cast.
          var scaleFactor = Data.StaminaMax / 99f;
          var barWidthValue = _staminaBar.BaseWidth * scaleFactor;
          _staminaBar.SetWidth((int)barWidthValue);

          var barProgressValue = Data.StaminaMin / Data.StaminaMax;
          _staminaBar.StatProgressBar.value = barProgressValue;

          _inningsPitched.text = Data.InningsPitched;
          _earnedRunAverage.text = Data.EarnedRunAverage;
          _strikeOuts.text = Data.StrikeOuts.ToString();
          _walksHitsInningsPitched.text = Data.WalksHitsInningsPitched;
          // Pitchers show their throwing side here, while batters show Handedness in the else
          // branch.
          _handedness.text = Data.ThrowSide.GetHandednessString();
        }
        else
        {
          _gamesPlayed.gameObject.SetActive( true );
          _atBats.gameObject.SetActive( true );
          _battingAverage.gameObject.SetActive( true );
          _homeRuns.gameObject.SetActive( true );
          _runsBattedIn.gameObject.SetActive( true );
          _stolenBases.gameObject.SetActive( true );
          _handedness.gameObject.SetActive( true );

          _gamesPlayed.text = Data.GamesPlayed.ToString();
          _atBats.text = Data.AtBats.ToString();
          _battingAverage.text = Data.Average;
          _homeRuns.text = Data.HomeRuns.ToString();
          _runsBattedIn.text = Data.RunsBattedIn.ToString();
          _stolenBases.text = Data.StolenBases.ToString();
          _handedness.text = Data.Handedness.GetHandednessString();
        }
      }
    }

    /// <summary>
    /// Plays the selected animation from the start
    /// </summary>
    public void PlaySelectedAnimation()
    {
      // OnRendererAnimationFinished lowers this flag again when the Swoosh clip reports its end
      // through OnAnimationCallback.
      UIScreenFactory.ManageRostersViewInstance.IsPlayerSwapAnimPlaying = true;
      if( this.gameObject.GetComponent<Animation>() != null )
      {
        // Calling Stop before Play restarts the default clip from its first frame, even if it is
        // already running.
        this.gameObject.GetComponent<Animation>().Stop();
        this.gameObject.GetComponent<Animation>().Play();
      }
    }

    /// <summary>
    /// Sets the renderer to Unselected
    /// </summary>
    public void SetUnselected()
    {
      // SetUnselected, SetSelected and SetHighlighted each set the same group of objects, so the
      // latest call alone decides the row's look.
      _selectedHighlight.gameObject.SetActive( false );
      _switchClip.SetActive( false );
      _lineupNumber.gameObject.SetActive( true );
      _lineupSwapCallout.gameObject.SetActive( false );
      _fieldingSwapCallout.gameObject.SetActive( false );
      _background.SetActive( false );
      _selected = false;
    }

    /// <summary>
    /// Sets the renderer to Selected
    /// </summary>
    public void SetSelected()
    {
      _selectedHighlight.gameObject.SetActive( true );
      _switchClip.SetActive( true );
      _lineupNumber.gameObject.SetActive( false );
      _lineupSwapCallout.gameObject.SetActive( false );
      _fieldingSwapCallout.gameObject.SetActive( false );
      _background.SetActive( false );
      RotateSwitchClip();
      _selected = true;
    }

    /// <summary>
    /// Sets the renderer to Locked
    /// </summary>
    public void SetLocked( bool locked )
    {
      // Locked rows are gray and unlocked rows white. Only the labels are recolored, not the
      // highlight or callout sprites.
      Color col = Color.gray;
      if( !locked )
      {
        col = Color.white;
      }

      _lineupNumber.color = col;
      _position.color = col;
      _handedness.color = col;
      _playerName.color = col;
      _gamesPlayed.color = col;
      _atBats.color = col;
      _battingAverage.color = col;
      _homeRuns.color = col;
      _runsBattedIn.color = col;
      _stolenBases.color = col;
      _gamesPlayedPitcher.color = col;
      _stamina.color = col;
      _inningsPitched.color = col;
      _earnedRunAverage.color = col;
      _strikeOuts.color = col;
      _walksHitsInningsPitched.color = col;

      // Disable collider while locked
      var col2d = GetComponent<BoxCollider>();
      // Without the collider enabled, the row stops receiving clicks through it while locked.
      if( col2d != null )
        col2d.enabled = !locked;
    }

    /// <summary>
    /// Sets the state to Highlighted - which is the same as unselected,
    /// except it shows the swap callout
    /// </summary>
    public void SetHighlighted()
    {
      _lineupNumber.gameObject.SetActive( true );
      _selectedHighlight.gameObject.SetActive( false );
      _switchClip.SetActive( false );
      // Exactly one callout is shown, picked by IsFieldingSwap. Unlike SetUnselected, this turns
      // the background on.
      _lineupSwapCallout.gameObject.SetActive( !_isFieldingSwap );
      _fieldingSwapCallout.gameObject.SetActive( _isFieldingSwap );
      _background.SetActive( true );
      _selected = false;
    }

    /// <summary>
    /// Only the two swap callouts use this atlas. Awake calls it with the prompts manager's
    /// PromptAtlas.
    /// </summary>
    public void SetPlatformAtlas( UIAtlas atlas )
    {
      _lineupSwapCallout.atlas = atlas;
      _fieldingSwapCallout.atlas = atlas;
    }

    /// <summary>
    /// Rotates the switch clip, creating the rotation tween the first time and restarting it afterwards.
    /// </summary>
    private void RotateSwitchClip()
    {
      // The tween turns 359 degrees around Z over 1.5 seconds. A full 360 would convert to the
      // same quaternion as no rotation, leaving nothing to tween.
      var rotation = new Vector3( 0, 0, 360 - 1 );

      if( _rotator == null )
      {
        var quat = Quaternion.Euler( rotation );
        this._rotator = TweenRotation.Begin( _switchClip, 1.5f, quat );
        // The finish callback restarts the tween, so once started the switch clip keeps spinning.
        // Later calls reuse this tween instead of creating another.
        EventDelegate.Add( _rotator.onFinished, OnRotateSwitchClipFinished );
      }
      else
      {
        OnRotateSwitchClipFinished();
      }
    }

    private void OnRotateSwitchClipFinished()
    {
      _rotator.ResetToBeginning();
      _rotator.PlayForward();
    }

    private void OnFocusEvent( GameObject go, Device device )
    {
      // Focus from any device counts here. A selected row ignores it so it keeps its selected
      // look.
      if( go == this.gameObject && !_selected )
      {
        SetHighlighted();
      }
    }

    private void OnUnfocusEvent( GameObject go, Device device )
    {
      if( go == this.gameObject && !_selected )
      {
        SetUnselected();
      }
    }

    private void OnRendererAnimationFinished( eAnimationList clip )
    {
      // NOTE: OnAnimationCallback()
      switch( clip )
      {
        case eAnimationList.Swoosh:
          {
            // This clears the flag set by PlaySelectedAnimation, so the view knows the swap
            // animation has ended.
            UIScreenFactory.ManageRostersViewInstance.IsPlayerSwapAnimPlaying = false;
          }
          break;
      }
    }

    public void OnClick()
    {
      OnClickCallback();
    }
  }
}
