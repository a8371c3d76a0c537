/*
 * Implements ILanguage by returning the fixed language passed to the constructor, skipping the
 * account lookup and supported-language check that Language performs.
 */
using UnityEngine;

namespace Game
{
    public class LanguageMock : ILanguage
    {
        public LanguageMock(SystemLanguage language)
        {
            _language = language;
        }

        public SystemLanguage Get()
        {
            return _language;
        }

        private SystemLanguage _language;
    }
}
