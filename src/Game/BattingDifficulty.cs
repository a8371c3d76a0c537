/*
 * Lists three human and three AI batting difficulties, valued 0 to 5.
 */
namespace Game
{
    public enum BattingDifficulty
    {
        Easy,
        Medium,
        Hard,
        AiEasy,
        AiMedium,
        AiHard
    }
}
