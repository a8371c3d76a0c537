/*
 * Builds a row of button prompts under a container and sizes a backing sprite to fit them. Set
 * starts a fresh tracking list and calls Add once per prompt, choosing a Left, Right, Center or
 * CenterAlone sprite from the prompt's place in the list. Each Add instantiates the prefab, wires
 * its faked input, label and collider, then recomputes the backing width and lays out every
 * tracked prompt again. SetPromptUsable toggles a tracked prompt by type, and container children
 * are destroyed on enable and on destroy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
  /// <summary>
  /// A script that sets & displays prompt buttons on the interface; it sets where they generate based on their
  /// configuration; this is for our StageOptions screens, which have a single list that contains the
  /// start/back/action buttons on the interface which was done for getting the desired layout.
  /// </summary>
  public class OptionsHeader : MonoBehaviour
  {
    #region Variables
    [SerializeField]
    private ButtonPrompt _buttonPromptPrefab = null;

    [SerializeField]
    private UIWidget _promptsContainer = null;

    [SerializeField]
    private GameObject _headerBacking = null;

    /// <summary>
    /// This is the horizontal gap between neighbouring prompts. It is used both in the backing
    /// width and in the spacing of positions.
    /// </summary>
    [SerializeField]
    private float _deltaBetweenButtonPrompts;

    /// <summary>
    /// This holds only prompts created since the last Set. Layout and SetPromptUsable use this
    /// list, not the container's children.
    /// </summary>
    private List<GameObject> _activePrompts = null;

    public float DeltaBetweenButtonPrompts
    {
      get
      {
        return _deltaBetweenButtonPrompts;
      }
      set
      {
        _deltaBetweenButtonPrompts = value;
      }
    }
    #endregion

    protected virtual void OnEnable()
    {
      _activePrompts = new List<GameObject>();
      _activePrompts.Clear();
      // Children left in the container are destroyed each time the object is enabled.
      DestroyPrompts();
    }

    protected virtual void OnDestroy()
    {
      DestroyPrompts();

      if(_activePrompts != null)
      {
        _activePrompts.Clear();
      }
      _activePrompts = null;
    }

    private void DestroyPrompts()
    {
      // Destroy is deferred until the end of the frame, so the children stay in place and indexing
      // up to childCount visits each one.
      for (int i = 0; i < _promptsContainer.transform.childCount; i++)
      {
        Destroy(_promptsContainer.transform.GetChild(i).gameObject);
      }
    }

    public void SetPromptUsable( PromptType type, bool usable )
    {
      // This finds the first prompt of the given type among the prompts of the last Set, not the
      // container's older children that wait to be destroyed. Duplicates after the first are left
      // unchanged.
      if(_activePrompts != null)
      {
        for (int i = 0; i < _activePrompts.Count; i++)
        {
          var prompt = _activePrompts[i].GetComponent<ButtonPrompt>();
          if(prompt != null && prompt.Type == type)
          {
            prompt.SetUsable(usable);
            break;
          }
        }
      }
    }


    /// <summary>
    /// Set resets only the tracking list, so children made by earlier calls stay under the
    /// container until DestroyPrompts runs. An empty list adds nothing and leaves the backing as it
    /// was.
    /// </summary>
    public void Set(List<ButtonPrompt> buttonPrompts)
    {
      _activePrompts = new List<GameObject>();
      for (int i = 0; i < buttonPrompts.Count; i++)
      {
        // A single prompt gets CenterAlone. With several, the first is Left, the last is Right and
        // any between are Center, so four prompts give Left, Center, Center, Right.
        if (buttonPrompts.Count == 1)
        {
          Add(buttonPrompts[i].Type, buttonPrompts[i].Label, this.DeltaBetweenButtonPrompts, ButtonPrompt.Position.CenterAlone);
        }
        else if (i == 0)
        {
          Add(buttonPrompts[i].Type, buttonPrompts[i].Label, this.DeltaBetweenButtonPrompts, ButtonPrompt.Position.Left);
        }
        else if (i == buttonPrompts.Count - 1)
        {
          Add(buttonPrompts[i].Type, buttonPrompts[i].Label, this.DeltaBetweenButtonPrompts, ButtonPrompt.Position.Right);
        }
        else
        {
          Add(buttonPrompts[i].Type, buttonPrompts[i].Label, this.DeltaBetweenButtonPrompts, ButtonPrompt.Position.Center);
        }
      }
    }

    private void Add(PromptType promptType, string promptString, float deltaBetweenButtonsValue, ButtonPrompt.Position pos)
    {
      var buttonPrompt = (NGUITools.AddChild(this._promptsContainer.gameObject, this._buttonPromptPrefab.gameObject));
      var buttonPromptComp = buttonPrompt.GetComponent<ButtonPrompt>();
      buttonPromptComp.SetSprite(pos);
      buttonPromptComp.gameObject.SetActive(true);

      // The prefab needs a child named PromptButton. Its SetInFocusAndActivate fakes the generic
      // input matching the prompt type, and types not listed here leave the prefab's first input
      // unchanged.
      GameObject promptButton = buttonPromptComp.transform.FindChild("PromptButton").gameObject;
      SetInFocusAndActivate setInFocusAndActivate = promptButton.GetComponent<SetInFocusAndActivate>();
      if (setInFocusAndActivate != null)
      {
        switch (promptType)
        {
          case PromptType.eA_Button:
          case PromptType.eStart_Button:
            setInFocusAndActivate.InputsToFake[0] = UIFocusController.GenericInputs.InputsCountStart;
            break;
          case PromptType.eB_Button:
            setInFocusAndActivate.InputsToFake[0] = UIFocusController.GenericInputs.Back;
            break;
          case PromptType.eX_Button:
            setInFocusAndActivate.InputsToFake[0] = UIFocusController.GenericInputs.Action1;
            break;
          case PromptType.eY_Button:
            setInFocusAndActivate.InputsToFake[0] = UIFocusController.GenericInputs.Action2;
            break;
          case PromptType.eLB_Button:
            setInFocusAndActivate.InputsToFake[0] = UIFocusController.GenericInputs.LeftBumper;
            break;
          case PromptType.eLR_Button:
            setInFocusAndActivate.InputsToFake[0] = UIFocusController.GenericInputs.RightBumper;
            break;
        }
      }

      if (buttonPromptComp.Sprite != null)
      {
        // Type is recorded only when the prompt has a Sprite, and SetPromptUsable matches prompts
        // on Type.
        buttonPromptComp.Type = promptType;
        buttonPromptComp.Sprite.width = (int)buttonPromptComp.Width;
        buttonPromptComp.Sprite.height = (int)buttonPromptComp.Height;
      }

      if (buttonPromptComp.TextField != null)
      {
        buttonPromptComp.TextField.text = promptString;
      }

      (promptButton.collider as BoxCollider).size = new Vector3(buttonPromptComp.Width, buttonPromptComp.Height, 1f);

      _activePrompts.Add(buttonPrompt);

      //now recalculate the space these take up so we can adjust the backing to those 
      float tempSum = 0f;
      // The backing width is the summed bounds of all tracked prompts plus one gap between each
      // pair. Widths of 100, 120 and 100 with a gap of 20 give 320 + 40 = 360.
      foreach (var activePrompt in _activePrompts)
      {
        tempSum += NGUIMath.CalculateRelativeWidgetBounds(activePrompt.transform).size.x;
      }

      _headerBacking.GetComponent<UISprite>().width = (int)(tempSum + (_activePrompts.Count - 1) * DeltaBetweenButtonPrompts);

      // Layout starts at the backing's left edge plus half of the newest prompt's Width. With the
      // backing centered at 0, 360 wide, and a Width of 100, the prompts land at -130, -10 and
      // 130.
      float center = _headerBacking.GetComponent<UISprite>().CalculateBounds().center.x - _headerBacking.GetComponent<UISprite>().width / 2f + buttonPromptComp.Width / 2f;

      foreach (var activePrompt in _activePrompts)
      {
        activePrompt.gameObject.transform.localPosition = new Vector3(center, 0f, 0f);
        center += NGUIMath.CalculateRelativeWidgetBounds(activePrompt.transform).size.x + DeltaBetweenButtonPrompts;
      }
    }
  }
}
