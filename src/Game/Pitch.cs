/*
 * Pitching action that only reports its type. Its AI step is empty, so no base movement runs for
 * it.
 */
using GameFramework;

namespace Game
{
	public class Pitch : FielderAction
	{
		public Pitch(Fielder fielder)
			: base(fielder, null)
		{
		}

		public override eActionType ActionType
		{
			get { return eActionType.Pitch; }
		}

		protected override void ExecuteAI_Impl(float deltaTime)
		{
		}
	}
}
