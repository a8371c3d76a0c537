/*
 * AI difficulty levels: Easy 0, Medium 1, Hard 2.
 */
namespace Game
{
    public enum eAiDifficulty
    {
        Easy,
        Medium,
        Hard
    }
}
