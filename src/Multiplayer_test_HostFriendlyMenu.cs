/*
 * Waiting screen shown while hosting a friendly match. Select and the stick do nothing, and Back
 * returns to the friendly menu.
 */
using UnityEngine;

public class Multiplayer_test_HostFriendlyMenu : Multiplayer_test_BaseMenu
{
    public override void OnBackBtn()
    {
        OnTransitionTo(typeof(Multiplayer_test_FriendlyMenu));
    }

    public override void OnGui(Texture selectTex, Texture backTex)
    {
        GUI.Label(new Rect(W, H - 25, 200, 50), "Hosting a friendly match\nWaiting for incoming connections");
        GuiShowButtons(W, H + 30, selectTex, backTex);
    }
}
