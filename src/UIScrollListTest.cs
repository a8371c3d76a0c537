/*
 * Builds two scroll lists of six buttons each and lets the focus controller move through them.
 * Start fills both lists, records every button renderer as its own row in one navigation grid and
 * focuses the first button. Selecting an item hands control to the next of three devices, and
 * focus events recolor the item's label.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;

public class UIScrollListTest : MonoBehaviour 
{
    [SerializeField]
    GameObject listA;
    [SerializeField]
    GameObject listB;
    [SerializeField]
    GameObject buttonRenderer;

    const int buttonCount = 6;

    int _activeController;

    /// <summary>
    /// Rows of focusable objects. SetData appends one single-entry row per button with list A
    /// first, so rows 0 to 5 belong to A and rows 6 to 11 to B.
    /// </summary>
    List<List<GameObject>> _nav = new List<List<GameObject>>();

    // Use this for initialization
    void Start() 
    {
        InputUtils.Initialize();

        UIScrollList<CommonButtonData> scrollListA = new UIScrollList<CommonButtonData>(listA, buttonRenderer, buttonCount, new UnityEngine.Vector3(0, -75, 0), false);
        SetData(scrollListA, _nav);
        scrollListA.OnScrollListEvent += OnScrollListEvent;

        UIScrollList<CommonButtonData> scrollListB = new UIScrollList<CommonButtonData>(listB, buttonRenderer, buttonCount, new Vector3(0, -75, 0), false);
        SetData(scrollListB, _nav);
        scrollListB.OnScrollListEvent += OnScrollListEvent;

        // Initialize Focus.
        UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_nav, (GameFramework.Device)_activeController, UINavigation.eLoopType.Vertical, UISound.SoundEvent.eGeneric, true);
        // Focus starts on list A's first button for the current device index, which is 0 at start.
        UIScreenViewMgr.Instance.FocusController.SetFocus(_nav[0][0], (GameFramework.Device)_activeController, true);
        UIScreenViewMgr.Instance.FocusController.Activate();
    }

    void SetData(UIScrollList<CommonButtonData> scrollList, List<List<GameObject>> nav)
    {
        List<CommonButtonData> buttonData = new List<CommonButtonData>();
        for ( int index = 0; index < buttonCount; index++ )
        {
            CommonButtonData data = new CommonButtonData();
            data.Uid = index;
            data.Label = "Button" + index;
            buttonData.Add(data);
        }

        scrollList.SetData(buttonData);

        // Reads Renderers by the same index as the data, so the list needs at least one renderer
        // per data item.
        for ( int i = 0; i < buttonData.Count; i++ )
        {
            var temp = new List<GameObject>();
            temp.Add(scrollList.Renderers[i].gameObject);
            nav.Add(temp);
        }
    }

    void OnScrollListEvent(eScrollListEvents scrollListEvent, UIScrollList<CommonButtonData> scrollList, GameFramework.Device device, System.Object obj)
    {
        switch ( scrollListEvent )
        {
            case eScrollListEvents.ItemSelected:
                // Focus first moves to this object alone under the old device. The device index
                // then steps 0, 1, 2, 0, and the full grid goes to the new device, starting at
                // list A's first button.
                UIScreenViewMgr.Instance.FocusController.SetFocusGroup(new List<List<GameObject>> { new List<GameObject>() { gameObject } }, (GameFramework.Device)_activeController, UINavigation.eLoopType.Vertical, UISound.SoundEvent.eGeneric, true);
                UIScreenViewMgr.Instance.FocusController.SetFocus(gameObject, (GameFramework.Device)_activeController, true);
                UIScreenViewMgr.Instance.FocusController.Activate();

                _activeController = (_activeController + 1) % 3;

                UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_nav, (GameFramework.Device)_activeController, UINavigation.eLoopType.Vertical, UISound.SoundEvent.eGeneric, true);
                UIScreenViewMgr.Instance.FocusController.SetFocus(_nav[0][0], (GameFramework.Device)_activeController, true);
                UIScreenViewMgr.Instance.FocusController.Activate();
                break;

            case eScrollListEvents.ItemFocused:
                // For focus events, obj is cast to the item's int index into Renderers.
                var focusedRenderer = scrollList.Renderers[(int)obj];
                var focusedLabel = focusedRenderer.GetComponentInChildren<UILabel>();
                // A focused label gets this fully opaque color; the unfocused case below sets a
                // half-transparent one.
                focusedLabel.color = new Color(0.08984375f, 0.23046875f, 0.4921875f, 1f);
                break;

            case eScrollListEvents.ItemUnfocused:
                var unfocusedRenderer = scrollList.Renderers[(int)obj];
                var unfocusedLabel = unfocusedRenderer.GetComponentInChildren<UILabel>();
                unfocusedLabel.color = new Color(0.9921875f, 0.9921875f, 0.9921875f, 0.5f);
                break;
        }
    }
}
