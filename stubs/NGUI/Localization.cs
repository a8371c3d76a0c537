// Stand-in for NGUI 3.x's Localization (the UI library): the loaded language's "key = value" lines,
// looked up by key.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
    static Dictionary<string, string> mDictionary = new Dictionary<string, string>();
    static string mLanguage;

    /// <summary>The name of the loaded language file.</summary>
    public static string language { get { return mLanguage; } }

    /// <summary>Loads "key = value" lines (blank lines and // comments skipped, \n in a value becomes a
    /// line break) and makes them the current language.</summary>
    public static void Load(TextAsset asset)
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        string text = asset.text ?? "";
        string[] lines = text.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i].Trim();
            if (line.Length == 0 || line.StartsWith("//")) continue;
            int split = line.IndexOf('=');
            if (split < 1) continue;
            string key = line.Substring(0, split).Trim();
            string val = line.Substring(split + 1).Trim().Replace("\\n", "\n");
            dict[key] = val;
        }
        mDictionary = dict;
        mLanguage = asset.name;
    }

    /// <summary>The text for key in the loaded language, or the key itself when there is none.</summary>
    public static string Get(string key)
    {
        if (key == null) return null;
        string val;
        if (mDictionary.TryGetValue(key, out val)) return val;
        return key;
    }
}
