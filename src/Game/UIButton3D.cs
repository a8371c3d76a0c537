/*
 * Shows one of four child objects to stand for a 3D button's look, driven by the press and focus
 * callbacks. Every change goes through SetState, which hides all four and then activates the
 * requested one, or NormalState when the requested one is null. The enabled flag is the collider's
 * enabled flag, and toggling it swaps between the Normal and Disabled looks. Awake starts the
 * button in Normal.
 */
using UnityEngine;

//
// UIButton
// Serves as a general script that can swap out between different 3D buttons states
// All texture and button manipulation should be done thorough Atlas, Normal, and Colliders
//
namespace Game
{
	public class UIButton3D : MonoBehaviour
	{
		[SerializeField] private GameObject _normalState = null;
		[SerializeField] private GameObject _hoverState = null;
		[SerializeField] private GameObject _pressedState = null;
		[SerializeField] private GameObject _disabledState = null;

		public GameObject NormalState { get { return _normalState; } }
		public GameObject HoverState { get { return _hoverState; } }
		public GameObject PressedState { get { return _pressedState; } }
		public GameObject DisabledState { get { return _disabledState; } }

		public bool isEnabled
		{
			get
			{
				// With no collider the button reports disabled, and the setter below does nothing.
				Collider col = collider;
				return col && col.enabled;
			}
			set
			{
				Collider col = collider;
				if (col)
				{
					// Acting only on a real change keeps a repeated assignment from resetting a
					// hover or pressed look.
					if (col.enabled != value)
					{
						col.enabled = value;
						SetState(value ? NormalState : DisabledState);
					}
				}
			}
		}

		private void Awake()
		{
			SetState(NormalState);
		}

		public virtual void OnPress(bool isPressed)
		{
			if (isPressed)
			{
				SetState(PressedState);
			}
			else
			{
				// Releasing shows Hover rather than Normal; OnFocus(false) later returns it to
				// Normal.
				SetState(HoverState);
			}
		}

		public virtual void OnFocus(bool isOver) { 
			if (isOver)
			{
				SetState(HoverState);
			}
			else
			{
				SetState(NormalState);
			}
		}

		protected virtual void SetState(GameObject state)
		{
			HideAllStates();

			if (state != null)
			{
				state.SetActive(true);
			}
			else
			{
				SetState(NormalState);
			}
		}

		private void HideAllStates()
		{
			if (NormalState != null)
			{
				NormalState.SetActive(false);
			}
			if (HoverState != null)
			{
				HoverState.SetActive(false);
			}
			if (PressedState != null)
			{
				PressedState.SetActive(false);
			}
			if (DisabledState != null)
			{
				DisabledState.SetActive(false);
			}
		}
	}
}
