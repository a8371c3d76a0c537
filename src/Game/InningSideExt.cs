/*
 * Gives the localized label for the top or bottom half of an inning; any other value gives an
 * empty string.
 */
namespace Game
{
    public static class InningSideExt
    {
        public static string AsString(this InningSide inningSide)
        {
            switch (inningSide)
            {
                case InningSide.Top:
                return UILocalization.kTop;
                case InningSide.Bottom:
                return UILocalization.kBottom;
            }

            return string.Empty;
        }
    }
}
