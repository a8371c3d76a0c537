/*
 * In Awake, spawns GameObjectToSpawn without a null check. The copy becomes a child of this
 * transform, with local position, rotation and scale reset.
 */
using UnityEngine;
namespace Game
{
  public class PlatformSpecificSpawner : MonoBehaviour
  {
    public PlatformDependentGameObject GameObjectToSpawn;
    void Awake()
    {
      var gameObject = (GameObject)Instantiate( (GameObject)GameObjectToSpawn );
      gameObject.transform.parent = this.transform;
      gameObject.transform.localPosition = Vector3.zero;
      gameObject.transform.localRotation = Quaternion.identity;
      gameObject.transform.localScale = Vector3.one;
    }
  }
}
