/*
 * Shows one or two player info cards over a scrim and lets a horizontal swipe on either stats
 * panel page both cards' stats together. ShowInfoCards activates and fills the cards and
 * subscribes to both swipe monitors. HideInfoCards unsubscribes, hides the scrim and waits for
 * each active card's out-animation before running the caller's callback. OnSwipeStarted caches
 * each swipe's start x per monitor, and OnSwipeEnded compares against it to choose the direction.
 */
using System;
using UnityEngine;

namespace Game
{
  public class InfoCardsOverlay : Sellaria_GameObject
  {
    #region Serialize Fields

    [SerializeField] private PlayerInfoCard _leftInfoCard;
    [SerializeField] private PlayerInfoCard _rightInfoCard;

    [SerializeField] private UISwipeMonitor _leftStatsSwipeMonitor;
    [SerializeField] private UISwipeMonitor _rightStatsSwipeMonitor;

    [SerializeField] private GameObject _infoCardScrim;

    #endregion
    #region Public Properties

    public PlayerInfoCard LeftInfoCard
    {
      get { return _leftInfoCard; }
    }

    public PlayerInfoCard RightInfoCard
    {
      get { return _rightInfoCard; }
    }

    public UISwipeMonitor LeftStatsSwipeMonitor
    {
      get { return _leftStatsSwipeMonitor; }
    }

    public UISwipeMonitor RightStatsSwipeMonitor
    {
      get { return _rightStatsSwipeMonitor; }
    }

    public GameObject InforCardScrim
    {
      get { return _infoCardScrim; }
    }

    #endregion

    /// <summary>
    /// Shows the player and player stats. LeftPlayerData will always be shown.
    /// </summary>
    /// <param name="deviceNumber">Device number recieving touch.</param>
    /// <param name="leftPlayerData">Left player to display.</param>
    /// <param name="statType">Stat type to display.</param>
    /// <param name="leftTeamOverride">Optional: team override for left player.</param>
    /// <param name="rightPlayerData">Optional: player to display on the right side.</param>
    /// <param name="rightTeamOverride">Optional: right player's team override.</param>
    public void ShowInfoCards(int deviceNumber, PlayerData leftPlayerData, eStatType statType, eTeam leftTeamOverride = eTeam.None, PlayerData rightPlayerData = null, eTeam rightTeamOverride = eTeam.None)
    {
      _infoCardScrim.SetActive(true);

      _leftInfoCard.SetActive(true);
      _leftInfoCard.SetPlayerData(leftPlayerData, deviceNumber, statType, leftTeamOverride, true);

      // Without right player data the right card is left untouched, keeping whatever active state
      // it already had.
      if (rightPlayerData != null) {
        _rightInfoCard.SetActive(true);
        _rightInfoCard.SetPlayerData(rightPlayerData, deviceNumber, statType, rightTeamOverride, false);
      }

      // Both monitors are subscribed even when only the left card is shown.
      this.SubscribeSwipes(true, true);
    }

    #region Card Swiping

    /// <summary>
    /// X position where the current swipe began on each monitor, reset to 0 when that swipe ends.
    /// </summary>
    private float _leftStatsSwipeCache;
    private float _rightStatsSwipeCache;
    /// <summary>
    /// Records which sides were subscribed, so UnsubscribeSwipes removes exactly what
    /// SubscribeSwipes added.
    /// </summary>
    private bool _swipesSubscribed;
    private bool _subscribedLeft;
    private bool _subscribedRight;

    /// <summary>
    /// Attaches handlers only while none are attached, so no handler is added twice; a repeat call
    /// before UnsubscribeSwipes is ignored whatever its flags.
    /// </summary>
    public void SubscribeSwipes(bool subscribeLeft, bool subscribeRight)
    {
      if (!_swipesSubscribed) {
        if (subscribeLeft) {
          this.LeftStatsSwipeMonitor.OnSwipeStarted += OnSwipeStarted;
          this.LeftStatsSwipeMonitor.OnSwipeEnded += OnSwipeEnded;
        }

        if (subscribeRight) {
          this.RightStatsSwipeMonitor.OnSwipeStarted += OnSwipeStarted;
          this.RightStatsSwipeMonitor.OnSwipeEnded += OnSwipeEnded;
        }

        _swipesSubscribed = true;
        _subscribedLeft = subscribeLeft;
        _subscribedRight = subscribeRight;
      }
    }

    /// <summary>
    /// Does nothing when no handlers are attached.
    /// </summary>
    public void UnsubscribeSwipes()
    {
      if (_swipesSubscribed) {
        if (_subscribedLeft) {
          this.LeftStatsSwipeMonitor.OnSwipeStarted -= OnSwipeStarted;
          this.LeftStatsSwipeMonitor.OnSwipeEnded -= OnSwipeEnded;
        }

        if (_subscribedRight) {
          this.RightStatsSwipeMonitor.OnSwipeStarted -= OnSwipeStarted;
          this.RightStatsSwipeMonitor.OnSwipeEnded -= OnSwipeEnded;
        }

        _swipesSubscribed = false;
      }
    }

    #endregion

    /// <summary>
    /// Runs animateOutCallback once every card that was active has finished animating out.
    /// </summary>
    public void HideInfoCards(Action animateOutCallback)
    {
      this.UnsubscribeSwipes();

      _infoCardScrim.SetActive(false);

      // A card that is already inactive counts as done and is not animated.
      bool leftAnimationDone = !_leftInfoCard.gameObject.activeSelf;
      bool rightAnimationDone = !_rightInfoCard.gameObject.activeSelf;

      // The lambdas capture the local flags, so with both cards active the callback fires only
      // after the second animation completes.
      Action bothAnimationsDone = () => {
        if (leftAnimationDone && rightAnimationDone)
          animateOutCallback();
      };

      // Handles the case of no active cards, where no completion would ever run the callback.
      bothAnimationsDone();

      if (!leftAnimationDone)
        _leftInfoCard.AnimateOut(() => {
          leftAnimationDone = true;
          bothAnimationsDone();
        });

      if (!rightAnimationDone)
        _rightInfoCard.AnimateOut(() => {
          rightAnimationDone = true;
          bothAnimationsDone();
        });
    }

    #region Swipe Callbacks

    /// <summary>
    /// Monitors are told apart by instance ID; an event from any other monitor is ignored.
    /// </summary>
    public void OnSwipeStarted(UISwipeMonitor mntr, int swipeId, Vector2 swipePos)
    {
      if (mntr.GetInstanceID() == this.LeftStatsSwipeMonitor.GetInstanceID()) {
        _leftStatsSwipeCache = swipePos.x;
      } else if (mntr.GetInstanceID() == this.RightStatsSwipeMonitor.GetInstanceID()) {
        _rightStatsSwipeCache = swipePos.x;
      }
    }

    public void OnSwipeEnded(UISwipeMonitor mntr, int swipeId, Vector2 swipePos)
    {
      if (mntr.GetInstanceID() == this.LeftStatsSwipeMonitor.GetInstanceID()) {
        // For example, a start at 120 and an end at 300 pages both cards with true, a leftward
        // swipe uses false, and equal x values change nothing.
        if (swipePos.x > _leftStatsSwipeCache) {
          _leftInfoCard.ChangeDisplayedStats(true);
          _rightInfoCard.ChangeDisplayedStats(true);
        } else if (swipePos.x < _leftStatsSwipeCache) {
          _leftInfoCard.ChangeDisplayedStats(false);
          _rightInfoCard.ChangeDisplayedStats(false);
        }

        _leftStatsSwipeCache = 0f;
      } else if (mntr.GetInstanceID() == this.RightStatsSwipeMonitor.GetInstanceID()) {
        if (swipePos.x > _rightStatsSwipeCache) {
          _leftInfoCard.ChangeDisplayedStats(true);
          _rightInfoCard.ChangeDisplayedStats(true);
        } else if (swipePos.x < _rightStatsSwipeCache) {
          _leftInfoCard.ChangeDisplayedStats(false);
          _rightInfoCard.ChangeDisplayedStats(false);
        }

        _rightStatsSwipeCache = 0f;
      }
    }

    #endregion
  }
}
