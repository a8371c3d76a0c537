/*
 * Component, listed under Utilities/HUDFPS, holding only an updateInterval field that defaults to
 * 1.0.
 */
using UnityEngine;

[AddComponentMenu("Utilities/HUDFPS")]
public class HUDFPS : MonoBehaviour
{
    public float updateInterval = 1.0F;
}
