namespace Game
{
	#region Using Directives

	using GameFramework;
	using UnityEngine;

	#endregion

	/// <summary>
	/// This EmptyAction will do nothing
	/// </summary>
	public class EmptyAction : ActionBase
	{
		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public EmptyAction(RBIAgent agent)
			: base(agent, null, eDefensePosition.ke_None, null)
		{
		}

		#endregion
	}
}
