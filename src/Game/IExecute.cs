/*
 * Declares a per-frame driver that raises pre-logic, logic and camera events with the frame's
 * delta time. It also offers pause control, a time reset and a registration check.
 */
using System;

using UnityEngine;

namespace Game 
{
    public delegate void OnExecute( float deltaTime );

    public interface IExecute
    {
        event OnExecute OnPreLogic;
        event OnExecute OnLogic;
        event OnExecute OnCamera;
        event Action<bool, bool> OnPauseChanged;

        void SetPause( bool pause );
        void ResetTime();
        void ValidateRegistration( int maxRegistration );
    }
}
