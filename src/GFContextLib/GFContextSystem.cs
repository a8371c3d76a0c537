using System.Collections.Generic;
using GFAsyncLib;

namespace GFContextLib
{
    /// <summary>
    /// Holds the context managers and runs them every frame. Managers rank by registration, the
    /// last registered on top: the current context of the highest manager that has one holds the
    /// focus, and every other context is unfocused.
    /// </summary>
    public class GFContextSystem
    {
        private readonly List<GFContextMgr> _contextMgrs = new List<GFContextMgr>();

        public GFContextSystem(GFAsyncTaskMgr aAsyncTaskMgr)
        {
            AsyncTaskMgr = aAsyncTaskMgr;
        }

        public GFAsyncTaskMgr AsyncTaskMgr { get; private set; }

        public void RegisterContextMgr(GFContextMgr aContextMgr)
        {
            aContextMgr.ContextSystem = this;
            _contextMgrs.Add(aContextMgr);
        }

        public T GetContextMgr<T>() where T : GFContextMgr
        {
            foreach (GFContextMgr contextMgr in _contextMgrs)
            {
                T found = contextMgr as T;
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// True when no manager above this one has a current context.
        /// </summary>
        internal bool IsOnTop(GFContextMgr aContextMgr)
        {
            for (int i = _contextMgrs.Count - 1; i >= 0; --i)
            {
                if (_contextMgrs[i] == aContextMgr)
                {
                    return true;
                }
                if (_contextMgrs[i].CurrentContext != null)
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Steps the async tasks, moves the focus to the top context, then steps every manager. A
        /// context under one that has just left gets the focus on the next frame, once the engine
        /// has destroyed the objects of the screen that left (at the end of the frame).
        /// </summary>
        public void Update(float aDeltaTime)
        {
            AsyncTaskMgr.Update(aDeltaTime);

            bool topFound = false;
            for (int i = _contextMgrs.Count - 1; i >= 0; --i)
            {
                GFContext context = _contextMgrs[i].CurrentContext;
                if (context != null)
                {
                    context.UpdateFocus(!topFound);
                    topFound = true;
                }
            }

            foreach (GFContextMgr contextMgr in _contextMgrs.ToArray())
            {
                contextMgr.Update(aDeltaTime);
            }
        }
    }
}
