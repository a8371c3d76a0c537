/*
 * Drives the front-end 3D scene through two Animators, stadium and cameras. It plays animations by
 * writing a Transition integer and reads each Animator's current base-layer state back by name
 * hash. SetFrontEndState skips an animation when the scene is already in the requested state and
 * calls OnAnimationCallback directly instead, then toggles the logo effects. OnAnimationCallback
 * takes a raw int id, raises On3dSceneAnimationFinished, and keeps DoorsClosed and the global
 * intro flag current. Each frame, Update copies the depth-of-field camera's field of view onto the
 * logo camera.
 */
using UnityEngine;
using GameFramework;
using System;

namespace Game
{
	public class FrontEndSceneManager : ManagerSingleton<FrontEndSceneManager>
	{	
        #region Events
        // Animator state hashes of the 3d scene
        public static readonly int IntroStateHash                   = Animator.StringToHash( "Base Layer.Intro" );
		/// <summary>
		/// These hash full "Base Layer.&lt;name&gt;" paths, which is what GetCurrentAnimatorState
		/// compares against nameHash. Renaming a state in either controller makes it map to None.
		/// </summary>
		public static readonly int DoorsOpen                        = Animator.StringToHash( "Base Layer.DoorsOpen" );
        public static readonly int DoorsClose                       = Animator.StringToHash( "Base Layer.DoorsClose" );
        public static readonly int PullBackCamera                   = Animator.StringToHash( "Base Layer.PullBackCamera" );
        #endregion //Events

        // Serialized members
		[SerializeField]
		private Animator[] _animationController;

		[SerializeField]
		private GameObject _rbi15LogoAnim;

        [SerializeField]
        private GameObject _rbi15LogoAnim02;

        [SerializeField]
        private GameObject _depthOfFieldCamera;

        [SerializeField]
        private GameObject _logoCamera;

        // Private members
        private bool _doorsClosed;

        // Events
        public event Action<eAnimationList> On3dSceneAnimationFinished = delegate {};

		/// <summary>
		/// Returns the serialized array itself, so callers work with the same Animator instances
		/// the manager drives.
		/// </summary>
		public Animator[] AnimationController
		{
			get { return _animationController; }
		}

        /// <summary>
        /// True only after a DoorsClose callback; any other callback id clears it, and Awake starts
        /// it at false.
        /// </summary>
        public bool DoorsClosed
        {
            get { return _doorsClosed; }
        }


		/// <summary>
		/// The values are indices into _animationController, so the inspector array must hold the
		/// stadium Animator at element 0 and the camera Animator at element 1.
		/// </summary>
		public enum eAnimationControllerType : int
		{
			Stadium = 0,
			Cameras = 1
		};

		/// <summary>
		/// The values double as the Animator's Transition integer and as the ids
		/// OnAnimationCallback receives. None (-1) comes only from GetCurrentAnimatorState, when
		/// the current state matches no known hash.
		/// </summary>
		public enum eAnimationList : int
		{
			None = -1,
            Intro = 0,
            DoorsOpen = 1,
            DoorsClose = 2,
            CameraBack = 3
		};

		protected override void Awake()
		{
			base.Awake();

            _doorsClosed = false;
		}

        public void OnAnimationCallback( int animationId )
        {
            // Listeners are notified before _doorsClosed changes, so a handler reading DoorsClosed
            // still sees the previous value. An id outside the enum is still forwarded and then
            // reaches the default branch.
            On3dSceneAnimationFinished((eAnimationList)animationId);

            switch((eAnimationList)animationId)
            {
                case eAnimationList.DoorsClose:
                    _doorsClosed = true;
                    break;

                case eAnimationList.Intro:
                case eAnimationList.DoorsOpen:
                case eAnimationList.CameraBack:
                    // Any of these three finishing counts as the intro having been seen, and this
                    // is recorded on GlobalData.
                    ManagerSingleton<GlobalData>.Instance.HasPlayedIntroSequence = true;
                    _doorsClosed = false;
                    break;

                default:
                    _doorsClosed = false;
                    break;
            }
        }

        protected override void Update()
        {
            base.Update();

            // Both GetComponent checks come first, so a missing Camera skips the copy, which runs
            // only when the two values differ.
            if( _logoCamera.GetComponent<Camera>() != null &&
                _depthOfFieldCamera.GetComponent<Camera>() != null &&
                _logoCamera.GetComponent<Camera>().fieldOfView != _depthOfFieldCamera.GetComponent<Camera>().fieldOfView )
            {
                _logoCamera.GetComponent<Camera>().fieldOfView = _depthOfFieldCamera.GetComponent<Camera>().fieldOfView;
            }
        }

        private void PlayIntro()
        {
            // Both controllers get the same id so the stadium and camera animations start
            // together.
            Play3dSceneAnimation( eAnimationControllerType.Stadium, eAnimationList.Intro );
            Play3dSceneAnimation( eAnimationControllerType.Cameras, eAnimationList.Intro );
        }

        private void PlayPullBackCamera()
        {
            Play3dSceneAnimation( eAnimationControllerType.Cameras, eAnimationList.CameraBack );
        }

        private void CloseBarnDoors()
        {
            Play3dSceneAnimation( eAnimationControllerType.Stadium, eAnimationList.DoorsClose );
            Play3dSceneAnimation( eAnimationControllerType.Cameras, eAnimationList.DoorsClose );
        }

        private void OpenBarnDoors()
        {
            Play3dSceneAnimation( eAnimationControllerType.Stadium, eAnimationList.DoorsOpen );
            Play3dSceneAnimation( eAnimationControllerType.Cameras, eAnimationList.DoorsOpen );
        }

        public void SetFrontEndState( eAnimationList state, bool playFX = true )
        {
            switch( state )
            {
                // default shares the Intro branch, so None or any unlisted value behaves as an
                // Intro request.
                case eAnimationList.Intro:
                default:
                    // Intro and DoorsOpen both count as already there. For example, asking for
                    // Intro while the stadium sits in DoorsOpen plays nothing and fires the Intro
                    // callback at once, so listeners still hear a finish.
                    if( GetCurrentAnimatorState( eAnimationControllerType.Stadium ) != eAnimationList.DoorsOpen &&
                        GetCurrentAnimatorState( eAnimationControllerType.Stadium ) != eAnimationList.Intro   )
                    {
                        PlayIntro();
                    }
                    else
                    {
                        OnAnimationCallback( (int)eAnimationList.Intro );
                    }
                    break;

                case eAnimationList.DoorsOpen:

                    // This uses the same test as the Intro case: a DoorsOpen request while the
                    // stadium is still in Intro is answered immediately with a DoorsOpen callback.
                    if( GetCurrentAnimatorState( eAnimationControllerType.Stadium ) != eAnimationList.DoorsOpen &&
                        GetCurrentAnimatorState( eAnimationControllerType.Stadium ) != eAnimationList.Intro )
                    {
                        OpenBarnDoors();
                    }
                    else
                    {
                        OnAnimationCallback( (int)eAnimationList.DoorsOpen );
                    }
                    break;

                case eAnimationList.DoorsClose:
                    // Only the stadium state is checked here; the camera controller's state is not
                    // consulted.
                    if( GetCurrentAnimatorState( eAnimationControllerType.Stadium ) != eAnimationList.DoorsClose )
                    {
                        CloseBarnDoors();
                    }
                    else
                    {
                        OnAnimationCallback( (int)eAnimationList.DoorsClose );
                    }
                    break;

                case eAnimationList.CameraBack:
                    // The camera pulls back only when the stadium is not in DoorsClose and the
                    // cameras are not already back. Either condition answers immediately instead:
                    // for example, a stadium in DoorsClose gets a CameraBack callback, which also
                    // sets DoorsClosed false.
                    if( GetCurrentAnimatorState( eAnimationControllerType.Stadium ) != eAnimationList.DoorsClose &&
                        GetCurrentAnimatorState( eAnimationControllerType.Cameras ) != eAnimationList.CameraBack )
                    {
                        PlayPullBackCamera();
                    }
                    else
                    {
                        OnAnimationCallback( (int)eAnimationList.CameraBack );
                    }
                    break;
            }

            // This runs after every state request. The first logo needs both components present,
            // the second only the blend component, and playFX defaults to true.
            if( _rbi15LogoAnim.GetComponent<RBI15LogoAnim>() != null && 
                _rbi15LogoAnim.GetComponent<RBI15LogoMaterialBlend>() != null )
            {
                _rbi15LogoAnim.GetComponent<RBI15LogoAnim>().SetPlayEnabled( playFX );
                _rbi15LogoAnim.GetComponent<RBI15LogoMaterialBlend>().SetPlayEnabled( playFX );
            }

            if( _rbi15LogoAnim02.GetComponent<RBI15LogoMaterialBlend>() != null )
            {
                _rbi15LogoAnim02.GetComponent<RBI15LogoMaterialBlend>().SetPlayEnabled( playFX );
            }
        }

		private void Play3dSceneAnimation( eAnimationControllerType controllerType, eAnimationList animationType )
		{
			int controllerTypeId = (int)controllerType;
			int animationTypeId = (int)animationType;

			// A null array, too short an array or an empty slot makes the call do nothing, with no
			// error and no callback.
			if( _animationController != null && _animationController.Length > controllerTypeId && _animationController[controllerTypeId] != null )
			{
                // For example, DoorsOpen writes 1 to Transition on the chosen Animator, so the
                // controller's transitions must key off these values.
                _animationController[controllerTypeId].SetInteger("Transition", animationTypeId);
			}
		}

        public eAnimationList GetCurrentAnimatorState( eAnimationControllerType controllerType )
        {
            // This reads layer 0 only and indexes the array directly, so the chosen slot must hold
            // an Animator before this is called.
            int animStateHash = _animationController[(int)controllerType].GetCurrentAnimatorStateInfo(0).nameHash;

            if( animStateHash == IntroStateHash )
            {
                return eAnimationList.Intro;
            }
            else if( animStateHash == DoorsOpen )
            {
                return eAnimationList.DoorsOpen;
            }
            else if( animStateHash == DoorsClose )
            {
                return eAnimationList.DoorsClose;
            }
            else if( animStateHash == PullBackCamera )
            {
                return eAnimationList.CameraBack;
            }
            else
            {
                // Any state not listed above maps to None, which SetFrontEndState treats as
                // needing the requested animation.
                return eAnimationList.None;
            }

        }

    }
}
