/*
 * Drives a baseman fielder. Alongside the shared FielderRoleBase handling, it also answers
 * tag-base and pickoff-intent events. It answers them by sending this fielder to a base through
 * the base-class actions.
 */
using UnityEngine;

namespace Game
{
  public class BasemanRole : FielderRoleBase
  {
    public BasemanRole(Fielder fielder)
      : base(fielder)
    {
    }

    protected override void RegisterDelegates()
    {
      base.RegisterDelegates();
      ManagerSingleton<BallGameModel>.Instance.OnFielderTagBase += OnFielderTagBase;
      ManagerSingleton<BallGameModel>.Instance.OnPickOffIntent += OnPickOffIntent;
    }

    protected override void UnregisterDelegates()
    {
      base.UnregisterDelegates();
      ManagerSingleton<BallGameModel>.Instance.OnFielderTagBase -= OnFielderTagBase;
      ManagerSingleton<BallGameModel>.Instance.OnPickOffIntent -= OnPickOffIntent;
    }

    private void OnFielderTagBase(Fielder fielder, eThrowLocation location)
    {
      // Reacts only when the event names this fielder's position. It skips the move when the
      // fielder already stands on the target base, so a repeated event does not restart the
      // action.
      if (fielder.DefensivePosition == _fielder.DefensivePosition)
      {
        if (_fielder.CurrentTouchingBase != location.GetBase())
        {
          CurrentAction = new FielderAction(fielder, location, CurrentAction_OnFinished);
        }
      }
    }

    protected override void BallThrownAttempt(Fielder thrower, Fielder receiver, float catchTime, eThrowType throwType)
    {
      base.BallThrownAttempt(thrower, receiver, catchTime, throwType);
    }

    private void OnPickOffIntent(eThrowLocation loc)
    {
      DoPickOffIntent(loc);
    }
  }
}
