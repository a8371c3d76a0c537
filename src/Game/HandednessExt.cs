
/*
 * Gives the localized label for a player's handedness.
 */
namespace Game
{
    public static class HandednessExt
    {
        public static string GetHandednessString(this eHandedness hand)
        {
            switch (hand)
            {
                case eHandedness.Left:
                    return UILocalization.kPlayerLeftHand;
                case eHandedness.Right:
                    return UILocalization.kPlayerRightHand;
                case eHandedness.Switch:
                    return UILocalization.kPlayerSwitchHand;
                // Any value other than left, right or switch yields an empty string.
                default:
                    return string.Empty;
            }
        }
    }
}
