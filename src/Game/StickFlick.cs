/*
 * Tracks which quadrant one device's stick points to and when it entered that quadrant, so callers
 * can ask whether the stick moved into a given quadrant within a recent time window. Update has to
 * run each frame to refresh the quadrant, and the setter records Time.time only when the quadrant
 * actually changes.
 */
using UnityEngine;

namespace Game
{
    public class StickFlick
    {
        private const float kInvalidTime = -1f;

        private int _device;

        private InputUtils.eInputQuadrant _quadrant;

        public StickFlick(int device)
        {
            this._device = device;
        }

        public float StartTime { get; private set; }

        public InputUtils.eInputQuadrant Quadrant
        {
            get { return this._quadrant; }
            private set
            {
                if (this._quadrant != value)
                {
                    this._quadrant = value;

                    if (value != InputUtils.eInputQuadrant.Invalid)
                        this.StartTime = Time.time;
                    else
                        this.StartTime = kInvalidTime;
                }
            }
        }

        public bool HasFlicked(float duration, InputUtils.eInputQuadrant quadrant)
        {
            // Example: the stick enters the quadrant at 10.0 and duration is 0.5, so the check
            // holds while Time.time < 10.5.
            return (this.StartTime != kInvalidTime) && (Time.time - duration < this.StartTime) && (this._quadrant == quadrant);
        }

        public void Update()
        {
            this.Quadrant =
                InputUtils.GetInputQuadrant(this._device, false, false, false, false);
        }
    }
}
