/*
 * Holds three inspector-tunable float delays; ResetPlayDelay defaults to 1.
 */
using UnityEngine;

public class ExtremeFoulDelays : MonoBehaviour
{
    public float FoulTextDelay;

    public float RunAfterFoulDelay;

    public float ResetPlayDelay = 1f;
}
