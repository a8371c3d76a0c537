// Stand-in for NGUI 3.x's NGUIMath (the UI library): the bounds of the widgets under a transform.
using UnityEngine;

public static class NGUIMath
{
    /// <summary>The box around every active, enabled widget under trans (trans included), in trans's
    /// local space; an empty box at the origin when there are none.</summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform trans)
    {
        if (trans == null) return new Bounds(Vector3.zero, Vector3.zero);
        UIWidget[] widgets = trans.GetComponentsInChildren<UIWidget>(false);
        bool found = false;
        Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);
        for (int i = 0; i < widgets.Length; i++)
        {
            UIWidget w = widgets[i];
            if (!w.enabled) continue;
            Vector3[] corners = w.worldCorners;
            for (int j = 0; j < corners.Length; j++)
            {
                Vector3 v = trans.InverseTransformPoint(corners[j]);
                if (!found)
                {
                    bounds = new Bounds(v, Vector3.zero);
                    found = true;
                }
                else
                {
                    bounds.Encapsulate(v);
                }
            }
        }
        return bounds;
    }
}
