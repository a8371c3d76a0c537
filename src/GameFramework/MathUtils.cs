namespace GameFramework
{
    public static class MathUtils
    {
        /// <summary>
        /// Box-Muller transform: turns two uniform numbers in (0, 1] into one normally distributed
        /// number with the given mean and standard deviation.
        /// </summary>
        public static float BoxMuller(float u0, float u1, float mean, float standardDeviation)
        {
            // A zero would make the logarithm infinite.
            double u = System.Math.Max(u0, float.Epsilon);
            double normal = System.Math.Sqrt(-2.0 * System.Math.Log(u)) * System.Math.Cos(2.0 * System.Math.PI * u1);
            return mean + (float)normal * standardDeviation;
        }
    }
}
