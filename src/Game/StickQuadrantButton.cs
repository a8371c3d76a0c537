/*
 * Treats one stick quadrant as a virtual button. Execute samples the quadrant and keeps the
 * previous sample, and the properties compare the two samples to report held, just pressed and
 * just released. Execute must run once per frame before the properties are read.
 */
using UnityEngine;

using GameFramework;

namespace Game
{
    public class StickQuadrantButton
    {
        private Device                      _device;
        private InputUtils.eInputQuadrant   _prevQuadrant;
        private InputUtils.eInputQuadrant   _currentQuadrant;
        private InputUtils.eInputQuadrant   _quadrant;

        public StickQuadrantButton(Device device, InputUtils.eInputQuadrant quadrant)
        {
            this._device = device;
            this._quadrant = quadrant;
            // Seeding the current sample here gives the first Execute a real previous value, so a
            // stick already held at construction does not read as just pressed.
            this._currentQuadrant = InputUtils.GetInputQuadrant((int)this._device, false, false, false, false);
        }

        public void Execute(bool bypassForDebugMenu = false)
        {
            this._prevQuadrant = this._currentQuadrant;
            this._currentQuadrant = InputUtils.GetInputQuadrant((int)this._device, false, false, true, false);
        }

        public bool Pressed
        {
            get
            {
                return this._currentQuadrant == this._quadrant;
            }
        }

        public bool JustPressed
        {
            get
            {
                return this.Pressed && this._prevQuadrant != this._quadrant;
            }
        }

        public bool JustReleased
        {
            get
            {
                return !this.Pressed && this._prevQuadrant == this._quadrant;
            }
        }
    }
}
