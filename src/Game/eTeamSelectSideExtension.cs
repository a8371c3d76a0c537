/*
 * Extension on eTeamSelectSide that swaps Left and Right.
 */
namespace Game
{
    public static class eTeamSelectSideExtension
    {
        public static eTeamSelectSide GetOtherSide(this eTeamSelectSide side)
        {
            switch (side)
            {
                case eTeamSelectSide.Left:
                    return eTeamSelectSide.Right;
                case eTeamSelectSide.Right:
                    return eTeamSelectSide.Left;
                default:
                    // Any value other than Left or Right, including Count itself, returns Count as
                    // the no-opposite result.
                    return eTeamSelectSide.Count;
            }
        }
    }
}
