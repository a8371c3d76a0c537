/*
 * Holds serialized sprite, size and UI2DSprite references with no behaviour.
 */
using UnityEngine;

public class PS4Sprite : MonoBehaviour {

  [SerializeField] private UI2DSprite _ui2dsprite;

  [SerializeField] private int _width;
  [SerializeField] private int _height;

  [SerializeField] private Sprite _sprite;
}
