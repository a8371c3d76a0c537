// Stand-in for Unity's standard image effects (AntialiasingAsPostEffect): an antialiasing camera
// effect; the game only switches it on and off.
using UnityEngine;

public class AntialiasingAsPostEffect : MonoBehaviour
{
}
