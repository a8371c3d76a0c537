namespace GameFramework
{
    /// <summary>
    /// a·x² + b·x + c. Solve finds the x giving a value y.
    /// </summary>
    public class QuadraticEquation
    {
        private float _a;
        private float _b;
        private float _c;

        public QuadraticEquation(float a, float b, float c)
        {
            _a = a;
            _b = b;
            _c = c;
        }

        /// <summary>
        /// Returns the number of real solutions of a·x² + b·x + c = y (0, 1 or 2), in ascending
        /// order; with one solution both outs hold it, with none both are 0. With a = 0 the
        /// equation is linear.
        /// </summary>
        public uint Solve(float y, out float solution1, out float solution2)
        {
            solution1 = 0.0f;
            solution2 = 0.0f;
            float c = _c - y;

            if (_a == 0.0f)
            {
                if (_b == 0.0f)
                {
                    return 0;
                }
                solution1 = -c / _b;
                solution2 = solution1;
                return 1;
            }

            double discriminant = (double)_b * _b - 4.0 * _a * c;
            if (discriminant < 0.0)
            {
                return 0;
            }
            if (discriminant == 0.0)
            {
                solution1 = -_b / (2.0f * _a);
                solution2 = solution1;
                return 1;
            }

            double root = System.Math.Sqrt(discriminant);
            float x1 = (float)((-_b - root) / (2.0 * _a));
            float x2 = (float)((-_b + root) / (2.0 * _a));
            solution1 = System.Math.Min(x1, x2);
            solution2 = System.Math.Max(x1, x2);
            return 2;
        }
    }
}
