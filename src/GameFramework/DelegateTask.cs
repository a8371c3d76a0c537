/*
 * Turns a plain action into a one-step Task that finishes on its first Execute.
 */
namespace GameFramework
{
    /// <summary>
    /// Calls its delegate once and succeeds.
    /// </summary>
    public class DelegateTask : Task
    {
        private System.Action _action;

        public DelegateTask(System.Action action)
        {
            _action = action;
        }

        protected override Status DoExecute(float deltaTime)
        {
            base.DoExecute(deltaTime);

            // A null action is allowed; the task then succeeds without doing anything.
            if (_action != null)
            {
                _action();
            }
            return Status.Succeeded;
        }
    }
}
