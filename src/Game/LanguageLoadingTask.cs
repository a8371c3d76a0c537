/*
 * On start, swaps in the language's font mapping on the UI manager and then loads its localization
 * text. Both assets are fetched from the shared ResourceStreamer by paths built from the
 * SystemLanguage name. There is no DoExecute override, so all the work happens in DoStart.
 */
using System;
using UnityEngine;
using GameFramework;
using GameFramework.debug;

namespace Game
{
    public class LanguageLoadingTask : Task
    {
        public LanguageLoadingTask(SystemLanguage language)
        {
            this.language = language;
        }

        protected override void DoStart()
        {
            base.DoStart();

			// Load font
			GameObject localizedFontListGameObj = (GameObject) ManagerSingleton<ResourceStreamer>.Instance.GetAsset("Assets/_UI/Fonts/LocalizedFontList" + language.ToString());
			// The fetched object is cast and used without a null check, so an asset must exist at
			// that path, for example "Assets/_UI/Fonts/LocalizedFontListFrench" for French.
			ManagerSingleton<SellariaUIManager>.Instance.LocalizedFonts = localizedFontListGameObj.GetComponent<LocalizedFontList>();
			
			// Load text
			string currentPlatformDirectory = GetCurrentPlatformDirectory();
			
			// For example, French gives "Assets/Texts/Android/French", since the directory carries
			// the trailing slash.
			string localizationFilePath = "Assets/Texts/" + currentPlatformDirectory + language.ToString();
            UnityEngine.Object localeTextAsset = ManagerSingleton<ResourceStreamer>.Instance.GetAsset(localizationFilePath);

            if (localeTextAsset == null)
            {
                // A missing text asset ends the task quietly, leaving the new fonts in place
                // without calling Localization.Load.
                return;
            }

            Localization.Load((TextAsset)localeTextAsset);
        }
		
		private string GetCurrentPlatformDirectory()
		{
			string platformDirectory = "Steam/";
			
			// The second assignment replaces the first, so callers get "Android/".
			platformDirectory = "Android/";
			
			return platformDirectory;
		}
		
        private SystemLanguage language;
    }
}
