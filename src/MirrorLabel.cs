/*
 * Copies LabelToMirror's text into this object's UILabel every frame.
 */
using UnityEngine;

public class MirrorLabel : MonoBehaviour
{
  public UILabel LabelToMirror;

  private UILabel _label;

  private void Awake()
  {
    _label = GetComponent<UILabel>();
  }

  private void Update()
  {
    _label.text = LabelToMirror.text;
  }
}
