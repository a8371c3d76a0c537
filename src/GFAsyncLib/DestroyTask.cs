namespace GFAsyncLib
{
    /// <summary>
    /// Finishes on the next frame, once the objects destroyed this frame are gone.
    /// </summary>
    public class DestroyTask : GFAsyncTask
    {
        public DestroyTask(GFAsyncTaskMgr aAsyncTaskMgr) : base(aAsyncTaskMgr, Status.eActive)
        {
        }

        protected internal override void Update(float aDeltaTime)
        {
            SetDone();
        }
    }
}
