using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Container for information about objects that need to be instantiated.
	/// </summary>
	public class CreationInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Game.CreationInfo"/> class.
		/// </summary>
		/// <param name="type">Type of object.</param>
		/// <param name="quantity">Number of object instances to create.</param>
		/// <param name="isMine">If set to <c>true</c> is mine.</param>
		public CreationInfo(System.Type type, int quantity, bool isMine)
		{
			// Quantity is the target count; creation finishes when CreatedObjects reaches it,
			// whether objects are added locally or by network callbacks.
			Type = type;
			Quantity = quantity;
			IsMine = isMine;
			IsCreated = false;
			IsMultiplayerAborted = false;
			// Starts empty and fills as instances appear, so Count tells the creation coroutine
			// how many are still outstanding.
			CreatedObjects = new List<MonoBehaviour>(Quantity);
		}

		/// <summary>
		/// Gets the created objects of the given type.
		/// </summary>
		/// <returns>The created objects of type T.</returns>
		public List<T> GetCreatedObjects<T>() where T : MonoBehaviour
		{
			// Every stored object is cast to T directly, so asking for a type the objects don't
			// derive from throws an invalid cast exception.
			List<T> castedList = new List<T>(Quantity);
			foreach (MonoBehaviour obj in CreatedObjects)
			{
				castedList.Add((T)obj);
			}

			return castedList;
		}

		/// <summary>
		/// Gets the type of object.
		/// </summary>
		public System.Type Type { get; private set; }

		/// <summary>
		/// Gets the list of created objects.
		/// </summary>
		public List<MonoBehaviour> CreatedObjects { get; private set; }

		/// <summary>
		/// Gets the number of instances to create.
		/// </summary>
		public int Quantity { get; private set; }

		/// <summary>
		/// If this is a network object, indicates if this object was all ready created, and doesn't need to be
		/// created again.
		/// </summary>
		public bool IsNetworkObject { get; private set; }

		/// <summary>
		/// If this is a network object, inidicates if this object was created by this controller.
		/// </summary>
		public bool IsMine { get; private set; }

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Game.CreationInfo.IsCreated"/> is created.
		/// </summary>
		public bool IsCreated { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Game.CreationInfo.IsMultiplayerAborted"/> is multiplayer aborted.
		/// </summary>
		public bool IsMultiplayerAborted { get; set; }
	};
}
