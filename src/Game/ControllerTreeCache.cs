/*
 * Stores a serialized tree of animator state names, name hashes and transitions as nested
 * StateMachineCache objects under one root, beside a RuntimeAnimatorController reference. Every
 * lookup walks that tree depth first from _controllerCache. GetState returns the first state whose
 * hash matches. GetStateMatchCount counts states whose name starts with a prefix and keeps each
 * result per prefix. DebugPrint logs every machine and state. The root must be set, by
 * serialization or the ControllerCache setter, before any lookup, since each walk starts by
 * reading its States list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
  public class ControllerTreeCache : ScriptableObject
  {
    public RuntimeAnimatorController AnimController { get { return _animController; } }
    /// <summary>
    /// Replacing the root does not clear _cachedCount, so counts already stored for a prefix are
    /// still returned against the new tree.
    /// </summary>
    public StateMachineCache ControllerCache { set { _controllerCache = value; } }

    /// <summary>
    /// Prefix-to-count memo filled by GetStateMatchCount; it is private and has no SerializeField,
    /// so Unity does not serialize it and it starts empty for each new instance.
    /// </summary>
    private Dictionary<string, int> _cachedCount = new Dictionary<string, int>();

    [Serializable]
    public class TransitionCache
    {
      public TransitionCache( string name, float exitTime )
      {
        _name = name;
        _exitTime = exitTime;
      }

      public string Name { get { return _name; } }
      public float ExitTime { get { return _exitTime; } }

      [SerializeField]
      private string _name;
      [SerializeField]
      private float _exitTime;
    }

    [Serializable]
    public class StateCache
    {
      public StateCache( string name, int nameHash )
      {
        _name = name;
        _nameHash = nameHash;
        _transitions = new List<TransitionCache>();
      }

      public string Name { get { return _name; } }
      public int NameHash { get { return _nameHash; } }
      public List<TransitionCache> Transitions { get { return _transitions; } }

      [SerializeField]
      private string _name;
      [SerializeField]
      private int _nameHash;
      [SerializeField]
      private List<TransitionCache> _transitions;
    }

    [Serializable]
    public class StateMachineCache
    {
      public StateMachineCache()
      {
        _states = new List<StateCache>();
        _stateMachines = new List<StateMachineCache>();
      }

      public string Name
      {
        get { return _name; }
        set { _name = value; }
      }

      public List<StateCache> States { get { return _states; } }
      public List<StateMachineCache> StateMachines { get { return _stateMachines; } }

      [SerializeField]
      private string _name;
      [SerializeField]
      private List<StateCache> _states;
      [SerializeField]
      private List<StateMachineCache> _stateMachines;
    }

    public StateCache GetState( int stateHash )
    {
      return GetState( _controllerCache, stateHash );
    }

    /// <summary>
    /// Checks this machine's own states before descending into sub-machines, in list order, so if
    /// two states share a hash the one found first in that order is returned; null means no machine
    /// anywhere holds the hash.
    /// </summary>
    private StateCache GetState( StateMachineCache smc, int stateHash )
    {
      //check to see if this state is here
      foreach( ControllerTreeCache.StateCache state in smc.States )
      {
        if( state.NameHash == stateHash )
        {
          return state;
        }
      }

      //if it is not here check the sub-state machines
      foreach( ControllerTreeCache.StateMachineCache stateMachine in smc.StateMachines )
      {
        StateCache ret = GetState( stateMachine, stateHash );
        if( ret != null )
        {
          return ret;
        }
      }

      return null;
    }

    /// <summary>
    /// Example: for prefix "Catch", with two matching states in the root and one in a sub-machine,
    /// the walk yields 3, which is stored; later calls with "Catch" return 3 without walking. A
    /// null prefix makes TryGetValue throw.
    /// </summary>
    public int GetStateMatchCount( string match )
    {
      int count = 0;
      if( !_cachedCount.TryGetValue( match, out count ) )
      {
        GetMatchCount( _controllerCache, match, ref count );

        _cachedCount.Add( match, count );
      }
      return count; ;
    }

    private void GetMatchCount( StateMachineCache smc, string match, ref int count )
    {
      //check to see if this state is here
      foreach( ControllerTreeCache.StateCache state in smc.States )
      {
        // StartsWith(string) compares with the current culture and is case-sensitive, so "catch"
        // does not match a state named "Catch_High".
        if( state.Name.StartsWith( match ) )
        {
          count++;
        }
      }

      //if it is not here check the sub-state machines
      foreach( ControllerTreeCache.StateMachineCache stateMachine in smc.StateMachines )
      {
        GetMatchCount( stateMachine, match, ref count );
      }
    }

    public void DebugPrint()
    {
      PrintSM( _controllerCache );
    }

    /// <summary>
    /// Logs the machine name, then its own states, then recurses, so the output lists each machine
    /// before its sub-machines.
    /// </summary>
    private void PrintSM( StateMachineCache smc )
    {
      Debug.Log( "StateMachine: " + smc.Name );
      //check to see if this state is here
      foreach( ControllerTreeCache.StateCache state in smc.States )
      {
        Debug.Log( "State: " + state.Name );
      }

      //if it is not here check the sub-state machines
      foreach( ControllerTreeCache.StateMachineCache stateMachine in smc.StateMachines )
      {
        PrintSM( stateMachine );
      }
    }

    #region Unity Data Members
    [SerializeField]
    private RuntimeAnimatorController _animController;
    [SerializeField]
    private StateMachineCache _controllerCache;
    #endregion
  }
}
