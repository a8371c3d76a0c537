/*
 * Variant of the global-data listener for contexts that take MultiplayerManager's connection
 * events directly. Enter stops GlobalData's in-game multiplayer listening and subscribes the
 * handlers, and Leave removes them and restarts that listening, so the two must stay balanced.
 * Server and player connections both close any open popup and go straight to the friendly lobby,
 * with no Demo-mode branch and no confirmation popup.
 */
using UnityEngine;
using GFContextLib;
using GFAsyncLib;

namespace Game {
    public abstract class MultiplayerManagerCallbackListenerComponent : MultiplayerGlobalDataListenerComponent {
        public MultiplayerManagerCallbackListenerComponent(GFContextComponent.ActionTaskCount taskCount, GFContextRunScope aRunScope = 0)
            : base(taskCount, aRunScope) {
        }

        protected override GFAsyncTask Enter(uint aActionTask) {
            //Stop listening to ingame multiplayer connection flags
            ManagerSingleton<GlobalData>.Instance.StopIngameMultiplayerListening();
			
			//enable direct callbacks for ingame multi-connecting
            ManagerSingleton<MultiplayerManager>.Instance.onConnectedToServer += this.GenericOnConnectedToSomeone;
            ManagerSingleton<MultiplayerManager>.Instance.onPlayerConnected += this.GenericOnConnectedToSomeone;
            // onFailedToConnect and onInviteAccepted are static events on MultiplayerManager,
            // unlike the instance events around them.
            MultiplayerManager.onFailedToConnect += this.GenericOnFailedToConnect;
            ManagerSingleton<MultiplayerManager>.Instance.onFailedToJoin += this.GenericOnFailedToJoin;
            MultiplayerManager.onInviteAccepted += this.GenericOnInviteAccept;
            ManagerSingleton<MultiplayerManager>.Instance.onDisconnected += this.GenericOnDisconnected;

            return base.Enter(aActionTask);
        }

        protected override GFAsyncTask Leave(uint aActionTask) {
			//Disable direct callbacks for ingame multi-connecting
            ManagerSingleton<MultiplayerManager>.Instance.onConnectedToServer -= this.GenericOnConnectedToSomeone;
            ManagerSingleton<MultiplayerManager>.Instance.onPlayerConnected -= this.GenericOnConnectedToSomeone;
            MultiplayerManager.onFailedToConnect -= this.GenericOnFailedToConnect;
            ManagerSingleton<MultiplayerManager>.Instance.onFailedToJoin -= this.GenericOnFailedToJoin;
            MultiplayerManager.onInviteAccepted -= this.GenericOnInviteAccept;
            ManagerSingleton<MultiplayerManager>.Instance.onDisconnected -= this.GenericOnDisconnected;

            //restore ingame multiplayer connection flag callbacks
            ManagerSingleton<GlobalData>.Instance.StartIngameMultiplayerListening();
			
            return base.Leave(aActionTask);
        }
        /// <summary>
        /// Join failures go through the same handling as connection failures.
        /// </summary>
        protected virtual void GenericOnFailedToJoin(ConnectionError errorCode) {
            this.GenericOnFailedToConnect(errorCode);
        }
        /// <summary>
        /// Same as the base handler except that it shows the auto-decline variant of the
        /// unavailable popup.
        /// </summary>
        protected override void GenericOnFailedToConnect(ConnectionError errorCode) {
            ReactivateInputs();

            // display failed to connect popup
            if(!ShowPopupForConnectionError(errorCode)) {
                DisplayPopUp(PopupTransitionMap.ePopupTransition.FriendlySessionUnavailableAutoDecline);
            }
        }

        /// <summary>
        /// Unlocks inputs that DeactivateInputs locked during a join and closes any open popup
        /// before requesting the lobby.
        /// </summary>
        protected virtual void GenericOnConnectedToSomeone() {
            ReactivateInputs();

            // close potential popups
            ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextEnd();

            // leave main menu
            ContextMgr.RequestContextTransition(
                (uint)GameFlowContextMgr.ContextUid.eFriendlyModeContext,
                0,
                GetDevice(),
                true
            );
        }


        /// <summary>
        /// The polled flags in Run and the FriendlyInviteAccepted popup answer also lead to the
        /// direct lobby transition here.
        /// </summary>
        protected override void GenericConnectedToServer() {
            this.GenericOnConnectedToSomeone();
        }

        protected override void GenericPlayerConnected() {
            this.GenericOnConnectedToSomeone();
        }

        protected virtual void GenericOnDisconnected() {
        }
    }
}
