/*
 * Compares two floats within a tolerance; a difference equal to it passes.
 */
namespace GameFramework.Math
{
    public static class FloatExt
    {
        public static bool AreEqual(float a, float b, float tolerance)
        {
            return System.Math.Abs(a - b) <= tolerance;
        }
    }
}
