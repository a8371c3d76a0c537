/*
 * Display mode of the game window: Fullscreen (0) or Windowed (1).
 */
namespace Game
{
    public enum eWindowMode
    {
        Fullscreen,
        Windowed
    }
}
