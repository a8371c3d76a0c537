/*
 * Gives how many uniforms a team has: one for an all-star team, five otherwise.
 */
namespace Game
{
    static class eUniformExtension
    {
        static private int kUniformLengthStandard = 5;
        static private int kUniformLengthAllStar = 1;

        static public int GetLength(bool isAllStar)
        {
            if (isAllStar)
            {
                return kUniformLengthAllStar;
            }

            return kUniformLengthStandard; 
        }
    }
}
