/*
 * Defines the batting stance, base and simulation-level enums, each ending in a count member one
 * past its last real value.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

namespace Game
{
    #region Enumerations
	
    public enum eBattingStance
    {
        Closed,
        Squared,
        Open,
        ExtremeOpen,
        Count
    }

    /// <summary>
    /// ke_None is -1, so ke_FirstBase is 0 and ke_Count, 4, spans all four bases including home
    /// plate.
    /// </summary>
    public enum eBaseType
    {
        ke_None = -1,
        ke_FirstBase,
        ke_SecondBase,
        ke_ThirdBase,
        ke_HomePlate,
        ke_Count
    }

    /// <summary>
    /// Enum type to cache the simulation level of the game.
    /// </summary>
    public enum SimulationLevel
    {
        Game,
        Inning,
        AtBat,
        Pitch,
        Count
    }

    #endregion
}
