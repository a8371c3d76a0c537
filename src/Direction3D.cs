/// <summary>
/// Bit flags for fourteen 3D directions: the eight Direction2D positions plus three backward and
/// three forward ones, combinable with bitwise OR.
/// </summary>
public enum Direction3D
{
    eNone = 0,
    eTopLeft       = (1 << 0),
    eTop           = (1 << 1),
    eTopRight      = (1 << 2),
    eLeft          = (1 << 3),
    eRight         = (1 << 4),
    eBottomLeft    = (1 << 5),
    eBottom        = (1 << 6),
    eBottomRight   = (1 << 7),
    eBackwardTop    = (1 << 8),
    eBackward       = (1 << 9),
    eBackwardBottom = (1 <<10),
    eForwardTop     = (1 << 11),
    eForward        = (1 << 12),
    eForwardBottom  = (1 << 13),

    /// <summary>
    /// (1 &lt;&lt; 14) - 1 = 16383, so all fourteen flags are set.
    /// </summary>
    eAll = (1 << 14) - 1
}
