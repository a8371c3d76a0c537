/*
 * Ways a batter reaches base, where None is -1 and Single is 0.
 */
namespace Game
{
    public enum eOffenseEvent
    {
        None = -1,
        Single,
        Double,
        Triple,
        HomeRun,
        GroundRuleDouble,
        Walk,
        HitByPitch
    }
}
