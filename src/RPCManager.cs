/*
 * Singleton gate for outgoing RPCs, plus counters driven from the inspector. SendRPC forwards to
 * the given NetworkView only while Enabled is true, and Update services two inspector flags.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RPCManager : ManagerSingleton<RPCManager>
{
    /// <summary>
    /// Off by default, so every SendRPC call is dropped until something sets this to true.
    /// </summary>
    public bool Enabled = false;
    [SerializeField]
    private int _totalRPCSent;
    [SerializeField]
    private int[] _totalRPCSentPerType;
    private Dictionary<string, int> _totalRPCSentPerName;
    [SerializeField]
    private bool _printRPCTotals = false;
    [SerializeField]
    private bool _reset = false;

    /// <summary>
    /// The counters are created here, so they exist before the first Update.
    /// </summary>
    protected override void Init()
    {
        base.Init();
        Reset();
    }

    private void Reset()
    {
        _totalRPCSent = 0;
        _totalRPCSentPerType = new int[7];
        _totalRPCSentPerName = new Dictionary<string, int>();
        _printRPCTotals = false;
        _reset = false;
    }

    public void SendRPC(NetworkView networkView, eRPCType type, string name, RPCMode mode, params object[] args)
    {
        if (Enabled)
        {
            networkView.RPC(name, mode, args);
        }
    }

    /// <summary>
    /// Each flag acts once per setting. _printRPCTotals is cleared before the totals are ranked,
    /// and setting _reset calls Reset, which clears both flags and recreates the counters.
    /// </summary>
    void Update()
    {
        if (_printRPCTotals)
        {
            _printRPCTotals = false;

            var sorted = from entry in _totalRPCSentPerName orderby entry.Value descending select entry;


            foreach (var rpc in sorted)
            {
            }
        }
        if (_reset)
        {
            Reset();
        }
    }
}
