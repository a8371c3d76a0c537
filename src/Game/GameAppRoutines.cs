#if WIN_SERVER
#endif

using UnityEngine;

namespace Game
{
    #region Static routines
	
    public enum eCutsceneEvent
    {
        None,
        HomeRun
    }


    public static class Tags
    {
        public const string SceneInitialization = "SceneInitialization";
	    public const string BootstrapInitialization = "BootstrapInitialization";
	    public const string CameraInitialization = "CameraInitialization";
	    public const string kUIMainCamera = "UIMainCamera";
        public const string UIBackgroundLayer = "UIBackgroundLayer";
        public const string UIMenuLayer0 = "UIMenuLayer0";
        public const string UIMenuLayer1 = "UIMenuLayer1";
        public const string UIPauseMenuLayer = "UIPauseMenuLayer";
        public const string UIPopupLayer = "UIPopupLayer";
        public const string UITRCLayer = "UITRCLayer";
        public const string UIIndependantMenuLayer = "UIIndependantMenuLayer";
        public const string UIIndependantMenu = "UIIndependantMenu";
        public const string UIScreenWipeMenu = "UIScreenWipeMenu";
        public const string MainMenusStadium = "MainMenusStadium";
        public const string ChairSet = "ChairSet";
        public const string NoChair = "NoChair";
        public const string CrowdMaleMaterial = "CrowdMaleMaterial";
        public const string CrowdFemaleMaterial = "CrowdFemaleMaterial";
    }


    public static class GameIdentifier
    {
        public const string kGameIdentifier = "RBIBaseball";
    }
    #endregion

}
