/*
 * Wraps a yes/no question in a Task. DoStart hands the reason and OnAnswer to askPermission, and
 * OnAnswer records the answer and forwards it. DoExecute keeps returning Running until that has
 * happened.
 */
using Game;

namespace GameFramework
{
    /// <summary>
    /// Asks the player, through askPermission, whether to update the roster, and succeeds once
    /// the answer has been handed to resultCallback.
    /// </summary>
    public class AskUpdatePermissionTask : Task
    {
        private eRosterUpdateReason _reason;
        private System.Action<bool> _resultCallback;
        private System.Action<eRosterUpdateReason, System.Action<bool>> _askPermission;
        private bool _answered;

        public AskUpdatePermissionTask(eRosterUpdateReason reason, System.Action<bool> resultCallback, System.Action<eRosterUpdateReason, System.Action<bool>> askPermission)
        {
            _reason = reason;
            _resultCallback = resultCallback;
            _askPermission = askPermission;
        }

        protected override void DoStart()
        {
            base.DoStart();

            // OnAnswer may be called inside this call or on a later frame; either way the next
            // DoExecute sees _answered.
            _askPermission(_reason, OnAnswer);
        }

        protected override Status DoExecute(float deltaTime)
        {
            base.DoExecute(deltaTime);

            // The task stays Running for as long as nothing invokes OnAnswer, so askPermission
            // must eventually call its callback.
            return _answered ? Status.Succeeded : Status.Running;
        }

        private void OnAnswer(bool accepted)
        {
            _answered = true;
            // A null resultCallback still lets the task succeed; the answer is then dropped.
            if (_resultCallback != null)
            {
                _resultCallback(accepted);
            }
        }
    }
}
