using System;
using GameFramework;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The game's input mapping. Every logical input has one name per device: the input's name
    /// followed by the device suffix, e.g. "AnalogHorizontal_C0" or "UI_Select_C1" (the suffixes
    /// NetworkInput swaps). Buttons and axes are read from InputManagerAbstractionLayer under
    /// these names.
    /// </summary>
    public static class InputUtils
    {
        public enum eInput
        {
            UI_Select,
            UI_Back,
            UI_Action1,
            UI_Action2,
            UI_LeftBumper,
            UI_RightBumper,
            UI_Start,
            UI_LeftTrigger,
            UI_RightTrigger,
            AnalogHorizontal,
            AnalogVertical,
            DPad_Horizontal,
            DPad_Vertical,
            RightAnalogHorizontal,
            RightAnalogVertical,
            LeftTrigger,
            RightTrigger,
            Batting_Swing,
            Batting_Bunt,
            Pitching_Pitch,
            Pitching_PickOff,
            Fielding_Throw,
            Fielding_Switch,
            Running_Advance,
            Running_Return,
            Count
        }

        /// <summary>
        /// Stick direction split in four; None is the centred stick, Invalid means no reading.
        /// </summary>
        public enum eInputQuadrant
        {
            Invalid = -1,
            None,
            Up,
            Right,
            Down,
            Left
        }

        /// <summary>
        /// Suffix per device number, as used by NetworkInput.
        /// </summary>
        private const int kDeviceCount = 8;
        private const string kDeviceSuffixFormat = "_C{0}";

        /// <summary>
        /// A stick pushed less than this reads as centred.
        /// </summary>
        private const float kQuadrantDeadZone = 0.5f;
        private const float kQuadrantFullPushDeadZone = 0.9f;

        private static string[,] _inputNames;

        /// <summary>
        /// Builds the name table once; later calls do nothing.
        /// </summary>
        public static void Initialize()
        {
            if (_inputNames != null)
            {
                return;
            }

            string[,] names = new string[(int)eInput.Count, kDeviceCount];
            for (int input = 0; input < (int)eInput.Count; ++input)
            {
                for (int device = 0; device < kDeviceCount; ++device)
                {
                    names[input, device] = ((eInput)input).ToString() + string.Format(kDeviceSuffixFormat, device);
                }
            }
            _inputNames = names;
        }

        /// <summary>
        /// Name of the input for the first local controller.
        /// </summary>
        public static string GetInputName(eInput input)
        {
            return GetInputName(input, (int)Device.UnityInputDevice1);
        }

        public static string GetInputName(eInput input, int device)
        {
            Initialize();
            if (device >= 0 && device < kDeviceCount && input >= 0 && input < eInput.Count)
            {
                return _inputNames[(int)input, device];
            }
            return input.ToString() + string.Format(kDeviceSuffixFormat, device);
        }

        /// <summary>
        /// Left stick (and D-pad unless analogOnly) as a vector, x to the right and y up.
        /// useAcceleration adds the device tilt and tiltOnly keeps the tilt alone; clampToUnitCircle
        /// caps the length at 1; invertVertical flips y.
        /// </summary>
        public static Vector2 GetInputDirection(int device, bool analogOnly = false, bool useAcceleration = false, bool tiltOnly = false,
                                                bool bypassForDebugMenu = false, bool clampToUnitCircle = false, bool invertVertical = false)
        {
            InputManagerAbstractionLayer input = InputManagerAbstractionLayer.Instance;
            Vector2 direction = Vector2.zero;

            if (!(useAcceleration && tiltOnly))
            {
                direction.x = input.GetAxis(GetInputName(eInput.AnalogHorizontal, device), bypassForDebugMenu);
                direction.y = input.GetAxis(GetInputName(eInput.AnalogVertical, device), bypassForDebugMenu);

                if (!analogOnly)
                {
                    direction.x += input.GetAxis(GetInputName(eInput.DPad_Horizontal, device), bypassForDebugMenu);
                    direction.y += input.GetAxis(GetInputName(eInput.DPad_Vertical, device), bypassForDebugMenu);
                }
            }

            if (useAcceleration)
            {
                Vector3 tilt = input.acceleration;
                direction.x += tilt.x;
                direction.y += tilt.y;
            }

            if (invertVertical)
            {
                direction.y = -direction.y;
            }

            if (clampToUnitCircle && direction.sqrMagnitude > 1.0f)
            {
                direction.Normalize();
            }

            return direction;
        }

        /// <summary>
        /// Right stick as a vector, x to the right and y up.
        /// </summary>
        public static Vector2 GetRightStickDirection(int device)
        {
            InputManagerAbstractionLayer input = InputManagerAbstractionLayer.Instance;
            return new Vector2(input.GetAxis(GetInputName(eInput.RightAnalogHorizontal, device)),
                               input.GetAxis(GetInputName(eInput.RightAnalogVertical, device)));
        }

        /// <summary>
        /// The stick's dominant direction; a stick inside the dead zone gives None. fullPushOnly
        /// raises the dead zone so that only a stick pushed to the edge counts.
        /// </summary>
        public static eInputQuadrant GetInputQuadrant(int device, bool analogOnly = false, bool dpadOnly = false, bool bypassForDebugMenu = false,
                                                      bool fullPushOnly = false)
        {
            InputManagerAbstractionLayer input = InputManagerAbstractionLayer.Instance;
            Vector2 direction = Vector2.zero;

            if (!dpadOnly)
            {
                direction.x = input.GetAxis(GetInputName(eInput.AnalogHorizontal, device), bypassForDebugMenu);
                direction.y = input.GetAxis(GetInputName(eInput.AnalogVertical, device), bypassForDebugMenu);
            }

            if (!analogOnly)
            {
                direction.x += input.GetAxis(GetInputName(eInput.DPad_Horizontal, device), bypassForDebugMenu);
                direction.y += input.GetAxis(GetInputName(eInput.DPad_Vertical, device), bypassForDebugMenu);
            }

            float deadZone = fullPushOnly ? kQuadrantFullPushDeadZone : kQuadrantDeadZone;
            if (direction.magnitude < deadZone)
            {
                return eInputQuadrant.None;
            }

            if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y))
            {
                return direction.x > 0.0f ? eInputQuadrant.Right : eInputQuadrant.Left;
            }

            return direction.y > 0.0f ? eInputQuadrant.Up : eInputQuadrant.Down;
        }

        /// <summary>
        /// The base the stick points at on a diamond seen from home plate: right is first base, up
        /// second, left third and down home plate (ke_None when home is not allowed or the stick is
        /// centred).
        /// </summary>
        public static eThrowLocation GetTargetBaseFromQuandrant(int device, bool analogOnly = false, bool allowHomePlate = true)
        {
            switch (GetInputQuadrant(device, analogOnly))
            {
                case eInputQuadrant.Right:
                    return eThrowLocation.ke_FirstBase;
                case eInputQuadrant.Up:
                    return eThrowLocation.ke_SecondBase;
                case eInputQuadrant.Left:
                    return eThrowLocation.ke_ThirdBase;
                case eInputQuadrant.Down:
                    return allowHomePlate ? eThrowLocation.ke_HomePlate : eThrowLocation.ke_None;
                default:
                    return eThrowLocation.ke_None;
            }
        }

        /// <summary>
        /// Turns a stick direction into a unit direction on the ground plane as seen from the
        /// camera: up is the camera's forward, right its right. A centred stick gives zero.
        /// </summary>
        public static Vector3 InputDirectionToWorldDirection(Vector2 inputDirection, Camera camera)
        {
            if (inputDirection.sqrMagnitude <= 0.0f)
            {
                return Vector3.zero;
            }

            Vector3 forward = camera != null ? camera.transform.forward : Vector3.forward;
            Vector3 right = camera != null ? camera.transform.right : Vector3.right;
            forward.y = 0.0f;
            right.y = 0.0f;
            forward.Normalize();
            right.Normalize();

            Vector3 world = right * inputDirection.x + forward * inputDirection.y;
            return world.normalized;
        }
    }
}
