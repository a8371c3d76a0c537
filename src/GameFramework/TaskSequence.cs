using System.Collections.Generic;

namespace GameFramework
{
    /// <summary>
    /// Runs its tasks one after the other. Tasks may be added to _tasks while it runs; it succeeds
    /// once the last one has succeeded and fails as soon as one fails.
    /// </summary>
    public class TaskSequence : Task
    {
        protected List<Task> _tasks;

        private bool _deferChildStart;

        private int _current;

        public TaskSequence(params Task[] tasks)
            : this(new List<Task>(tasks))
        {
        }

        /// <summary>
        /// With deferChildStart each task starts only when its turn comes (on its first Execute);
        /// without it every listed task starts with the sequence.
        /// </summary>
        public TaskSequence(List<Task> tasks, bool deferChildStart = true)
        {
            _tasks = tasks;
            _deferChildStart = deferChildStart;
            _current = 0;
        }

        protected override void DoStart()
        {
            base.DoStart();

            if (_deferChildStart == false)
            {
                foreach (Task task in _tasks)
                {
                    task.Start();
                }
            }
        }

        /// <summary>
        /// A task that ends lets the next one run in the same call.
        /// </summary>
        protected override Status DoExecute(float deltaTime)
        {
            base.DoExecute(deltaTime);

            while (_current < _tasks.Count)
            {
                Status status = _tasks[_current].Execute(deltaTime);
                if (status == Status.Failed)
                {
                    return Status.Failed;
                }
                if (status != Status.Succeeded)
                {
                    return Status.Running;
                }
                ++_current;
            }

            return Status.Succeeded;
        }
    }
}
