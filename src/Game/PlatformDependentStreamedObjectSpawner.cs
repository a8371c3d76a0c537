/*
 * In Start, spawns the object held by GameObjectToSpawn if it converts to a non-null GameObject.
 * The copy becomes a child of this transform, with local position, rotation and scale reset.
 */
using UnityEngine;
namespace Game
{
  public class PlatformDependentStreamedObjectSpawner : MonoBehaviour
  {
    public PlatformDependentStreamedGameObject GameObjectToSpawn;

    void Start()
    {
      if( (GameObject)GameObjectToSpawn != null )
      {
        var gameObject = (GameObject)Instantiate( (GameObject)GameObjectToSpawn );
        gameObject.transform.parent = this.transform;
        gameObject.transform.localPosition = Vector3.zero;
        gameObject.transform.localRotation = Quaternion.identity;
        gameObject.transform.localScale = Vector3.one;
      }
    }
  }
}
