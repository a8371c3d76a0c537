/*
 * Mechanic that owns a list of other mechanics and passes calls on to them. Execute runs only
 * entries whose status is Activated, while activation and gizmo calls reach every entry. Lookups
 * scan the list in insertion order and return the first mechanic of the requested type, or null.
 */
using System.Collections.Generic;

namespace Game
{
	public class MechanicsHandler : BaseMechanic
	{
		private List<BaseMechanic> MechanicsList;

		public MechanicsHandler()
		{
			MechanicsList = new List<BaseMechanic>();
		}

		public override void Execute(float deltaTime)
		{
			// Adding to MechanicsList from inside a mechanic's Execute would modify the list
			// during this foreach and throw.
			foreach (BaseMechanic mechanic in MechanicsList)
			{
				if (mechanic.Status == MechanicsDefinition.MechanicStatus.eMechanic_Activated)
				{
					mechanic.Execute(deltaTime);
				}
			}
		}

		public void AddMechanic(BaseMechanic mechanic)
		{
			MechanicsList.Add(mechanic);
		}

		public void ActivateMechanic(MechanicsDefinition.MechanicType type, bool activate)
		{
			BaseMechanic mech = GetMechanic(type);
			
			if(mech != null)
				mech.Activate(activate);
	}

		public void ActivateAllMechanics(bool activate)
		{
			foreach (var mech in MechanicsList)
			{
				mech.Activate(activate);
			}
		}

      public void DoDrawGizmosOnAllMechanics()
      {
         foreach (var mech in MechanicsList)
         {
            mech.DoDrawGizmos();
         }
      }

		public BaseMechanic GetMechanic(MechanicsDefinition.MechanicType type)
		{
			foreach (BaseMechanic mechanic in MechanicsList)
			{
				// With duplicate types, only the earliest added mechanic is ever found.
				if (mechanic.Type == type)
				{
					return mechanic;
				}
			}
			return null;
		}

		public MechanicMoveToPositionAndOrientation GetMechanicMoveToPositionAndOrientation()
		{
			foreach (BaseMechanic mechanic in MechanicsList)
			{
                if (mechanic.Type == MechanicsDefinition.MechanicType.eMechanic_MoveToPositionAndOrientation)
				{
					// The as cast yields null if the mechanic with this type is some other class.
					return mechanic as MechanicMoveToPositionAndOrientation;
				}
			}
			return null;
		}
	}
}
