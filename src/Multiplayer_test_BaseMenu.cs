/*
 * Base class for the test menus. Its input handlers and OnGui do nothing unless overridden, and
 * its helpers draw the Select and Back prompts. W and H are taken once, at construction, as an
 * anchor near the screen centre; on a 1280×720 screen they are 590 and 340.
 */
using System;
using UnityEngine;

public class Multiplayer_test_BaseMenu
{
    /// <summary>
    /// Starts as an empty delegate, so a menu can raise it before anything subscribes.
    /// </summary>
    public Action<Type> OnTransitionTo = delegate { };

    public Multiplayer_test_BaseMenu()
    {
        W = (Screen.width >> 1) - 50;
        H = (Screen.height >> 1) - 20;
    }

    protected int W { get; private set; }
    protected int H { get; private set; }

    public virtual void OnBackBtn() { }
    public virtual void OnSelectBtn() { }
    public virtual void OnAxisUp() { }
    public virtual void OnAxisDown() { }

    public virtual void OnGui(Texture selectTex, Texture backTex) { }

    protected virtual void GuiShowSelectBtn(int w, int h, Texture selectText)
    {
        GUI.Label(new Rect(w, h, 25, 25), selectText);
        GUI.Label(new Rect(w + 25, h, 70, 25), "Select");
    }

    /// <summary>
    /// The 70-pixel offset places Back to the right of the Select prompt drawn at the same w.
    /// </summary>
    protected virtual void GuiShowBackBtn(int w, int h, Texture backTex)
    {
        GUI.Label(new Rect(w + 70, h, 25, 25), backTex);
        GUI.Label(new Rect(w + 95, h, 50, 25), "Back");
    }

    protected virtual void GuiShowButtons(int w, int h, Texture selectTex, Texture backTex)
    {
        GuiShowSelectBtn(w, h, selectTex);
        GuiShowBackBtn(w, h, backTex);
    }
}
