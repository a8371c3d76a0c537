// Stand-in for NGUI 3.x's UIRect (the UI library): the base of widgets and panels, with its anchors
// and cached transform. No layout is rebuilt: anchors hold the values the code sets.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public class AnchorPoint
    {
        public Transform target;
        public float relative = 0f;
        public int absolute = 0;

        public AnchorPoint() { }
        public AnchorPoint(float relative) { this.relative = relative; }
    }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint(1f);

    public GameObject cachedGameObject { get { return gameObject; } }
    public Transform cachedTransform { get { return transform; } }

    public abstract float alpha { get; set; }

    /// <summary>Alpha times the alpha of every panel above, as NGUI draws it.</summary>
    public abstract float finalAlpha { get; }

    /// <summary>The nearest UIPanel on start or above it.</summary>
    protected static UIPanel FindPanel(Transform start)
    {
        Transform t = start;
        while (t != null)
        {
            UIPanel panel = t.GetComponent<UIPanel>();
            if (panel != null) return panel;
            t = t.parent;
        }
        return null;
    }
}
