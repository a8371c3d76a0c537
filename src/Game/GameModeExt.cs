/*
 * Tells whether a game mode is played online: ranked or friendly.
 */
namespace Game
{
    public static class GameModeExt
    {
        public static bool IsOnline(this eGameMode gameMode)
        {
            return gameMode == eGameMode.Ranked || gameMode == eGameMode.Friendly;
        }
    }
}
