// Stand-in for NGUI 3.x's UIWrapContent (the UI library): keeps its children in a line itemSize apart,
// along the scroll view's direction.
using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
    public int itemSize = 100;

    /// <summary>Orders the children by where they sit along the scroll direction, then spaces them
    /// itemSize apart from the first. Without a scroll view above, nothing moves.</summary>
    public void SortBasedOnScrollMovement()
    {
        UIScrollView scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (scrollView == null) return;
        bool horizontal = scrollView.movement == UIScrollView.Movement.Horizontal;

        List<Transform> children = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            children.Add(transform.GetChild(i));
        }
        if (horizontal) children.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
        else children.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));

        for (int i = 0; i < children.Count; i++)
        {
            Transform t = children[i];
            t.localPosition = horizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
        }
    }
}
