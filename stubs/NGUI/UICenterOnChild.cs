// Stand-in for NGUI 3.x's UICenterOnChild (the UI library): scrolls the panel above it so a child sits
// at the centre of the clipped area, and reports the child through onCenter.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    /// <summary>Called with the object centred on.</summary>
    public OnCenterCallback onCenter;

    GameObject mCenteredObject;

    public GameObject centeredObject { get { return mCenteredObject; } }

    /// <summary>Centres on target at once (the library springs there over a few frames).</summary>
    public void CenterOn(Transform target)
    {
        mCenteredObject = target != null ? target.gameObject : null;
        UIScrollView scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        UIPanel panel = scrollView != null ? scrollView.GetComponent<UIPanel>() : null;
        if (target != null && panel != null)
        {
            Transform pt = panel.cachedTransform;
            // Target and centre of the clipped area, both in the panel's space.
            Vector3 cp = pt.InverseTransformPoint(target.position);
            Vector2 co = panel.clipOffset;
            Vector3 offset = cp - new Vector3(co.x, co.y, 0f);
            if (scrollView.movement == UIScrollView.Movement.Horizontal) offset.y = 0f;
            if (scrollView.movement == UIScrollView.Movement.Vertical) offset.x = 0f;
            offset.z = 0f;
            scrollView.MoveRelative(-offset);
        }
        if (onCenter != null) onCenter(mCenteredObject);
    }
}
