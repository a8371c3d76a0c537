using Game;

namespace GameFramework
{
    /// <summary>
    /// Checks again which content is unlocked and succeeds once the check has completed.
    /// </summary>
    public class UpdateUnlockableContentTask : Task
    {
        protected override void DoStart()
        {
            base.DoStart();

            Singleton<GameContentAcessibilityManager>.Instance.UpdateUnlockableContentStatus();
        }

        protected override Status DoExecute(float deltaTime)
        {
            base.DoExecute(deltaTime);

            return Singleton<GameContentAcessibilityManager>.Instance.IsUnlockableContentCheckCompleted() ? Status.Succeeded : Status.Running;
        }
    }
}
