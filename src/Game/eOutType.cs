/*
 * Kinds of out, where None is -1 and StrikeOut is 0.
 */
namespace Game
{
    public enum eOutType
    {
        None = -1,
        StrikeOut,
        FlyOut,
        InfieldFlyOut,
        ForceOut,
        TagOut
    }
}
