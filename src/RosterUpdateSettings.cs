/*
 * Asset that exposes the roster update settings as read-only properties. RosterUpdateTask replaces
 * a local archive when its format version differs from RosterFormatVersion, and
 * InternalServerAddress matters only when RosterServer is Internal.
 */
using UnityEngine;

public class RosterUpdateSettings : ScriptableObject 
{
    [SerializeField]
    int _rosterFormatVersion;
    [SerializeField]
    Game.eRosterServerType _rosterServerType;
    [SerializeField]
    Game.eServer _rosterServer;
    [SerializeField]
    int _rosterManualVersion = 2000 * 100;
    /// <summary>
    /// Host (and port) of the internal roster server, used when RosterServer is Internal.
    /// </summary>
    [SerializeField]
    string _internalServerAddress;
    
    public int RosterFormatVersion { get { return _rosterFormatVersion; } }
    public int RosterManualVersion { get { return _rosterManualVersion; } }
    public Game.eRosterServerType RosterServerType { get { return _rosterServerType; } }
    public Game.eServer RosterServer { get { return _rosterServer; } }
    public string InternalServerAddress { get { return _internalServerAddress; } }
}
