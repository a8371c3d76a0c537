/*
 * Abstract base for per-frame behaviours that a MechanicsHandler runs. It holds a type tag and an
 * activation status. Activate goes through SetStatus, so the OnActivated and OnDeactivated hooks
 * fire only when the status really changes. Subclasses override Init, Execute and DoDrawGizmos,
 * whose base versions do nothing.
 */
using UnityEngine;

namespace Game
{
   public abstract class BaseMechanic
   {
      protected MechanicsDefinition.MechanicType _type;
      /// <summary>
      /// Starts at the enum's zero value, eMechanic_NotCreated, so the first Activate call of
      /// either kind counts as a change and fires its hook.
      /// </summary>
      protected MechanicsDefinition.MechanicStatus _status;

      protected BaseMechanic()
		{
		}

		public virtual void Init(Player player)
      {
      }

      public virtual void Execute(float deltaTime)
      {
      }

      public virtual void DoDrawGizmos()
      {
      }

      protected virtual void OnActivated()
      {
      }

      protected virtual void OnDeactivated()
      {
      }

      public MechanicsDefinition.MechanicType Type
      {
         get { return _type; }
      }

      public MechanicsDefinition.MechanicStatus Status
      {
         get { return _status; }
      }

      public bool IsActivate()
      {
         return _status == MechanicsDefinition.MechanicStatus.eMechanic_Activated;
      }

      private void SetStatus(MechanicsDefinition.MechanicStatus status)
      {
         // Calling Activate again with the current state is a no-op. The status is stored before
         // the hook runs, so an override that reads Status or IsActivate already sees the new
         // value.
         if (_status != status)
         {
            _status = status;
            if (status == MechanicsDefinition.MechanicStatus.eMechanic_Activated)
            {
               OnActivated();
            }
            else if (status == MechanicsDefinition.MechanicStatus.eMechanic_Deactivated)
            {
               OnDeactivated();
            }
         }
      }

      public void Activate(bool activate)
      {
         if(activate)
            SetStatus(MechanicsDefinition.MechanicStatus.eMechanic_Activated);
         else
            SetStatus(MechanicsDefinition.MechanicStatus.eMechanic_Deactivated);
      }

   }
}
