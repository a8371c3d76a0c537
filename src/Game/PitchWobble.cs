using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The side-to-side wobble of a pitch (a knuckleball's flutter): how far it swings and the
    /// distance the ball travels per swing. A zero wavelength means no wobble.
    /// </summary>
    [Serializable]
    public class PitchWobble
    {
        [SerializeField]
        private float _amplitude;

        [SerializeField]
        private float _wavelength;

        public static readonly PitchWobble NoWobble = new PitchWobble(0.0f, 0.0f);

        public PitchWobble()
        {
        }

        public PitchWobble(float amplitude, float wavelength)
        {
            _amplitude = amplitude;
            _wavelength = wavelength;
        }

        public float Amplitude
        {
            get { return _amplitude; }
        }

        public float Wavelength
        {
            get { return _wavelength; }
        }
    }
}
