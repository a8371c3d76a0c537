/*
 * Exposes the inspector-assigned color square sprite through a read-only property.
 */
using UnityEngine;

public class PlayerInfoPanelColoredLayerVariables : MonoBehaviour
{
  [SerializeField]
  private UISprite _colorSquare = null;
  public UISprite ColorSquare
  {
    get { return _colorSquare; }
  }
}
