/*
 * Maps fonts to language-specific replacements through a serialized list of source and destination
 * pairs, looked up by font name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Marked serializable so the list of pairs can be edited in the inspector on
    /// LocalizedFontList.
    /// </summary>
    [System.Serializable()]
    public class LocalizedFont
    {
        public Font sourceFont;
        public Font destinationFont;
    }


	public class LocalizedFontList : MonoBehaviour
	{
        [SerializeField]
        private List<LocalizedFont> _fonts;

        public UnityEngine.Object Get(UnityEngine.Object font)
        {
            UnityEngine.Object result = font;
            LocalizedFont localizedFont = null;
            // Anything that is not a Font, including null, is returned unchanged.
            Font ttf = (UnityEngine.Object)font as Font;
            if (ttf != null)
            {
                {
                    // The lookup matches by name rather than reference and takes the first pair
                    // whose source name equals the font's. For example, a font named "Arial" with
                    // a pair whose source is named "Arial" returns that pair's destination, and no
                    // match returns the input.
                    localizedFont = _fonts.Find(lf => lf.sourceFont.name == ttf.name);

                    if (localizedFont != null)
                    {
                        result = localizedFont.destinationFont;
                    }
                }
            }
            return result;
        }
	}

}
