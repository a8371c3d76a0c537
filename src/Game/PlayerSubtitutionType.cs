/*
 * Substitution kinds valued 0 to 2: pitcher, batter, double pitcher.
 */
namespace Game
{
    public enum PlayerSubtitutionType
    {
        Pitcher,
        Batter,
        DoublePitcher
    }
}
