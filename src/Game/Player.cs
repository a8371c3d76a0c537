/*
 * Builds and drives a networked player model on top of Character. SetPlayerData is the main entry
 * point. It stores the team, lineup entry and uniform, and takes a name texture. When no body
 * exists, or on a substitution, SetBodySize instantiates the factory model, and OnModelChange
 * binds the animator, collects material instances and caches joints. Skin-tone, hair and glove
 * variants are then applied. Each frame, Execute copies either the animator's root motion or
 * interpolated network snapshots onto the character. Material instances and the name texture are
 * tracked so Dispose can free them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;

namespace Game
{
	public abstract class Player : Character, ISimulationObject
	{
		/// <summary>
		/// Bone paths are resolved with Transform.Find relative to the animator's transform in
		/// CacheJoints, so a renamed bone leaves its field null rather than failing at load.
		/// </summary>
		private const string _kPelvisJointPath					= "joint_Char/joint_Pelvis";
		private const string _kHipJointPath						= "joint_Char/joint_Pelvis/joint_HipMaster";
		private const string _kTorsoBJointPath					= "joint_Char/joint_Pelvis/joint_TorsoA/joint_TorsoB";
		private const string _kHeadJointPath					= "joint_Char/joint_Pelvis/joint_TorsoA/joint_TorsoB/joint_Neck/joint_Neck2/joint_Head";
		private const string _kLeftHandJointPath				= "joint_Char/joint_Pelvis/joint_TorsoA/joint_TorsoB/joint_ClavicleLT/joint_ShoulderLT/joint_ElbowLT/joint_HandLT";
		private const string _kRightHandJointPath 				= "joint_Char/joint_Pelvis/joint_TorsoA/joint_TorsoB/joint_ClavicleRT/joint_ShoulderRT/joint_ElbowRT/joint_HandRT";
		private const string _kLeftFingersJointPath				= "joint_Char/joint_Pelvis/joint_TorsoA/joint_TorsoB/joint_ClavicleLT/joint_ShoulderLT/joint_ElbowLT/joint_HandLT/joint_FingersALT";
		private const string _kRightFingersJointPath			= "joint_Char/joint_Pelvis/joint_TorsoA/joint_TorsoB/joint_ClavicleRT/joint_ShoulderRT/joint_ElbowRT/joint_HandRT/joint_FingersART";
		private const string _kLeftWeaponJointPath 				= "joint_Char/joint_Pelvis/joint_TorsoA/joint_TorsoB/joint_ClavicleLT/joint_ShoulderLT/joint_ElbowLT/joint_HandLT/joint_WeaponLT";
		private const string _kRightWeaponJointPath 			= "joint_Char/joint_Pelvis/joint_TorsoA/joint_TorsoB/joint_ClavicleRT/joint_ShoulderRT/joint_ElbowRT/joint_HandRT/joint_WeaponRT";
		private const string _kLeftThighRollJointPath			= "joint_Char/joint_Pelvis/joint_HipMaster/joint_HipLT/joint_ThighRollLT";
		private const string _kRightThighRollJointPath			= "joint_Char/joint_Pelvis/joint_HipMaster/joint_HipRT/joint_ThighRollRT";
		private const string _kLeftForearmRollJointPath			= "joint_Char/joint_Pelvis/joint_TorsoA/joint_TorsoB/joint_ClavicleLT/joint_ShoulderLT/joint_ElbowLT/joint_ForeArmRollLT";
		private const string _kRightForearmRollJointPath		= "joint_Char/joint_Pelvis/joint_TorsoA/joint_TorsoB/joint_ClavicleRT/joint_ShoulderRT/joint_ElbowRT/joint_ForeArmRollRT";
		private const string _kLeftToeJointPath					= "joint_Char/joint_Pelvis/joint_HipMaster/joint_HipLT/joint_KneeLT/joint_FootLT/joint_ToeLT";
		private const string _kRightToeJointPath				= "joint_Char/joint_Pelvis/joint_HipMaster/joint_HipRT/joint_KneeRT/joint_FootRT/joint_ToeRT";
		/// <summary>
		/// Root of the full-detail LOD hierarchy; UpdateHeadSkinTone, UpdatePlayerHair and
		/// UpdateGlove all search beneath it and throw if the lookup returned null.
		/// </summary>
		private const string _kPlayerFullLODPath				= "Player_Full_LOD";
		private const string kMaterialName						= "Player_Medium_M (Instance)";
		protected const string kHatMaterialName					= "Med_Clothes 1 (Instance)";
		/// <summary>
		/// Name suffixes matched by UpdateGlove; a right-handed player gets the left glove.
		/// </summary>
		private const string kGloveLeft							= "GloveL";
		private const string kGloveRight						= "GloveR";

		private enum eMaterialType
		{
			None						= -1,
			Hat							= 0,
			Body						= 1,
			Helmet						= 2,
			Count
		}
		
		// min time players spend preparing to tag
		public const float kMinTagTime								= 0.3f;	// 0.3s of quality time to tag (minus all other delays)

		#region Serialized Members
		/// <summary>
		/// Index 0 is used for right-handed players and index 1 for left-handed ones in
		/// ForceWeaponJointPosition, so each array needs at least two entries.
		/// </summary>
		[SerializeField] private Vector3[] _ballPositionThrowHand;
		[SerializeField] private Vector3[] _ballPositionGloveHand;
		#endregion
		
		#region Private Members
		private Renderer[]										_renderers;
		protected LineupCard.PlayerEntry						_lineupEntry;
		/// <summary>
		/// _bodyMaterials holds every material instance of the current model and receives colours
		/// from SetBodyMaterialColor; _uniformMaterials holds the subset whose name contains a
		/// skin-tone name and receives SetBodyTexture.
		/// </summary>
		private List<Material>									_bodyMaterials;
		private List<Material>									_uniformMaterials;
		/// <summary>
		/// In world units: a snapshot more than 1.5 away from the current position is snapped to
		/// instead of interpolated (compared squared, 2.25).
		/// </summary>
		private const float										_syncThreshold					= 1.5f;
		#endregion
		
		#region Protected Members
		/// <summary>
		/// Keyed by instance ID so a material registered from several places is stored, and
		/// destroyed, only once.
		/// </summary>
		protected Dictionary<int, Material>						_materialsToDestroy;
		private GameObject										__body;
		protected Transform										_leftHandJoint;
		protected Transform										_rightHandJoint;
		protected Transform										_leftFingersJoint;
		protected Transform										_rightFingersJoint;
		protected Transform										_leftToeJoint;
		protected Transform										_rightToeJoint;
		protected Transform										_leftWeaponJoint;
		protected Transform										_rightWeaponJoint;
		protected Transform										_leftThighRollJoint;
		protected Transform										_rightThighRollJoint;
		protected Transform										_leftForearmRollJoint;
		protected Transform										_rightForearmRollJoint;
		protected Transform										_pelvisJoint;
		protected Transform										_playerFullLOD;
		#endregion
		
		#region Properties
		public abstract bool IsReadyToEndPlay { get; }
		#endregion
		
		#region Private Methods
		protected abstract void SetAttachedItems(bool isSubstitution = false);
		#endregion
		
		/// <summary>
		/// LOD index forced on the model while a side camera is showing this player.
		/// </summary>
		[SerializeField]
		private int												_lodSideCamera			= 2;
		
		/// <summary>
		/// Previous and latest snapshot poses are filled by DeserializeNetworkView; _syncFraction
		/// blends between them in Execute.
		/// </summary>
		private Vector3											_syncPreviousPosition	= Vector3.zero, _syncLatestPosition = Vector3.zero;
		private Quaternion										_syncPreviousRotation	= Quaternion.identity, _syncLatestRotation = Quaternion.identity;
		private float											_syncFraction;

		public Player()
		{
			TeamSide = TeamSide.None;
		}

		public virtual LineupCard.PlayerEntry LineupEntry
		{
			get { return _lineupEntry; }
			// Setting the entry immediately calls UpdateStats so subclasses recompute from the new
			// entry.
			protected set
			{
				_lineupEntry = value;
				UpdateStats();
			}
		}
		
		protected GameObject Body
		{
			get { return __body; }
			// The previous body object is destroyed before the field is replaced, so assigning a
			// new model or null never leaves the old one alive.
			set
			{
				if (Body != null)
				{
					UnityEngine.Object.Destroy(Body);
				}
				
				__body = value;
			}
		}
		
		protected Transform HeadJoint { get; private set; }
		protected List<Transform> AllBodyJointTransforms { get; private set; }


        private MechanicsHandler                                 _mechanicsHandler;
        public MechanicsHandler                                  MechanicsHandler                       { get { return _mechanicsHandler; } }

        public Renderer[]                                        Renderers                              { get { return _renderers; }}
		
        	/// <summary>
        	/// Null when there is no lineup entry or the entry has no game data.
        	/// </summary>
        	public PlayerData PlayerData
		{
			get
			{
				PlayerData rv = null;
				
				if (GamePlayerData != null)
				{
					rv = GamePlayerData.PlayerData;
				}
				
				return rv;
			}
		}
		
		public GamePlayerData GamePlayerData
		{
			get
			{
				GamePlayerData rv = null;
				
				if (_lineupEntry != null)
				{
					rv = _lineupEntry.GameData;
				}
				
				return rv;
			}
		}

		public TeamSide TeamSide { get; private set; }
		/// <summary>
		/// Reads PlayerData without a null check, so it throws before a lineup entry is set.
		/// </summary>
		public bool RightHanded	{ get { return PlayerData.ThrowSide == eHandedness.Right; } }

		/// <summary>
		/// Awake allocates the material lists that OnModelChange fills, so it has to run before
		/// SetPlayerData builds a body.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			
			ManagerSingleton<CameraManager>.Instance.OnSideCameraChange += OnSideCameraChange;

			AllBodyJointTransforms = new List<Transform>();
			
			// do any allocating/referencing here, but not dependent on primary data (game data)
			
			_bodyMaterials = new List<Material>();
			_uniformMaterials = new List<Material>();
			
			_materialsToDestroy = new Dictionary<int, Material>();
			
			InitMechanics();
		}

        /// <summary>
        /// A single move-to-position-and-orientation mechanic is registered and left inactive until
        /// something activates it.
        /// </summary>
        private void InitMechanics()
        {
            _mechanicsHandler = new MechanicsHandler();

            _mechanicsHandler.AddMechanic(new MechanicMoveToPositionAndOrientation(this));

            _mechanicsHandler.ActivateAllMechanics(false);

        }
		
		/// <summary>
		/// Tear-down order: detach the animator, drop animation events, then unsubscribe from the
		/// camera manager only while that singleton is still valid. Material instances are
		/// destroyed, the name texture is released through its setter, and the body is destroyed
		/// through its setter.
		/// </summary>
		public override void Dispose()
		{
            Mecanim.Animator					= null;
            Mecanim.runtimeAnimatorController	= null;

            UnsubscribeAnimationEvents();

            if (ManagerSingleton<CameraManager>.IsValid())
			{
				ManagerSingleton<CameraManager>.Instance.OnSideCameraChange -= OnSideCameraChange;
			}

			DestroyMaterials();

            NameTexture = null;

            Body = null;
			
			base.Dispose();
		}
		
		private void DestroyMaterials()
		{
			foreach (var mat in _materialsToDestroy.Values)
			{
				DestroyMaterial(mat);
			}
			
			_materialsToDestroy.Clear();
		}
		
		/// <summary>
		/// Uses DestroyImmediate when Application.isEditor is true and the deferred Destroy
		/// otherwise; null is ignored.
		/// </summary>
		protected void DestroyMaterial(Material mat)
		{
			if (mat != null)
			{
				if (Application.isEditor)
				{
					UnityEngine.Object.DestroyImmediate(mat);
				}
				else
				{
					UnityEngine.Object.Destroy(mat);
				}
			}
		}
			
		public override void Execute(float deltaTime)
		{
			base.Execute(deltaTime);

			if (IsNetworkObserver)
			{
				// The blend advances 9 per second, so it reaches the latest snapshot in about 0.11
				// s; at 60 fps each frame adds about 0.15, and both Lerp calls clamp past 1 so the
				// pose then holds the latest snapshot.
				_syncFraction += deltaTime * 3.0f * 3.0f;
				var v3_LerpedPosition = Vector3.Lerp(_syncPreviousPosition, _syncLatestPosition, _syncFraction);
				SetPosition(v3_LerpedPosition);
                Quaternion q_LerpedRotation = Quaternion.Lerp(_syncPreviousRotation, _syncLatestRotation, _syncFraction);
                SetRotation(q_LerpedRotation);
				ResetLocalTransform();
			}
			else
			{
                // Locally controlled path: position follows the animator only while root motion is
                // applied, rotation always follows it, and the mechanics run after the transform
                // is settled.
                if (Mecanim != null && Mecanim.transform != null)
                {
                    // motion first
                    if (Mecanim.applyRootMotion)
                    {
                        SetPosition(Mecanim.transform.position);
                    }
                    SetRotation(Mecanim.transform.rotation);
                }

				ResetLocalTransform();

                _mechanicsHandler.Execute(deltaTime);
			}
        }

		public virtual void Reset()
		{
			
		}
		
		protected virtual void UpdateStats()
		{
		
		}

		public void SetPlayerNameTexture(UniformTextRenderer.UniformTextTexture nameTexture)
		{
			NameTexture = nameTexture;
		}
		
		/// <summary>
		/// The previous name texture is released by assigning null before a new one is acquired,
		/// and the result is bound to _NameTex on the uniform materials only.
		/// </summary>
		public void SetPlayerNameTexture(LineupCard.PlayerEntry lineupEntry, UniformInfo uniformInfo, TeamSide teamSide)
		{
			UniformTextRenderer.FacialHairInfo info = new UniformTextRenderer.FacialHairInfo(
			     ManagerSingleton<PlayerFactory>.Instance.Get(PlayerData.FacialHairType), 
			     ManagerSingleton<PlayerFactory>.Instance.Get(PlayerData.HairColor));
			
			NameTexture = null;
			NameTexture = ManagerSingleton<UniformTextRenderer>.Instance.Acquire(lineupEntry.PlayerData, uniformInfo, info);
			SetBodyTexture("_NameTex", NameTexture.Texture);
		}
		
		/// <summary>
		/// Order matters: LineupEntry must be set before PlayerData is read for the facial hair
		/// info, and the body must exist before textures, skin tone, hair and glove are applied to
		/// its materials and children.
		/// </summary>
		public virtual void SetPlayerData(LineupCard.PlayerEntry lineupEntry, UniformInfo uniformInfo, TeamSide teamSide, bool withGlove = false, bool isSubstitution = false)
		{
			bool bypassHairColor = withGlove;
			
			TeamSide = teamSide;
			LineupEntry = lineupEntry;
			UniformInfo = uniformInfo;
			
			UniformTextRenderer.FacialHairInfo info = new UniformTextRenderer.FacialHairInfo(
				ManagerSingleton<PlayerFactory>.Instance.Get(PlayerData.FacialHairType), 
				ManagerSingleton<PlayerFactory>.Instance.Get(PlayerData.HairColor));

			// Assigning null first makes the setter release the old texture before the new one is
			// acquired.
			NameTexture = null;
            NameTexture = ManagerSingleton<UniformTextRenderer>.Instance.Acquire(lineupEntry.PlayerData, uniformInfo, info);

            // A body is built only the first time or on a substitution; otherwise the existing
            // model is reused and only re-textured.
            if (Body == null || isSubstitution)
            {
                SetBodySize(PlayerData.BodySize);
            }

            SetAttachedItems(isSubstitution);

			// A missing full-body texture is only logged, leaving the previous _MaskTex in place.
			if (UniformInfo.FullBodyTexture != null)
			{
                SetBodyTexture("_MaskTex", UniformInfo.FullBodyTexture);
            }
			else
			{
				Debug.Log("Main body tex is null");
			}
			SetBodyTexture("_NameTex", NameTexture.Texture);
			
			UpdateHeadSkinTone(info);
			UpdatePlayerHair(bypassHairColor);
			
			if (bypassHairColor)
			{
				UpdateGlove();
			}
		}
		/// <summary>
		/// Stores a delivered name texture (the setter releases any previous one) and binds it to
		/// _NameTex.
		/// </summary>
		private void OnPlayerNameTextureReady(UniformTextRenderer.UniformTextTexture texture)
		{
			NameTexture = texture;
			SetBodyTexture("_NameTex", NameTexture.Texture);
		}
		
		/// <summary>
		/// Every material instance of the renderer is registered for destruction, but only those
		/// whose name equals materialName get the texture.
		/// </summary>
		protected void SetMainTexture(Renderer renderer, string materialName, Texture texture)
		{
			foreach (var material in renderer.materials)
			{
				_materialsToDestroy[material.GetInstanceID()] = material;
				if (material.name == materialName)
				{
					material.mainTexture = texture;
				}
			}
		}
		
		/// <summary>
		/// Skin-tone variants are told apart by name suffix. Non-matching variants have their
		/// renderer disabled and are deactivated, so a later call can switch the skin tone back
		/// on this body.
		/// </summary>
		protected void UpdateHeadSkinTone(UniformTextRenderer.FacialHairInfo Info)
		{
			// Inactive children are included so a variant hidden by an earlier call can be
			// reactivated here.
			var transforms = _playerFullLOD.GetComponentsInChildren<Transform>(true);
			bool existingSkinToneFound = false;
			
			for (int i = 0, size = transforms.Length; i < size; i++)
			{
				if (IsEthnicityLOD(transforms[i]))
				{
					// A variant is kept only if its name ends with the current SkinTone enum name;
					// it also receives the facial-hair decal texture and colour.
					if(!transforms[i].name.EndsWith(PlayerData.SkinTone.ToString()))
					{
						transforms[i].gameObject.renderer.enabled = false;
						transforms[i].gameObject.SetActive(false);
					}
					else
					{
						transforms[i].gameObject.SetActive(true);
						transforms[i].gameObject.renderer.enabled = true;
						transforms[i].gameObject.renderer.material.SetTexture("_DecalTex", Info.Texture);
						transforms[i].gameObject.renderer.material.SetColor("_DecalColor", Info.Color);
						existingSkinToneFound = true;
					}
				}
			}
			
			// If no variant matched the player's tone, every child whose name ends with Caucasian
			// is shown instead, whether or not it passed IsEthnicityLOD.
			if (!existingSkinToneFound)
			{
				for (int i = 0, size = transforms.Length; i < size; i++)
				{		
					if (transforms[i].name.EndsWith(eSkinTone.Caucasian.ToString()))
					{
						transforms[i].gameObject.SetActive(true);
						transforms[i].gameObject.renderer.enabled = true;
					}
				}
			}
		}
		
		/// <summary>
		/// Checks only the names of eSkinTone values 0 through 4.
		/// </summary>
		protected bool IsEthnicityLOD(Transform transform)
		{
			int size = 5;
			for (int i = 0; i < size; i++)
			{
				if (transform.name.EndsWith(((eSkinTone)i).ToString()))
				{
					return true;
				}
			}
			
			return false;
		}
		
		protected void UpdatePlayerHair(bool bypass)
		{
			// Unlike the skin-tone search, inactive children are skipped, and non-matching hair
			// loses its renderer and is deactivated, so a later call cannot bring that hair
			// variant back.
			var transforms = _playerFullLOD.GetComponentsInChildren<Transform>();
			bool existingHairFound = false;
			for (int i = 0, size = transforms.Length; i < size; i++)
			{
				if (IsHairLOD(transforms[i]))
				{
					if(!transforms[i].name.EndsWith(PlayerData.HairType.ToString()))
					{
						transforms[i].gameObject.renderer.enabled = false;
						UnityEngine.Object.Destroy(transforms[i].gameObject.renderer);
						transforms[i].gameObject.SetActive(false);
					}
					else
					{
						// The matching hair's first material is tinted with the factory colour for
						// HairColor, and _FakeAmbientFactor is set to 3.5 for Blonde, 2 for Red,
						// Black or LightBrown, and 2.5 otherwise.
						existingHairFound = true;
						((Renderer)transforms[i].gameObject.GetComponent<SkinnedMeshRenderer>()).materials[0].color = ManagerSingleton<PlayerFactory>.Instance.Get(PlayerData.HairColor);
						if(PlayerData.HairColor == eHairColor.Blonde)
						{
							((Renderer)transforms[i].gameObject.GetComponent<SkinnedMeshRenderer>()).materials[0].SetFloat("_FakeAmbientFactor", 3.5f);
						}
						else if(PlayerData.HairColor == eHairColor.Red || PlayerData.HairColor == eHairColor.Black || PlayerData.HairColor == eHairColor.LightBrown)
						{
							((Renderer)transforms[i].gameObject.GetComponent<SkinnedMeshRenderer>()).materials[0].SetFloat("_FakeAmbientFactor", 2f);
						}
						else
						{
							((Renderer)transforms[i].gameObject.GetComponent<SkinnedMeshRenderer>()).materials[0].SetFloat("_FakeAmbientFactor", 2.5f);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Checks only the names of eHairType values 0 through 6.
		/// </summary>
		protected bool IsHairLOD(Transform transform)
		{
			int size = 7;
			for (int i = 0; i < size; i++)
			{
				if (transform.name.EndsWith(((eHairType)i).ToString()))
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Only activates the glove for the current handedness; a glove activated earlier for the
		/// other hand is not turned off here.
		/// </summary>
		protected void UpdateGlove()
		{
			var transforms = _playerFullLOD.GetComponentsInChildren<Transform>(true);

			// glove on left-hand side for right-handed batter
			string gloveName = RightHanded ? kGloveLeft : kGloveRight;

			for (int i = 0, size = transforms.Length; i < size; i++)
			{
				if (transforms[i].name.EndsWith(gloveName))
				{
					transforms[i].gameObject.SetActive(true);
				}
			}
		}
		
		/// <summary>
		/// With batting gloves, _Color2 gets the uniform glove colour and _Color3 black; without,
		/// both get the skin tone colour.
		/// </summary>
		protected void UpdateHandColors()
		{
			if (HasBattingGloves)
			{
				SetBodyMaterialColor("_Color2", BattingGloveColor);
				SetBodyMaterialColor("_Color3", Color.black);
			}
			else
			{
				SetBodyMaterialColor("_Color2", SkinToneColor);
				SetBodyMaterialColor("_Color3", SkinToneColor);
			}
		}
		
		/// <summary>
		/// Defaults to no gloves, and the setter ignores the value; subclasses override both.
		/// </summary>
		protected virtual bool HasBattingGloves 
		{
			get { return false; }
			set { }
		}
		
		
		/// <summary>
		/// An active move-to-position mechanic is switched off before facing, so it does not keep
		/// steering the orientation afterward.
		/// </summary>
		public override void FaceDirection_XZ(Vector3 av3_Direction)
		{
            if (MechanicsHandler.GetMechanicMoveToPositionAndOrientation().IsActivate())
            {
                MechanicsHandler.GetMechanicMoveToPositionAndOrientation().Activate(false);
            }

			base.FaceDirection_XZ(av3_Direction);
		}

        /// <summary>
        /// Field order here must match the static DeserializeNetworkView: compressed position, yaw
        /// packed into a short over 360 degrees, then run speed packed into one byte over a range
        /// of 1. Pitch and roll are not sent.
        /// </summary>
        public override void SerializeNetworkView(BinaryWriter writer)
		{
			base.SerializeNetworkView(writer);
			
			SerializeUtilities.SerializeCompressedVector3(writer, GetPosition(), 256);
			Vector3 euler = GetRotation().eulerAngles;
			writer.Write(FloatCompression.FloatToShort(euler.y, 360));
            writer.Write(FloatCompression.FloatToByte (Mecanim.GetFloat(CommonAnimHelper.RunSpeedHash), 1));
        }
		
		public override void DeserializeNetworkView(BinaryReader reader, int number)
		{
			base.DeserializeNetworkView(reader, number);
			
			DeserializeNetworkView(this, reader);
		}

		// flushes out stream
		public static new void FlushStreamData(BinaryReader reader)
		{
			Character.FlushStreamData(reader);
			
			DeserializeNetworkView(null, reader);
		}
		
		/// <summary>
		/// Shared by both paths so the read order stays in one place; all fields are read even when
		/// player is null.
		/// </summary>
		private static void DeserializeNetworkView(Player player, BinaryReader reader)
		{
			Vector3 v3_Pos 		    = SerializeUtilities.DeserializeCompressedVector3(reader, 256);
			 
			short rotYShort		    = reader.ReadInt16();
			float rotY			    = FloatCompression.ShortToFloat(rotYShort, 360);
            sbyte runSpeedByte      = reader.ReadSByte();
            float runSpeedFloat     = FloatCompression.ByteToFloat(runSpeedByte, 1);

			if (player != null)
			{
                player._syncLatestPosition = v3_Pos;
                player._syncLatestRotation = Quaternion.AngleAxis(rotY, Vector3.up);

                Vector3 diff = v3_Pos - player.GetPosition();

                float syncThresholdSqr = _syncThreshold * _syncThreshold;

                // Example: a snapshot 2 units away gives 4 > 2.25, so previous equals latest and
                // the player jumps there. At 1 unit, 1 < 2.25, so the blend starts from the
                // current pose.
                if (diff.sqrMagnitude > syncThresholdSqr)
                {
                    player._syncPreviousPosition = player._syncLatestPosition;
                    player._syncPreviousRotation = player._syncLatestRotation;
                }
                else
                {
                    player._syncPreviousPosition = player.GetPosition();
                    player._syncPreviousRotation = player.GetRotation();
                }

				// Restarts the blend so Execute interpolates from the new previous pose.
				player._syncFraction = 0.0f;

                // Run speed is applied directly, with no interpolation.
                player.Mecanim.SetFloat(CommonAnimHelper.RunSpeedHash, runSpeedFloat, true);
            }
		}

		protected UniformInfo UniformInfo { get; private set; }
		private Color BattingGloveColor { get { return UniformInfo.BattingGloveColor; } }
		private Color BattingHelmetColor { get { return UniformInfo.BattingHelmetColor; } }
		private Color SkinToneColor { get { return ManagerSingleton<PlayerFactory>.Instance.Get(PlayerData.SkinTone); } }

		private UniformTextRenderer.UniformTextTexture _nameTexture;
		/// <summary>
		/// Replacing or clearing the texture returns the old one to UniformTextRenderer, but only
		/// while that singleton is valid.
		/// </summary>
		private UniformTextRenderer.UniformTextTexture NameTexture
		{
			get{ return _nameTexture;}
			set
			{
				if (NameTexture != null && ManagerSingleton<UniformTextRenderer>.IsValid())
				{
					ManagerSingleton<UniformTextRenderer>.Instance.Release(NameTexture);
				}
				_nameTexture = value;
			}
		}
		
		private void OnEnableRootMotion(AnimationEvent animEvent) 
		{
			// An int parameter of 1 turns root motion on; any other value turns it off.
			Mecanim.applyRootMotion = (1 == animEvent.intParameter);
		}
		
		protected void SetPlayerRenderQueueOnMaterials(Renderer renderer)
		{
			SetRenderQueueOnMaterials(renderer, RenderQueue.Player);
		}
		
		protected void SetEquipmentRenderQueueOnMaterials(Renderer renderer)
		{
			SetRenderQueueOnMaterials(renderer, RenderQueue.Equipment);
		}
		
		/// <summary>
		/// Writes to sharedMaterials, so the queue changes on the shared material assets rather
		/// than on this player's instances.
		/// </summary>
		protected void SetRenderQueueOnMaterials(Renderer renderer, int renderqueue)
		{
			foreach (var material in renderer.sharedMaterials)
			{
				material.renderQueue = renderqueue;
			}
		}
		
		protected void SetShaderOnBodyMaterials(Shader shader)
		{
		}
		
		protected override void SubscribeAnimationEvents()
		{
			base.SubscribeAnimationEvents();
			AnimationEventDispatcher.OnEnableRootMotionAnimEvent += OnEnableRootMotion;
		}
		
		/// <summary>
		/// The dispatcher may already be null at tear-down, so the base unsubscribes first and this
		/// class removes its handler only if the dispatcher exists.
		/// </summary>
		protected override void UnsubscribeAnimationEvents()
		{
			base.UnsubscribeAnimationEvents();
			if (null != AnimationEventDispatcher)
            {
			    AnimationEventDispatcher.OnEnableRootMotionAnimEvent -= OnEnableRootMotion;
            }
		}

        /// <summary>
        /// Copies the first local rotation before overwriting it, then assigns the copy to the
        /// second transform.
        /// </summary>
        protected void SwapRotations(Transform transformOne, Transform transformTwo)
        {
            Quaternion xform = new Quaternion(transformOne.localRotation.x, transformOne.localRotation.y, transformOne.localRotation.z, transformOne.localRotation.w);
            transformOne.localRotation = new Quaternion(transformTwo.localRotation.x, transformTwo.localRotation.y, transformTwo.localRotation.z, transformTwo.localRotation.w);
            transformTwo.localRotation = xform;
        }

        /// <summary>
        /// Only the right weapon joint is null-checked. The throwing hand's joint gets the
        /// throw-hand ball position and the other hand's joint gets the glove-hand position, both
        /// with zero local rotation.
        /// </summary>
        protected void ForceWeaponJointPosition(bool rightHander)
        {
            if (_rightWeaponJoint == null)
            {
                return;
            }

            Transform mainHand;
            Transform offHand;
            Vector3 throwPos;
            Vector3 gloveHandPos;

            if (rightHander)
            {
                mainHand = _rightWeaponJoint;
                offHand = _leftWeaponJoint;
                throwPos = _ballPositionThrowHand[0];
                gloveHandPos = _ballPositionGloveHand[0];
            }
            else
            {
                mainHand = _leftWeaponJoint;
                offHand = _rightWeaponJoint;
                throwPos = _ballPositionThrowHand[1];
                gloveHandPos = _ballPositionGloveHand[1];
            }

            mainHand.localEulerAngles = Vector3.zero;
            mainHand.localPosition = throwPos;
            offHand.localEulerAngles = Vector3.zero;
            offHand.localPosition = gloveHandPos;
        }
  
  
        protected virtual RuntimeAnimatorController GetRuntimeAnimationController()
  		{
  			return null;
  		}

        private void SetMainBodyTexture(Texture2D texture)
        {
            _uniformMaterials.ForEach(m =>
            {
                m.mainTexture = texture;
            });
        }

        /// <summary>
        /// Sets a named texture property on the uniform materials only, not on every body material.
        /// </summary>
        private void SetBodyTexture(string name, Texture2D texture)
        {
            _uniformMaterials.ForEach(m =>
            {
                m.SetTexture(name, texture);
            });
        }

        private void SetBodyMaterialColor(string name, Color color)
        {
            _bodyMaterials.ForEach(m =>
            {
                m.SetColor(name, color);
            });
        }

        public void SetBattingHandednessAnim(bool right)
		{
            Mecanim.SetBool(OffAnimHelper.RightHandedHash, right);
        }

        public void SetBattingParams(eBattingHeight battingHeight, eBattingStance battingStance)
        {
            Mecanim.SetInt(OffAnimHelper.BattingHeightHash, (int)battingHeight);
            Mecanim.SetInt(OffAnimHelper.BattingStanceHash, (int)battingStance);
        }
        /// <summary>
        /// Reads back the handedness flag last written by SetBattingHandednessAnim.
        /// </summary>
        public bool WasBattingRight()
        {
            return Mecanim.GetBool(OffAnimHelper.RightHandedHash);
        }

        private void OnSideCameraChange(bool firstBaseCameraActive, bool thirdBaseCameraActive)
        {
            UpdateVisibility(firstBaseCameraActive, thirdBaseCameraActive);
        }

        protected virtual void UpdateVisibility(bool firstBaseCameraActive, bool thirdBaseCameraActive)
        {
        }

        /// <summary>
        /// When active, the player hierarchy moves to the given layer and the LOD group is pinned
        /// to _lodSideCamera; otherwise it returns to the Player layer and ForceLOD(-1) restores
        /// automatic LOD selection.
        /// </summary>
        protected void SetSideCameraRender(bool sideCameraActive, string layer)
        {
            var lodGroup = Mecanim.GetComponentInChildren<LODGroup>();

            if (sideCameraActive)
            {
                base.transform.SetRenderLayer(layer);
                lodGroup.ForceLOD(_lodSideCamera);
            }
            else
            {
                base.transform.SetRenderLayer("Player");
                lodGroup.ForceLOD(-1);
            }
        }

		private void OnModelChange(GameObject newModel)
		{
			// Events are removed before the animator is rebound and added again afterward, so a
			// model swap does not leave duplicate handlers.
			UnsubscribeAnimationEvents();

            Animator animator                   = newModel.GetComponentInChildren<Animator>();

            Mecanim                             = base.gameObject.GetComponent<Mecanim>();
            Mecanim.networkEnabled              = false;
            Mecanim.Animator                    = animator;
            Mecanim.runtimeAnimatorController    = GetRuntimeAnimationController();
			SubscribeAnimationEvents();
			
			_renderers = Mecanim.GetComponentsInChildren<Renderer>();

			_bodyMaterials.Clear();

			// A material whose name contains any eSkinTone name is treated as a uniform material
			// and receives body textures.
			List<string> skinTones = Enum.GetNames(typeof(eSkinTone)).ToList();

			foreach (var renderer in _renderers)
            {
				var materials = renderer.materials;

				foreach(var material in materials)
				{
					_bodyMaterials.Add(material);

					if (skinTones.Any(material.name.Contains))
					{
						_uniformMaterials.Add(material);
					}

					_materialsToDestroy[material.GetInstanceID()] = material;
				}
			}

			// Joint paths are resolved from the new model's animator transform, so cached joints
			// always belong to the current body.
			CacheJoints(animator.transform);
        }

		private void CacheJoints(Transform root)
		{
			HeadJoint = FindJoint(root, _kHeadJointPath);

			_leftHandJoint = FindJoint(root, _kLeftHandJointPath);
			_rightHandJoint = FindJoint(root, _kRightHandJointPath);
			_leftFingersJoint = FindJoint(root, _kLeftFingersJointPath);
			_rightFingersJoint = FindJoint(root, _kRightFingersJointPath);
			_leftToeJoint = FindJoint(root, _kLeftToeJointPath);
			_rightToeJoint = FindJoint(root, _kRightToeJointPath);
			_leftWeaponJoint = FindJoint(root, _kLeftWeaponJointPath);
			_rightWeaponJoint = FindJoint(root, _kRightWeaponJointPath);
			_leftThighRollJoint = FindJoint(root, _kLeftThighRollJointPath);
			_rightThighRollJoint = FindJoint(root, _kRightThighRollJointPath);
			_leftForearmRollJoint = FindJoint(root, _kLeftForearmRollJointPath);
			_rightForearmRollJoint = FindJoint(root, _kRightForearmRollJointPath);

            _pelvisJoint = FindJoint(root, _kPelvisJointPath);
            _playerFullLOD = FindJoint(root, _kPlayerFullLODPath);
		}

		private Transform FindJoint(Transform root, string path)
		{
			var rv = root.Find(path);
			return rv;
		}

        /// <summary>
        /// Instantiates the factory model, and the Body setter destroys any previous body. The
        /// scale value is set and OnModelChange rebinds the animator and materials before the model
        /// is attached under this character. AllBodyJointTransforms is then rebuilt from every
        /// child whose name contains "joint".
        /// </summary>
        protected void SetBodySize(int bodySize)
        {
            GameObject body                                     = (GameObject)Instantiate(ManagerSingleton<PlayerFactory>.Instance.PlayerModel);
            Body                                                = body.transform.gameObject;
            Body.GetComponent<PlayerScale>().ScaleValue         = bodySize;
            OnModelChange(body);
            Utilities.AttachObjectToTarget(body.transform, GetTransform());

            Utilities.CallOnChildren<Renderer>(Body.transform, SetPlayerRenderQueueOnMaterials);
            Body.transform.localScale                           = Vector3.one;

            AllBodyJointTransforms.Clear();

            Transform[] somethingArray                          = Body.GetComponentsInChildren<Transform>();

            for (int i = 0; i < somethingArray.Length; ++i)
            {
                int index                                       = somethingArray[i].gameObject.name.IndexOf("joint");

                if (index != -1)
                {
                    AllBodyJointTransforms.Add(somethingArray[i]);
                }
            }
        }
	}
}
