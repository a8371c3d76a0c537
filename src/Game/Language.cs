/*
 * Implements ILanguage by choosing the account language reported by Core when it appears in the
 * supported list, and the fixed default otherwise.
 */
using UnityEngine;

namespace Game
{
    public class Language : ILanguage
    {
        public Language(SystemLanguage[] supportedLanguages, SystemLanguage defaultLanguage)
        {
            _supportedLanguages = supportedLanguages;
            _defaultLanguage = defaultLanguage;
        }

        public bool IsSupported(SystemLanguage language)
        {
            // The loop scans the whole array without stopping at a match. Duplicates are harmless,
            // and an empty array reports every language as unsupported.
            bool isSupported = false;

            foreach (SystemLanguage lang in _supportedLanguages)
            {
                if (language == lang)
                {
                    isSupported = true;
                }
            }

            return isSupported;
        }

        public SystemLanguage Get()
        {
            SystemLanguage language = _defaultLanguage;
            SystemLanguage accountLanguage = Core.GetAccountLanguage();

            // For example, with supported {English, French} and default English, an account set to
            // French yields French and one set to German yields English.
            if (IsSupported(accountLanguage))
            {
                language = accountLanguage;
            }

            return language;
        }

        private SystemLanguage[] _supportedLanguages;
        private SystemLanguage _defaultLanguage;
    }
}
