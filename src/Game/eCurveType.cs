/*
 * None is explicitly 0, so a default value reads as None.
 */
namespace Game
{
    public enum eCurveType
    {
        None = 0,
        ThrowingSide,
        GloveSideLight,
        GloveSideHeavy
    }
}
