using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Watches presses on its widget and reports where a swipe starts and where it ends; the
    /// listeners compare both positions to decide the swipe's direction.
    /// </summary>
    public class UISwipeMonitor : MonoBehaviour
    {
        /// <summary>
        /// Id of the pointer that makes the swipe (the mouse is 0).
        /// </summary>
        private const int kPointerSwipeId = 0;

        public event Action<UISwipeMonitor, int, Vector2> OnSwipeStarted = delegate { };
        public event Action<UISwipeMonitor, int, Vector2> OnSwipeEnded = delegate { };

        private bool _isSwiping;

        /// <summary>
        /// Sent by the UI camera when the pointer is pressed on or released from this widget.
        /// </summary>
        private void OnPress(bool isPressed)
        {
            Vector2 position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            if (isPressed)
            {
                _isSwiping = true;
                OnSwipeStarted(this, kPointerSwipeId, position);
            }
            else if (_isSwiping)
            {
                _isSwiping = false;
                OnSwipeEnded(this, kPointerSwipeId, position);
            }
        }

        private void OnDisable()
        {
            _isSwiping = false;
        }
    }
}
