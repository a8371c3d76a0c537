/*
 * Holds the inspector-set parts of a team selection screen, with labels, cursors, player colours,
 * objects to toggle for each player and the animators, for view code to read. Animation clips
 * report their end by calling OnAnimationCallback with an integer id, which is cast to
 * eAnimationList and raised on OnAnimationFinished for whoever subscribed.
 */
using UnityEngine;
using System;

namespace Game
{
    public class MobileTeamSelectionPart1Variables : MonoBehaviour
    {
        public enum eAnimationControllerType
        {
            FrontPanel = 0,
            LeftSwapHomeAway = 1,
            RightSwapHomeAway = 2

        }
        #region Animation Constants
        /// <summary>
        /// Ids match the integer passed to OnAnimationCallback. The swap flare values 600 and 601
        /// are separate from Intro, Outro and Initial (0 to 2). Any other integer still casts
        /// without error and gives a value with no name.
        /// </summary>
        public enum eAnimationList
        {
            Intro = 0,
            Outro = 1,
            Initial = 2,
            SwapHomeAwayFlare = 600,
            SwapHomeAwayFlareOff = 601,
        };
        #endregion

        public UILabel title;
        public UISprite cursor_P1;
        public UISprite cursor_CPU;

        /// <summary>
        /// Kept private with a read-only accessor, so other code can use the sprite but cannot
        /// replace it.
        /// </summary>
        [SerializeField]
        UISprite _cursorGeneric;

        /// <summary>
        /// The three colours are read through P1Color, P2Color and CpuColor and cannot be changed
        /// from code.
        /// </summary>
        [SerializeField]
        Color _p1Color;
        [SerializeField]
        Color _p2Color;
        [SerializeField]
        Color _cpuColor;

        public GameObject HomeAwayPanel;
        public GameObject ReadyLabel;
        public UILabel Player1TeamLabel;
        public UILabel Player2TeamLabel;
        public UILabel Player1Side;
        public UILabel Player2Side;
        public GameObject[] Player1GameObjectToActivate;
        public GameObject[] Player1GameObjectToDeactivate;
        public GameObject[] Player2GameObjectToActivate;
        public GameObject[] Player2GameObjectToDeactivate;
        public GameObject Player1DataSection;
        public GameObject Player2DataSection;
        public GameObject Player2PickTeamButton;
        public GameObject Player1PickTeamButton;
        [SerializeField]
        MeshRenderer[] _blueStreaks;
        [SerializeField]
        Animator[] _animationController;
        /// <summary>
        /// Starts with an empty handler, so Invoke never meets a null delegate even when nothing
        /// has subscribed.
        /// </summary>
        public event Action<eAnimationList> OnAnimationFinished = (a) => { };

        #region Accessors
        public UISprite CursorGeneric
        {
            get { return _cursorGeneric; }
        }
        public Color P1Color
        {
            get { return _p1Color; }
        }
        public Color P2Color
        {
            get { return _p2Color; }
        }
        public Color CpuColor
        {
            get { return _cpuColor; }
        }
        public MeshRenderer[] BlueStreaks
        {
            get { return _blueStreaks; }
        }
      
        public Animator[] AnimationController
        {
            get { return this._animationController; }
        }

        #endregion

        #region Animation Callbacks
        /// <summary>
        /// Takes a plain int and casts it without checking, and subscribers are called at once on
        /// the calling thread.
        /// </summary>
        public void OnAnimationCallback(int animationId)
        {
            OnAnimationFinished.Invoke((eAnimationList)animationId);
        }
        #endregion

    }
}
