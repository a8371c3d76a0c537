// Stand-in for NGUI 3.x's UICamera (the UI library): holds the hovered and selected objects and sends
// UI events as messages. No raycasting: whoever feeds input sets hoveredObject and selectedObject.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    static int mNotifying = 0;

    public static GameObject hoveredObject { get; set; }
    public static GameObject selectedObject { get; set; }

    /// <summary>True when go is the hovered or the selected object.</summary>
    public static bool IsHighlighted(GameObject go)
    {
        return go != null && (hoveredObject == go || selectedObject == go);
    }

    /// <summary>Sends funcName(obj) to go's scripts when go is active; notifications nested more
    /// than 10 deep are dropped.</summary>
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (mNotifying > 10) return;
        if (!NGUITools.GetActive(go)) return;
        mNotifying++;
        try
        {
            go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
        }
        finally
        {
            mNotifying--;
        }
    }
}
