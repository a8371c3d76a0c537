using System;
using System.Collections.Generic;
using UnityEngine;
using GameFramework;

namespace Game
{
	// prompts are stored from left to right in _activePrompts:
	// e.g.
	// A: steal 2nd | B: steal 3rd | Y: throw home
	// _activePrompts[0] = "A: steal 2nd"
	// _activePrompts[1] = "B: steal 3rd"
	// _activePrompts[2] = "Y: throw home"
	//
	// To remove prompts, pass the index as it is stored in _activePrompts
	// to Remove.  For example, to remove "Y: throw home", you would
	// call Remove(2), since "Y: throw home" is the third prompt in
	// the list (index 2, since arrays are zero-indexed).
	//
	// To remove the first prompt, you'd call Remove(0);  
	public class UIButtonPrompts : MonoBehaviour
	{
		/// <summary>
		/// Order must follow the bit position of each PromptType flag, because Add picks the sprite
		/// at index log2(flag). For example, eLB_Button is 0x10, which gives log2(16) = 4 and so
		/// "button_L1". A new flag needs its name added at the same position.
		/// </summary>
		private static readonly string[] _promptTextures = new string[]{  // desired prompt glyph names in order, for each prompt group
				// GamePad Group
					"button_1",
					"button_2",
					"button_3",
					"button_4",
					"button_L1",
					"button_R1",
					"button_Start",
					"button_L2",
					"button_R2",
					"button_LR",
					"Thumbstick",			
					"Stick_Left",
					"Stick_Right",
					"Stick_Up",
					"Stick_Down",
					"Stick_LR",
					"DPad",
					"DPad_Left",			
					"DPad_Right",
					"DPad_Up",
					"DPad_Down",
					"DPad_LR",
					};


		private static readonly UIFocusController.GenericInputs[] _promptActions = new UIFocusController.GenericInputs[]  // messages to fake per prompt
				{
				UIFocusController.GenericInputs.InputsCountStart,   // action for "button_1" is to invoke the "start" action on the focused button regardless of which action that is.
				UIFocusController.GenericInputs.Back,             // action for "button_2" is to fake a "back" on the focused item
				UIFocusController.GenericInputs.Action1,          // action for "button_3" is to fake an "Action1" on the focused item
				UIFocusController.GenericInputs.Action2,          // action for "button_4" is to fake an "Action2" on the focused item
				UIFocusController.GenericInputs.LeftBumper,       // action for "button_L1" is to fake an "LeftBumper" on the focused item
				UIFocusController.GenericInputs.RightBumper,      // action for "button_R1" is to fake an "RightBumper" on the focused item
				UIFocusController.GenericInputs.Start,            // action for "button_Start" is to fake an "Start" on the focused item
				UIFocusController.GenericInputs.LeftTrigger,
				UIFocusController.GenericInputs.RightTrigger      // fakes a "RightTrigger" on the focused item
				};

		// static constants
		private static readonly float kCurrentSideLength = 30f;
		/// <summary>
		/// Awake moves the parent to y = -540 so the whole bar starts off screen.
		/// </summary>
		private static readonly float kYMenuOffset = 540.0f;

		/// <summary>
		/// Every prompt is placed 11 units above the background's origin on y.
		/// </summary>
		private static readonly float kYPromptElementOffset = 11f;
		/// <summary>
		/// Added to the collider width so the press area reaches a little past the icon and half
		/// the label.
		/// </summary>
		private const float kPaddingOverTextInPromtButton =12f;

		/// <summary>
		/// Each member is a single bit, and its bit position is its index into _promptTextures.
		/// </summary>
		[Flags]
		public enum PromptType
		{
			eA_Button =            0x00000001,
			eB_Button =            0x00000002,
			eX_Button =            0x00000004,
			eY_Button =            0x00000008,
			eLB_Button =           0x00000010,
			eRB_Button =           0x00000020,
			eStart_Button =        0x00000040,
			eLT_Button =           0x00000080,
			eRT_Button =           0x00000100,
			eLR_Button =           0x00000200,
			eThumbstick =          0x00000400,
			eThumbstick_Left =     0x00000800,
			eThumbstick_Right =    0x00001000,
			eThumbstick_Up =       0x00002000,
			eThumbstick_Down =     0x00004000,
			eThumbstick_LeftRight =0x00008000,
			eDPad =                0x00010000,
			eDPad_Left =           0x00020000,
			eDPad_Right =          0x00040000,
			eDPad_Up =             0x00080000,
			eDPad_Down =           0x00100000,
			eDPad_LeftRight =      0x00200000,
		}    // make these (can use | operator to combine these and pass 

		[Flags]
		public enum MobilePromptType
		{
			eRunning_Button =   0x00000001,
			eAdvanceAll_Button =  0x00000002,
			eReturnAll_Button =  0x00000004,
			eThrow_Button =    0x00000008,
			eSwitchFielders_Button = 0x00000010,
			eCutOff_Button = 0x00000020,
			eSwing_Button = 0x00000040,
			eBunt_Button =  0x00000080, 
			eDPad =          0x00000100,
			ePause_Button =   0x00000200,
			eShow_Info =      0x00000400,
			eBaseRunners =    0x00000800,
			ePitch_Button =   0x00001000,
			eDPad_Up =        0x00002000,
			eDPad_Down =      0x00004000,
			eDPad_Left =      0x00008000,
			eDPad_Right =     0x00010000,
			eDPad_LeftRight =     0x00020000,
			ePitcher_MoveArrows = 0x00040000,
		}
		[SerializeField]
		private PlatformDependentAtlas _promptAtlas;
		public UIAtlas PromptAtlas
		{
			get
			{
				return (UIAtlas)_promptAtlas;
			}
		}

		// Members
		private List<GameObject> _activePrompts;    // used to track what prompts are actually active (the ones you can see

		// To track the second collection of prompts for baserunning.
		private List<GameObject> _activePrompts2;
		private List<GameObject> _activeLeftPrompts2;
		private List<GameObject> _activeRightPrompts2;
		float _currentRightSideLenght2 = 0.0f;
		float _currentLeftSideLenght2 = 0.0f;
		/// <summary>
		/// Pool of prompt objects built in the editor. The first bar takes from index 0 and the
		/// second bar from index 4.
		/// </summary>
		[SerializeField]
		private List<GameObject> _prompts = null;  // need to create the prompts in the editor for this one
		[SerializeField]
		private GameObject _primaryBackground = null;  // provides a “panelless” look, but all of the prompts are organized based on the size of this button (also, this is the containing type for interacting buttons)
		[SerializeField]
		private float _deltaBetweenButtonPrompts;       // X Offset from prompt to prompt
		[SerializeField]
		private Vector3 _leftPromptsInitialPosition2;   // Initial Left and Right positions for BaseRunningPrompts
		[SerializeField]
		private Vector3 _rightPromptsInitialPosition2;   

		public GameObject PrimaryBackground
		{
			get { return _primaryBackground; }
		}

		public float DeltaBetweenButtonPrompts
		{
			get { return _deltaBetweenButtonPrompts; }
			set { _deltaBetweenButtonPrompts = value; }
		}

		public Vector3 LeftPromptsInitialPosition2
		{
			get { return _leftPromptsInitialPosition2; }
		}

		public Vector3 RightPromptsInitialPosition2
		{
			get { return _rightPromptsInitialPosition2; }
		}

		/// <summary>
		/// The lists are created here, so Add, Add2, Remove and Count all rely on Awake having run
		/// first.
		/// </summary>
		void Awake()
		{
			_activePrompts = new List<GameObject>();
			_activePrompts2 = new List<GameObject>();
			_activeLeftPrompts2 = new List<GameObject>();
			_activeRightPrompts2 = new List<GameObject>();
			_currentRightSideLenght2 = 0.0f;
			_currentLeftSideLenght2 = 0.0f;
			// Every child starts hidden, and Add turns pooled prompts back on one at a time.
			foreach (Transform promptButton in transform)
			{
				if (PromptAtlas != null)
				{
					UISprite existingSprite = promptButton.GetComponentInChildren<UISprite>();   // assume that prompt atlas has icons already, so no need to set _promptTextures
					if (existingSprite != null)
					{
						existingSprite.atlas = PromptAtlas;
					}
				}
				promptButton.gameObject.SetActive(false);   // hide everything by default.
			}

			//Hide prompts
			transform.parent.transform.localPosition = new Vector3(transform.localPosition.x, -kYMenuOffset, transform.localPosition.z);  // put container off the screen
		}

		void OnDestroy()
		{
		}

		public void Add(PromptType promptType, string promptString, bool makePixelPerfect)
		{
			Add(promptType, promptString, makePixelPerfect, DeltaBetweenButtonPrompts);
		}

		public void Add(PromptType promptType, string promptString)
		{
			Add(promptType, promptString, false, DeltaBetweenButtonPrompts);
		}

		/// <summary>
		/// promptIndex must be within 0..Count-1, or RemoveAt throws. Later prompts shift down by
		/// one, while the remaining positions and the background width stay as they are until the
		/// next Add.
		/// </summary>
		public void Remove(int promptIndex)
		{
			GameObject promptToRemove = _activePrompts[promptIndex];
			UILabel promptLabel = promptToRemove.GetComponentInChildren<UILabel>();

			_activePrompts[promptIndex].SetActive(false);
			_activePrompts.RemoveAt(promptIndex);
 		}
		
		public int Count
		{
			get { return _activePrompts.Count; }
		}

		public void Add(PromptType promptType, string promptString, bool makePixelPerfect, float deltaBetweenButtonsValue)
		{
			// When every pooled prompt is already active, the call does nothing, so the bar never
			// holds more than _prompts.Count prompts.
			if (_activePrompts.Count < _prompts.Count)   // enough resources to create more of these prompts
			{
				GameObject newPromptToAdd = _prompts[_activePrompts.Count];  // select next prompt to use
				newPromptToAdd.SetActive(true);
				UISprite newPromptToAddSprite = newPromptToAdd.GetComponentInChildren<UISprite>();
				if (newPromptToAddSprite != null)
				{
					// Pass a single flag here. A combined value truncates to the highest set bit,
					// so 0x3 gives log2 ≈ 1.58, which becomes index 1.
					newPromptToAddSprite.spriteName = _promptTextures[(int)Math.Log((Int64)promptType,2)];

					if(makePixelPerfect)
					{
						newPromptToAddSprite.MakePixelPerfect();
					}
					else
					{
						// Desktop atlases get a fixed 36-unit icon height. Wide source sprites get
						// a wider icon: over 100 pixels becomes 54, and over 150 becomes 72. The
						// height check stops a second call from shifting the icon again.
						if (((UIAtlas)_promptAtlas).name.Contains("Windows") || ((UIAtlas)_promptAtlas).name.Contains("MacOSX"))
						{
							if (newPromptToAddSprite.height != 36)
							{
								newPromptToAddSprite.height = 36;
								newPromptToAddSprite.width = 36;

								if (((UIAtlas)_promptAtlas).GetSprite(newPromptToAddSprite.spriteName).width > 100)
								{
									newPromptToAddSprite.width = 54;                            				
								}
								if (((UIAtlas)_promptAtlas).GetSprite(newPromptToAddSprite.spriteName).width > 150)
								{
									newPromptToAddSprite.width = 72;                            				
								}
								
								// Raises the icon by a quarter of its new height, which is 36 / 4
								// = 9 units.
								newPromptToAddSprite.cachedTransform.localPosition = newPromptToAddSprite.cachedTransform.localPosition.WithY(newPromptToAddSprite.cachedTransform.localPosition.y + newPromptToAddSprite.height / 4f);
							}
						}
					}
				}

				SetInFocusAndActivate setInFocus = newPromptToAdd.GetComponentInChildren<SetInFocusAndActivate>();
								
				Debug.Log(promptType + " with index " + (int)promptType);

				int promptActionIndex = (int)Math.Log((Int64)promptType,2);
				if (setInFocus != null && promptActionIndex < _promptActions.Length)
				{
					setInFocus.InputsToFake[0] = _promptActions[promptActionIndex];  // for steal 2nd/steal 3rd switch
				}
				
				UILabel newPromptToAddLabel = newPromptToAdd.GetComponentInChildren<UILabel>();
				if (newPromptToAddLabel != null)
				{
					newPromptToAddLabel.text = promptString;
				}
				_activePrompts.Add(newPromptToAdd);

				var diamondVisionButton = newPromptToAdd.transform.FindChild("PromptButton").gameObject;
				// The collider covers the icon plus half the label, plus 12 of padding, and it
				// needs both a label and a sprite. For a label 100 wide and an icon 36 wide, the
				// size is 50 + 36 + 12 = 98 and the center is 25 + 18 = 43.
				diamondVisionButton.SetActive(true);

				(diamondVisionButton.collider as BoxCollider).size = new Vector3(newPromptToAddLabel.localSize.x / 2 + newPromptToAddSprite.width + kPaddingOverTextInPromtButton, newPromptToAddSprite.height, 1);
				(diamondVisionButton.collider as BoxCollider).center = new Vector3(newPromptToAddLabel.localSize.x / 4 + newPromptToAddSprite.width/2, 0, 0);

				// Only A/Start, B, X and Y overwrite the PromptButton's faked input. Every other
				// type keeps what its prefab holds.
				switch(promptType)
				{
					case PromptType.eA_Button:
					case PromptType.eStart_Button:
						diamondVisionButton.GetComponent<SetInFocusAndActivate>().InputsToFake[0] = UIFocusController.GenericInputs.InputsCountStart;   // for steal 2nd/steal 3rd switch
					break;
					case PromptType.eB_Button:

						diamondVisionButton.GetComponent<SetInFocusAndActivate>().InputsToFake[0] = UIFocusController.GenericInputs.Back;   // for steal 2nd/steal 3rd switch
					break;
					case PromptType.eX_Button:
						diamondVisionButton.GetComponent<SetInFocusAndActivate>().InputsToFake[0] = UIFocusController.GenericInputs.Action1;   // for steal 2nd/steal 3rd switch
					break;
					case PromptType.eY_Button:
						diamondVisionButton.GetComponent<SetInFocusAndActivate>().InputsToFake[0] = UIFocusController.GenericInputs.Action2;   // for steal 2nd/steal 3rd switch
					break;
				}

				// This block resizes all prompts to fit into the width of the primary button
				float totalPromptWidth = 2* kCurrentSideLength;       // add in the "currentSideLength of 30 pixel on either side of Background
				foreach (GameObject activePrompt in _activePrompts)
				{
					totalPromptWidth += NGUIMath.CalculateRelativeWidgetBounds(activePrompt.transform).size.x;
				}
				
				_primaryBackground.GetComponent<UISprite>().width = (int)(totalPromptWidth + (_activePrompts.Count - 1) * DeltaBetweenButtonPrompts);  // resize primary buttons
				// This starts 30 units in from the background's left edge. With a center of 0 and
				// a width of 340, that is -170 + 30 = -140.
				float widthOffset = kCurrentSideLength + (_primaryBackground.GetComponent<UISprite>().CalculateBounds().center.x - _primaryBackground.GetComponent<UISprite>().width / 2f);  // where the left most prompts should placed (always 30 pixels from the inside edge of the frame)
				// Prompts are laid out left to right in list order, so list index matches
				// on-screen order.
				foreach (GameObject activePrompt in _activePrompts)
				{
					activePrompt.gameObject.transform.localPosition = new Vector3(widthOffset, kYPromptElementOffset, 0.0f);  // resize and reposition the prompts - note the y offset of 11 relative to the background frame
					widthOffset += NGUIMath.CalculateRelativeWidgetBounds(activePrompt.transform).size.x + DeltaBetweenButtonPrompts;  // prepare to place the next one to the right of the last
				}
				
				
			
				
			}
		}

		// sets the prompts on the second bar starting at _prompts[4], for autotool/baserunning
		public void Add2(PromptType promptType, string promptString, bool makePixelPerfect)
		{
			Add2(promptType, promptString, makePixelPerfect, DeltaBetweenButtonPrompts);
		}

		public void Add2(PromptType promptType, string promptString)
		{
			Add2(promptType, promptString, false, DeltaBetweenButtonPrompts);
		}

		public void Add2(PromptType promptType, string promptString, bool makePixelPerfect, float deltaBetweenButtonsValue)
		{
			// The second bar draws from _prompts[4] onward, so its capacity is _prompts.Count - 4.
			if ((_activePrompts2.Count + 4) < _prompts.Count)   // enough resources to create more of these prompts
			{
				GameObject newPromptToAdd = _prompts[_activePrompts2.Count + 4];  // select next prompt to use
				newPromptToAdd.SetActive(true);
				UISprite newPromptToAddSprite = newPromptToAdd.GetComponentInChildren<UISprite>();
				
				// The atlas is assigned with DeviceIndex 0 and set back to 1 at the end, whatever
				// it held before.
				_promptAtlas.DeviceIndex = 0;
				newPromptToAddSprite.atlas = (UIAtlas)_promptAtlas;
				if (newPromptToAddSprite != null)
				{
					newPromptToAddSprite.spriteName = _promptTextures[(int)Math.Log((Int64)promptType,2)]; 
					if (makePixelPerfect)
					{
						newPromptToAddSprite.MakePixelPerfect();
					}
					else
					{
						if (((UIAtlas)_promptAtlas).name.Contains("Windows") || ((UIAtlas)_promptAtlas).name.Contains("MacOSX"))
						{
							if (newPromptToAddSprite.height != 36)
							{
								newPromptToAddSprite.height = 36;
								newPromptToAddSprite.width = 36;

								if (((UIAtlas)_promptAtlas).GetSprite(newPromptToAddSprite.spriteName).width > 100)
								{
									newPromptToAddSprite.width = 54;
								}
								if (((UIAtlas)_promptAtlas).GetSprite(newPromptToAddSprite.spriteName).width > 150)
								{
									newPromptToAddSprite.width = 72;
								}

								newPromptToAddSprite.cachedTransform.localPosition = newPromptToAddSprite.cachedTransform.localPosition.WithY(newPromptToAddSprite.cachedTransform.localPosition.y + newPromptToAddSprite.height / 4f);
							}
						}
					}
				}			
				
				UILabel newPromptToAddLabel = newPromptToAdd.GetComponentInChildren<UILabel>();
				if (newPromptToAddLabel != null)
				{
					newPromptToAddLabel.text = promptString;
				}
				_activePrompts2.Add(newPromptToAdd);
				_promptAtlas.DeviceIndex = 1;
			}
		}

		public void RemoveAllPrompts()
		{
			foreach(var item in _activePrompts) 
			{
				item.SetActive(false);
			}

			_activePrompts.Clear();
		}

		/// <summary>
		/// This reverses the desktop enlargement from Add2 before hiding, so a pooled prompt
		/// returns to 18 × 18 at its former position.
		/// </summary>
		public void RemoveAllPrompts2()
		{
			foreach (var item in _activePrompts2)
			{
				UISprite newPromptToAddSprite = item.GetComponentInChildren<UISprite>();
				if (newPromptToAddSprite != null)
				{
					if (newPromptToAddSprite.height != 18)	// fail safe check, not really needed but made sure the sprite dimensions don't change
					{
						// This must run before the height reset, because the shift uses the
						// current height: 36 / 4 = 9 undoes the earlier raise, while using 18
						// would lower it by only 4.5.
						newPromptToAddSprite.cachedTransform.localPosition = newPromptToAddSprite.cachedTransform.localPosition.WithY(newPromptToAddSprite.cachedTransform.localPosition.y - newPromptToAddSprite.height / 4f);
						newPromptToAddSprite.height = 18;
						newPromptToAddSprite.width = 18;
					}
				}
				
				item.SetActive(false);
			}

			_activePrompts2.Clear();
			_activeLeftPrompts2.Clear();
			_activeRightPrompts2.Clear();
			_currentRightSideLenght2 = 0.0f;
			_currentLeftSideLenght2 = 0.0f;
		}

		/// <summary>
		/// After this, _activePrompts and _prompts are null, so any later Add, Remove or Count
		/// throws. The pooled objects are only dropped from the list, not destroyed.
		/// </summary>
		public void Destroy()
		{
			RemoveAllPrompts();
			_activePrompts = null;
			_prompts.Clear();
			_prompts = null;
		}
 	}
}
