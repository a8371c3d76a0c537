/*
 * MonoBehaviour base whose subclasses define what Notify does.
 */
using UnityEngine;

public abstract class Observer : MonoBehaviour
{
    public abstract void Notify();
}
