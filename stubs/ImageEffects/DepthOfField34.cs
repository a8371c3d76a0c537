// Stand-in for Unity's standard image effects (DepthOfField34): a depth-of-field camera effect; the
// game only switches it on and off.
using UnityEngine;

public class DepthOfField34 : MonoBehaviour
{
}
