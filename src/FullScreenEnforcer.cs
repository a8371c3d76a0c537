/*
 * Watches each frame for a change in full-screen mode, and on entering full screen reapplies the
 * user's saved resolution choice, used as an index into Screen.resolutions.
 */
using Game;
using UnityEngine;

public class FullScreenEnforcer : MonoBehaviour
{
	bool lastFullScreen;

	public void Start() { lastFullScreen = Screen.fullScreen; }

	public void Update()
    {
        if (lastFullScreen != Screen.fullScreen)
        {
            if(Screen.fullScreen==true)
            {
                int width = ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.ResolutionSelection;
                Screen.SetResolution(Screen.resolutions[width].width, Screen.resolutions[width].height, true);
            }

            lastFullScreen = Screen.fullScreen;
        }
    }
}
