/*
 * Buffers button presses between updates. ButtonDown only marks a pending array, and Update merges
 * the pending presses into the readable array and then empties the pending array. IsButtonDown
 * reads the merged state, which stays set until ResetButtons. A caller that resets before each
 * Update therefore sees only the presses made since the previous Update.
 */
using UnityEngine;

/// <summary>
/// Buttons represent a generic enum representing button commands
/// </summary>
public class Buttons
{
    public enum eButtonID
    {
        /// <summary>
        /// Starting at -1 lets the real buttons count from 0 and index the arrays directly, so
        /// ke_Count is 11.
        /// </summary>
        ke_None = -1,
        ke_A,
        ke_B,
        ke_C,
        ke_D,
        ke_Pause,
        ke_CycleControlScheme,
        ke_DisableAI,
        ke_Back,
        ke_Next,
        ke_RestartLevel,
        ke_CycleMusic,
        ke_Count
    }

    /// <summary>
    /// The button arrays contain a flag for each button ID
    /// </summary>
    private bool[] mtb_ReceivedButtons;
    private bool[] mtb_Buttons;

    public Buttons()
    {
        mtb_Buttons = new bool[(int)eButtonID.ke_Count];
        mtb_ReceivedButtons = new bool[(int)eButtonID.ke_Count];
    }

    public void Update()
    {
        for( int i = 0 ; i < (int)eButtonID.ke_Count ; ++i )
        {
            // The OR keeps a press already merged in, so only ResetButtons can clear it.
            mtb_Buttons[i] |= mtb_ReceivedButtons[i];
            mtb_ReceivedButtons[i] = false;
        }
    }

    public void ResetButtons()
    {
        for( int i = 0 ; i < (int)eButtonID.ke_Count ; ++i )
        {
            mtb_Buttons[i] = false;
        }
    }

    public void ButtonDown( eButtonID ae_Button )
    {
        // ke_None is skipped because its index, -1, is outside the arrays.
        if( ae_Button != eButtonID.ke_None )
        {
            mtb_ReceivedButtons[(int)ae_Button] = true;
        }
    }

    public bool IsButtonDown( eButtonID ae_Button )
    {
        return mtb_Buttons[(int)ae_Button];
    }

}
