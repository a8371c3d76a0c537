/*
 * Inspector-assigned references for the main menu screen: an array of animators, a renderer
 * template, a container and a gamer tag label. It also relays animator callbacks.
 * OnAnimationCallback takes an integer id, casts it to eAnimationList and raises
 * OnAnimationFinished, to which XblaMainMenuView subscribes.
 */
using GameFramework;
using System;
using UnityEngine;

namespace Game
{
    public class XblaMainMenuVariables : MonoBehaviour
    {
        /// <summary>
        /// XblaMainMenuView uses each value's integer as an index into AnimationController, so
        /// XBLAMainMenu2D selects element 0.
        /// </summary>
        public enum eAnimationControllerType
        {
            XBLAMainMenu2D,
        }
        /// <summary>
        /// The integer values (Intro 0, Outro 1, Initial 2) are the ids that OnAnimationCallback
        /// receives and the clip numbers passed to PlayAnimation.
        /// </summary>
        public enum eAnimationList
        {
            Intro,
            Outro,
            Initial
        }
        
        [SerializeField]
        private Animator[] _animationController;

        [SerializeField]
        private GameObject _xblaMainMenuRenderer;

        [SerializeField]
        private GameObject _xblaMenuContainer;

        [SerializeField]
        private UILabel _gamerTag;

        /// <summary>
        /// Starts with an empty handler, so raising it needs no null check even when nobody has
        /// subscribed.
        /// </summary>
        public event Action<eAnimationList> OnAnimationFinished = a => { };

        public Animator[] AnimationController
        {
            get
            {
                return _animationController;
            }
        }

        public GameObject XBLAMainMenuRenderer
        {
            get
            {
                return _xblaMainMenuRenderer;
            }
        }

        public GameObject XBLAMainMenuContainer
        {
            get { return _xblaMenuContainer; }
        }
        
        public UILabel GamerTag
        {
            get
            {
                return _gamerTag;
            }
        }

        // Animator callbacks
        public void OnAnimationCallback(int animationId)
        {
            // An id outside the enum's range is cast without any check and passed on as an unnamed
            // value.
            OnAnimationFinished((eAnimationList)animationId);
        }
        
        void Awake()
        {

        }
    }
}
