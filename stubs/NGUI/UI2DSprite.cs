// Stand-in for NGUI 3.x's UI2DSprite (the UI library): a widget showing a Unity sprite; only the type
// is named by the game.
public class UI2DSprite : UIWidget
{
}
