/*
 * Shows a lost-controller popup with one OK button and ends its context once select is pressed and
 * released, then reports the releasing device through the static onTrcDone event. Enter subscribes
 * to the focus controller's select input; Leave unsubscribes and clears the event's subscribers.
 */
using System.Collections.Generic;
using GameFramework;

namespace Game {
public class TrcComponent : GFContextLib.GFContextComponent  {
    public delegate void TrcDone(Device device);
    /// <summary>
    /// Starts with an empty handler so invoking it needs no null check.
    /// </summary>
    public static event TrcDone onTrcDone = delegate {};

    GFContextLib.GFContextMgr.ContextTransition _dialogTransition;

    bool wasPressed = false;

    public TrcComponent() : base(new GFContextLib.GFContextComponent.ActionTaskCount(0, 0, 1, 1, 0, 0), (GFContextLib.GFContextRunScope)0) {}

    /// <summary>
    /// True when the Trc flow manager's current context is the Trc context.
    /// </summary>
    public static bool IsActive() {
        uint activeContext = ManagerSingleton<BootManager>.Instance.GameContextSystem.GetContextMgr<TrcFlowContextMgr>().CurrentContextUid;
        return activeContext == (uint)TrcFlowContextMgr.ContextUid.eTrcContext;
    }

    protected override GFAsyncLib.GFAsyncTask Enter(uint aActionTask) {
        UIScreenViewMgr.Instance.FocusController.OnInputSelectReceived += OnSelectInput;
        UIScreenViewMgr.Instance.FocusController.ResetDevicesMapping();
        UIScreenViewMgr.Instance.FocusController.Activate();
        InitScreen();

        wasPressed = false;

        return AsyncTaskMgr.DoneInstance;
    }

    protected override GFAsyncLib.GFAsyncTask Leave(uint aActionTask) {
        UIScreenViewMgr.Instance.FocusController.OnInputSelectReceived -= OnSelectInput;

        // reset onTrcDone after done to prevent leaked callbacks among several calls to this component
        onTrcDone = delegate {};

        return AsyncTaskMgr.DoneInstance;
    }

    /// <summary>
    /// A release counts only after a press seen since Enter, so a release whose press came before
    /// the popup appeared is ignored.
    /// </summary>
    void OnSelectInput(bool isDown, Device device) {
        if(isDown) {
            wasPressed = true;
        }
        else if(!isDown && wasPressed) {
            // Copied before the end request because Leave replaces onTrcDone with an empty
            // delegate; the copy keeps the current subscribers called.
            TrcDone localCopy = onTrcDone;
            ContextMgr.RequestContextEnd();
            localCopy(device);
        }
    }

    void InitScreen()
    {
        string descString = UILocalization.kLostControllerDescription;

        PopupData data = new PopupData {
            PopupTitle = UILocalization.kLostControllerTitle,
            PopupDescription = descString,
            SortingType = ePopupButtonSorting.Horizontal,
            Data = new List<PopupButtonData> {
                new PopupButtonData {
                    Label = UILocalization.kPopupAnswerOk,
                }
            }
        };

        UIScreenFactory.TrcViewInstance.SetPopupWindow(data);

        // Reset focus
        UIScreenFactory.TrcViewInstance.SetPopupFocus(data.DefaultFocus);
    }
}
}
