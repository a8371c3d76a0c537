using UnityEngine;

namespace GameFramework
{
    /// <summary>
    /// Debug drawing through Debug.DrawLine.
    /// </summary>
    public static class DebugTools
    {
        /// <summary>
        /// A horizontal circle made of resolution segments.
        /// </summary>
        public static void DrawCircle(Vector3 center, float radius, int resolution, Color color)
        {
            float step = 2.0f * Mathf.PI / resolution;
            Vector3 previous = center + new Vector3(radius, 0.0f, 0.0f);
            for (int i = 1; i <= resolution; ++i)
            {
                Vector3 next = center + new Vector3(Mathf.Cos(step * i) * radius, 0.0f, Mathf.Sin(step * i) * radius);
                Debug.DrawLine(previous, next, color);
                previous = next;
            }
        }

        /// <summary>
        /// Three crossing lines of one metre at the position.
        /// </summary>
        public static void DrawDebugMarkerAtPosition(Vector3 position, Color color)
        {
            const float kHalfSize = 0.5f;
            Debug.DrawLine(position - Vector3.right * kHalfSize, position + Vector3.right * kHalfSize, color);
            Debug.DrawLine(position - Vector3.up * kHalfSize, position + Vector3.up * kHalfSize, color);
            Debug.DrawLine(position - Vector3.forward * kHalfSize, position + Vector3.forward * kHalfSize, color);
        }
    }
}
