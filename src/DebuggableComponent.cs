/*
 * Registers a debug menu page for the derived object. CreateDebugMenu wraps this instance in an
 * ObjectPage named by GetDebugPageName and adds it to the DebugMenu singleton, and
 * DestroyDebugMenu removes that page. Calls to both are compiled out unless USE_DEBUG_MENU is
 * defined.
 */
using UnityEngine;

using GameFramework.debug;
using GameFramework.debug.control;

public abstract class DebuggableComponent
{
    private ObjectPage _debugPage;

    protected abstract string GetDebugPageName();

    protected DebuggableComponent()
    {}

    [System.Diagnostics.Conditional("USE_DEBUG_MENU")]
    public void CreateDebugMenu()
    {
        string pageName = GetDebugPageName();
        // A null or empty name means the subclass wants no page, so nothing is registered and
        // DestroyDebugMenu later has nothing to remove.
        if (!string.IsNullOrEmpty(pageName))
        {
            _debugPage = new ObjectPage(pageName, this);
            ManagerSingleton<DebugMenu>.Instance.Add(_debugPage);
        }
    }

    [System.Diagnostics.Conditional("USE_DEBUG_MENU")]
    public void DestroyDebugMenu()
    {
        if (_debugPage != null)
        {
            ManagerSingleton<DebugMenu>.Instance.Remove(_debugPage);
        }
    }
}
