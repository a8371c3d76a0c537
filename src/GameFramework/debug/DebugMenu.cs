using System.Collections.Generic;
using GameFramework.debug.control;

namespace GameFramework.debug
{
    /// <summary>
    /// Holds the debug pages added by the game, in the order they were added.
    /// </summary>
    public class DebugMenu : ManagerSingleton<DebugMenu>
    {
        private readonly List<Page> _pages = new List<Page>();

        private bool _visible;

        public void Add(Page page)
        {
            _pages.Add(page);
        }

        public void Remove(Page page)
        {
            _pages.Remove(page);
        }

        public void Hide()
        {
            _visible = false;
        }
    }
}
