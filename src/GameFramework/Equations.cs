namespace GameFramework
{
    /// <summary>
    /// Easing curves: t is the elapsed time, b the start value, c the change and d the duration.
    /// </summary>
    public static class Equations
    {
        public static float EaseNone(float t, float b, float c, float d)
        {
            return c * t / d + b;
        }

        public static float EaseInOutQuad(float t, float b, float c, float d)
        {
            t /= d / 2.0f;
            if (t < 1.0f)
            {
                return c / 2.0f * t * t + b;
            }
            t -= 1.0f;
            return -c / 2.0f * (t * (t - 2.0f) - 1.0f) + b;
        }
    }
}
