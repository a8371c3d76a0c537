/*
 * Gives each controller prompt its own bit, from the A button at bit 0 to D-pad left-right at bit
 * 21. The Flags enum can therefore OR several prompts into one value; for example, eA_Button |
 * eB_Button is 3.
 */
using System;

namespace Game
{
    [Flags]
    public enum PromptType
    {
        eA_Button = 1 << 0,
        eB_Button = 1 << 1,
        eX_Button = 1 << 2,
        eY_Button = 1 << 3,
        eLB_Button = 1 << 4,
        eRB_Button = 1 << 5,
        eStart_Button = 1 << 6,
        eLT_Button = 1 << 7,
        eRT_Button = 1 << 8,
        eLR_Button = 1 << 9,
        eThumbstick = 1 << 10,
        eThumbstick_Left = 1 << 11,
        eThumbstick_Right = 1 << 12,
        eThumbstick_Up = 1 << 13,
        eThumbstick_Down = 1 << 14,
        eThumbstick_LeftRight = 1 << 15,
        eDPad = 1 << 16,
        eDPad_Left = 1 << 17,
        eDPad_Right = 1 << 18,
        eDPad_Up = 1 << 19,
        eDPad_Down = 1 << 20,
        eDPad_LeftRight = 1 << 21
    }
}
