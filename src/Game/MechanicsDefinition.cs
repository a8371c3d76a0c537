/*
 * Enums shared by the mechanics: the statuses BaseMechanic moves between, and the type tags
 * MechanicsHandler uses to find a mechanic.
 */
using UnityEngine;

namespace Game
{
   public class MechanicsDefinition
   {
      #region Enums

      public enum MechanicStatus : int
      {
         /// <summary>
         /// Zero, so a new mechanic's status field starts here.
         /// </summary>
         eMechanic_NotCreated = 0,
         eMechanic_Activated,
         eMechanic_Deactivated,
         eMechanic_WaitingToBeRemoved
      }

      public enum MechanicType : int
      {
         eMechanic_NoType = 0,
         eMechanic_MoveToPositionAndOrientation, 
         eGameObject_Mechanic_Count
      }

      #endregion
   }
}
