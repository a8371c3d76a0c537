// Stand-in for NGUI 3.x's UIAtlas (the UI library): the list of sprites an atlas holds, found by name.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    [SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();

    public List<UISpriteData> spriteList
    {
        get { return mSprites; }
        set { mSprites = value; }
    }

    /// <summary>The sprite with this name, or null.</summary>
    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        for (int i = 0; i < mSprites.Count; i++)
        {
            if (mSprites[i].name == name) return mSprites[i];
        }
        return null;
    }
}
