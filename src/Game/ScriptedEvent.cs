/*
 * Scripted-move action: the constructor sets the movement target from the given point, and the
 * action reports its type.
 */
using GameFramework;
using UnityEngine;

namespace Game
{
	public class ScriptedEvent : FielderAction
	{
		public ScriptedEvent(Fielder fielder, Vector3 target, float delay)
			: base(fielder, null)
		{
			ActionTarget = target;
		}
		
		public override eActionType ActionType
		{
			get { return eActionType.ScriptedEvent; }
		}
	}
}
