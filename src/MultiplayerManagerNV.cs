using UnityEngine;

// Network views are not instantiated over the network; they are attached to existing network view IDs. This class allows us to do so.
public class MultiplayerManagerNV : MonoBehaviour
{
    /// <summary>
    /// Copies this view's ID onto the manager's NetworkView and parents this object under the
    /// manager.
    /// </summary>
    void OnNetworkInstantiate(NetworkMessageInfo info)
    {
        ManagerSingleton<MultiplayerManager>.Instance.networkView.viewID = networkView.viewID;
        transform.parent = ManagerSingleton<MultiplayerManager>.Instance.transform;
        ManagerSingleton<MultiplayerManager>.Instance.SetManagerNV(gameObject);
    }
}
