using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Class responsible for creating all player instances.
	/// </summary>
	public class PlayerFactory : ManagerSingleton<PlayerFactory>
	{
		#region Types

		/// <summary>
		/// Callback to invoke when instances have all been created.
		/// </summary>
		public delegate void InstancesCreated(Dictionary<System.Type, CreationInfo> creationData);

		/// <summary>
		/// Callback to invoke when instances have been destroyed.
		/// </summary>
		public delegate void InstancesDestroyed();

		/// <summary>
		/// Hack for the inspector to be able to expose a class that is derived from an ICustomType.
		/// </summary>
		[System.Serializable]
		private class PlatformDependantUmpire : PlatformDependentObject<Umpire> {}

		#endregion Types

		#region Private Members
		[SerializeField]
		private Base _basePrefab;

		[SerializeField]
		private BaseballBatDrop _baseballBatDropPrefab;

		[SerializeField]
		private Baseball _baseballPrefab;

		[SerializeField]
		private Runner _runnerPrefab;

		[SerializeField]
		private Fielder _fielderPrefab;

		[SerializeField]
		private PlatformDependantUmpire _umpirePrefab;

		[SerializeField]
		private NetworkInput _networkInputPrefab;

		[SerializeField]
		private PlatformDependentGameObject _playerModel;

		[SerializeField]
		private PlatformDependentGameObject _catcherHelmetModel;

		[SerializeField]
		private PlatformDependentGameObject[] _batterHelmetModel;

		[SerializeField]
		private PlatformDependentGameObject _fielderHelmetModel;

		[SerializeField]
		private PlatformDependentGameObject _chestPlateModel;

		[SerializeField]
		private Color32[] _skinTones;

		[SerializeField]
		private Color32[] _hairColors;

		[SerializeField]
		private Shader _battingViewShader;

		[SerializeField]
		private Shader _fieldingViewShader;

		[SerializeField]
		private Shader _iOSBattingViewShader;

		[SerializeField]
		private Shader _iOSFieldingViewShader;

		[SerializeField]
		private Texture2D[] _facialHairTextures;

		/// <summary>
		/// These three fields describe one creation batch at a time; a second CreateInstances call
		/// before completion replaces them.
		/// </summary>
		private Dictionary<System.Type, CreationInfo> _creationData;
		private Transform _parent;
		private ICollection<MonoBehaviour> _instancesToDestroy;
		/// <summary>
		/// Start as empty delegates so they can be invoked before anything is assigned; later runs
		/// clear them to null, which the null checks cover.
		/// </summary>
		private InstancesCreated _onInstancesCreated = delegate(Dictionary<System.Type, CreationInfo> data) {};
		private InstancesDestroyed _onInstancesDestroyed = delegate() {};
		#endregion Private Members

		#region Public Members

		#region Public SOs

		[SerializeField]
		private ControllerTreeCache _defAnimControllerCache;

		[SerializeField]
		private ControllerTreeCache _offAnimControllerCache;

		#endregion Public SOs
		
		/// <summary>
		/// Gets the player model.
		/// </summary>
		public GameObject PlayerModel
		{
			get { return _playerModel; }
		}
		/// <summary>
		/// Gets player skin tone based on a Skin Tone Enum.
		/// </summary>
		/// <returns>The get.</returns>
		/// <param name="tone">Tone.</param>
		public Color32 Get(eSkinTone tone)
		{
			// The enum value is used as an array index, so the inspector arrays must list an entry
			// for every enum member in enum order.
			return _skinTones[(int)tone];
		}

		/// <summary>
		/// Gets the players hair color based on a Hair Color Enum.
		/// </summary>
		/// <returns>The get.</returns>
		/// <param name="c">C.</param>
		public Color32 Get(eHairColor c)
		{
			return _hairColors[(int)c];
		}

		/// <summary>
		/// Return the batting eye view shader.
		/// </summary>
		public Shader BattingViewShader
		{
			get { return _battingViewShader; }
		}
		
		/// <summary>
		/// Return the fielding eye view shader.
		/// </summary>
		public Shader FieldingViewShader
		{
			get { return _fieldingViewShader; }
		}
		
		public Shader iOSBattingViewShader
		{
			get { return _iOSBattingViewShader; }
		}
		
		public Shader iOSFieldingViewShader
		{
			get { return _iOSFieldingViewShader; }
		}

		/// <summary>
		/// Gets the facial hair texture.
		/// </summary>
		/// <returns>The get.</returns>
		/// <param name="type">Type.</param>
		public Texture2D Get(eFacialHairType type)
		{
			return _facialHairTextures[(int)type];
		}

		/// <summary>
		/// Gets the default animation controller cache.
		/// </summary>
		public ControllerTreeCache DefAnimControllerCache
		{
			get { return _defAnimControllerCache; }
		}

		/// <summary>
		/// Gets the offense animation controller cache.
		/// </summary>
		public ControllerTreeCache OffAnimControllerCache
		{
			get { return _offAnimControllerCache; }
		}
		
		/// <summary>
		/// Gets a value indicating whether this instance is currently creating objects.
		/// </summary>
		public bool IsCreating { get; private set; }

		/// <summary>
		/// Gets a value indicating whether this instance is currently destroying objects.
		/// </summary>
		public bool IsDestroying { get; private set; }

		/// <summary>
		/// Gets a value indicating whether this instance is creating or destroying instances.
		/// </summary>
		public bool IsActive
		{
			get { return IsCreating || IsDestroying; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance is a multiplayer game.
		/// </summary>
		private bool IsMultiplayer
		{
			get { return ManagerSingleton<GlobalData>.Instance.GameSetup.IsMultiplayer; }
		}
		#endregion Public Members

		/// <summary>
		/// Initializes the instance.
		/// </summary>
		protected override void Init()
		{
			// nothing to initialize
		}

		/// <summary>
		/// Gets the prefab of the specified type.
		/// </summary>
		/// <returns>The prefab.</returns>
		/// <param name="prefabType">Prefab type.</param>
		private MonoBehaviour GetPrefab(System.Type prefabType)
		{
			if (prefabType == typeof(BaseballBatDrop))
			{
				return _baseballBatDropPrefab;
			}
			if (prefabType == typeof(Baseball))
			{
				return _baseballPrefab;
			}
			if (prefabType == typeof(Fielder))
			{
				return _fielderPrefab;
			}
			if (prefabType == typeof(Runner))
			{
				return _runnerPrefab;
			}
			if (prefabType == typeof(Umpire))
			{
				return _umpirePrefab;
			}
			if (prefabType == typeof(Base))
			{
				return _basePrefab;
			}

			return null;
		}

		public GameObject GetCatcherHelmetModel()
		{
			return _catcherHelmetModel;
		}
		
		public GameObject GetFielderHelmetModel()
		{
			return _fielderHelmetModel;
		}
		
		public int GetBatterHelmetModelIndex(bool isRightHanded)
		{
			// Index 1 holds the right-handed helmet and index 0 the left-handed one, so
			// _batterHelmetModel needs at least two entries.
			return isRightHanded ? 1 : 0;
		}
		
		public GameObject GetBatterHelmetModel(bool isRightHanded)
		{
			return _batterHelmetModel[ GetBatterHelmetModelIndex( isRightHanded ) ];
		}

		public GameObject GetChestPlateModel()
		{
			return _chestPlateModel;
		}

		#region Creation Methods

		/// <summary>
		/// Creates instances of MonoBehaviours based on the metadata of the parameters.
		/// </summary>
		/// <param name="parent">Name of parent gameObject in the scene to attach created components.</param>
		/// <param name="creationData">Metadata about instances to be created.</param>
		public void CreateInstances(Transform parent, Dictionary<System.Type, CreationInfo> creationData, InstancesCreated onInstancesCreated)
		{
			IsCreating = true;
			_creationData = creationData;
			_parent = parent;
			_onInstancesCreated = onInstancesCreated;

			// Nothing is instantiated until every client reaches this barrier, which keeps network
			// objects created in step across clients.
			MultiplayerManager.NewBarrier(MultiplayerManager.BarrierId.CreateInstances, OnCreateBarrier);
		}

		/// <summary>
		/// Method is triggered once everyone has reached the create barrier.
		/// </summary>
		/// <param name="data">Not used</param>
		private void OnCreateBarrier(object data)
		{
			// One coroutine runs per type; whichever finishes last sees every entry created and
			// fires OnCreationComplete.
			foreach (System.Type prefabType in _creationData.Keys)
			{
				StartCoroutine(CreateObjectsCoroutine(_creationData[prefabType]));
			}
		}

		/// <summary>
		/// Event is fired once all instances have been created.
		/// </summary>
		private void OnCreationComplete()
		{
			IsCreating = false;

			// Fields are cleared only after the callback runs, so the callback can still read
			// _creationData.
			if (_onInstancesCreated != null)
			{
				_onInstancesCreated(_creationData);
			}

			_creationData = null;
			_parent = null;
			_onInstancesCreated = null;
		}

		#endregion Creation Methods

		#region Destroy Methods

		/// <summary>
		/// Destroys the instances.
		/// </summary>
		/// <param name="instancesToDestroy">Instances to destroy.</param>
		/// <param name="onInstancesDestroyed">On instances destroyed.</param>
		public void DestroyInstances(ICollection<MonoBehaviour> instancesToDestroy, InstancesDestroyed onInstancesDestroyed)
		{
			IsDestroying = true;
			_instancesToDestroy = instancesToDestroy;
			_onInstancesDestroyed = onInstancesDestroyed;

			// With SkipBarrier set, destruction runs at once and locally, without waiting for
			// other clients.
			if (!ManagerSingleton<MultiplayerManager>.Instance.SkipBarrier)
			{
				MultiplayerManager.NewBarrier(MultiplayerManager.BarrierId.DestroyInstances, OnDestroyInstancesBarrier);
			}
			else
			{
				OnDestroyInstancesBarrier(null);
			}
		}

		/// <summary>
		/// Method is triggered once everyone has reached the create barrier.
		/// </summary>
		/// <param name="data">Not used</param>
		private void OnDestroyInstancesBarrier(object data)
		{
			// This only issues the destroys; completion is reported later through
			// OnInstanceDestroyed once the collection empties. An empty collection therefore never
			// triggers OnDestructionComplete.
			if (_instancesToDestroy != null)
			{
				foreach (MonoBehaviour instance in _instancesToDestroy)
				{
					DestroyObject(instance);
				}
			}
		}

		/// <summary>
		/// Fired when all instances have been destroyed.
		/// </summary>
		private void OnDestructionComplete()
		{
			IsDestroying = false;

			if (_onInstancesDestroyed != null)
			{
				_onInstancesDestroyed();
			}

			_instancesToDestroy = null;
			_onInstancesDestroyed = null;
		}

		#endregion Destroy Methods

		#region Helper Methods

		/// <summary>
		/// Element of a coroutine that will create the specified number of instances of a prefab.
		/// </summary>
		/// <returns>An enumerable iterator.</returns>
		/// <param name="creationInfo">The element that sets how many objects to create and which are its parameters</param>
		private IEnumerator CreateObjectsCoroutine(CreationInfo creationInfo)
		{
			for (int i = 0; i < creationInfo.Quantity; ++i)
			{
				InstantiateObject(creationInfo);
			}

			// Owned network instances reach CreatedObjects only through OnNetworkInstanceCreated,
			// so this waits frame by frame until all have arrived.
			while (creationInfo.CreatedObjects.Count < creationInfo.Quantity)
			{
				if (IsMultiplayer && !MultiplayerManager.IsConnected)
				{
					// We are no longer conencted.  Just exit this function.
					creationInfo.IsMultiplayerAborted = true;
					break;
				}

				yield return 0;
			}

			creationInfo.IsCreated = true;

			// A type with zero quantity is created immediately, but completion waits until every
			// other type is done too.
			foreach (CreationInfo otherCreationInfo in _creationData.Values)
			{
				if (!otherCreationInfo.IsCreated)
				{
					yield break;
				}
			}

			OnCreationComplete();
		}

		/// <summary>
		/// Instantiates the object.
		/// </summary>
		/// <param name="creationInfo">CreationInfo metadata about the instance being created.</param>
		private void InstantiateObject(CreationInfo creationInfo)
		{
			MonoBehaviour obj = null;
			MonoBehaviour prefab = GetPrefab(creationInfo.Type);

			// The prefab lookup returns null for unmapped types such as NetworkInput, so such a
			// type fails here.
			bool isNetworkObject = prefab.GetComponent<NetworkView>() != null;

			const float kActivePlayerDefaultScale = 1.2f;

			if (isNetworkObject && IsMultiplayer && MultiplayerManager.IsConnected)
			{
				// Objects owned by another client are not instantiated here; their copy comes over
				// the network and is registered in OnNetworkInstanceCreated.
				if (creationInfo.IsMine)
				{
					obj = Network.Instantiate(prefab, Vector3.zero, Quaternion.identity, 1) as MonoBehaviour;

					if (creationInfo.Type == typeof(Runner) || 
						creationInfo.Type == typeof(Fielder) || 
						creationInfo.Type == typeof(Player) ||
						creationInfo.Type == typeof(Umpire))
					{
						obj.gameObject.transform.localScale = new Vector3(kActivePlayerDefaultScale, kActivePlayerDefaultScale, kActivePlayerDefaultScale);
					}
				}
			}
			else
			{
				// Non-network objects, and all objects offline, are created locally and recorded
				// at once.
				obj = Instantiate(prefab) as MonoBehaviour;
				
				if (creationInfo.Type == typeof(Runner) || 
					creationInfo.Type == typeof(Fielder) || 
					creationInfo.Type == typeof(Player) ||
					creationInfo.Type == typeof(Umpire))
				{
					obj.gameObject.transform.localScale = new Vector3(kActivePlayerDefaultScale, kActivePlayerDefaultScale, kActivePlayerDefaultScale);
				}

				creationInfo.CreatedObjects.Add(obj);
			}

			if (obj != null)
			{
				Utilities.AttachObjectToTarget(obj.transform, _parent);
				// Placed far from the field at 1000 on every axis until game logic positions it.
				obj.transform.position = _kPlayerCreationPosition;
			}
		}

		private readonly static Vector3 _kPlayerCreationPosition = Vector3.one * 1000;

		/// <summary>
		/// Destroys the monobehaviour object.
		/// </summary>
		/// <param name="obj">The object to destroy.</param>
		private void DestroyObject(MonoBehaviour obj)
		{
			NetworkView networkView = obj.GetComponent<NetworkView>();

			// Remote-owned network objects are skipped here; the owning client removes them across
			// the network.
			if (networkView != null && IsMultiplayer && MultiplayerManager.IsConnected && !ManagerSingleton<MultiplayerManager>.Instance.SkipBarrier)
			{
				if (networkView.isMine)
				{
					Network.Destroy(obj.gameObject);	
				}
			}
			else
			{
				Destroy(obj.gameObject);	
			}
		}

		/// <summary>
		/// Instances the created.
		/// </summary>
		/// <typeparam name="T">Unknown type but derived from MonoBehaviour.</typeparam>
		/// <param name="networkInstance">Network instance.</param>
		public void OnNetworkInstanceCreated<T>(T networkInstance) where T : MonoBehaviour
		{
			Utilities.AttachObjectToTarget(networkInstance.transform, _parent);

			// Throws if T has no entry in the current batch or no batch is active.
			_creationData[typeof(T)].CreatedObjects.Add(networkInstance);

			const float kActivePlayerDefaultScale = 1.2f;

			// Unlike local instantiation, umpires are not rescaled on this path.
			if (_creationData[typeof(T)].Type == typeof(Runner) || 
				_creationData[typeof(T)].Type == typeof(Fielder) || 
				_creationData[typeof(T)].Type == typeof(Player))
			{
				networkInstance.gameObject.transform.localScale = new Vector3(kActivePlayerDefaultScale, kActivePlayerDefaultScale, kActivePlayerDefaultScale);
			}

			Vector3 runnerDefaultPos = Vector3.zero;
			if (networkInstance.GetType() == typeof(Runner))
			{
				// Runners are parked at -1000 on local z so they stay off the field until placed.
				runnerDefaultPos = new Vector3(0, 0, -1000);
			}

			networkInstance.transform.localPosition = runnerDefaultPos;
		}

		/// <summary>
		/// Remove references to the destroyed instance.
		/// </summary>
		/// <param name="instance">Destroyed instance.</param>
		public void OnInstanceDestroyed(MonoBehaviour instance)
		{
			if (_instancesToDestroy != null)
			{
				_instancesToDestroy.Remove(instance);

				// Completion fires only when the last tracked instance is removed, whatever order
				// they are destroyed in.
				if (_instancesToDestroy.Count == 0)
				{
					OnDestructionComplete();
				}
			}
		}
		#endregion Helper Methods
	}
}
