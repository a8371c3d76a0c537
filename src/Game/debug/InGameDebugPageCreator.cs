/*
 * A MonoBehaviour that also implements IDisposable; its constructor, Awake and Dispose have empty
 * bodies.
 */
using System;
using GameFramework;
using GameFramework.debug;
using GameFramework.debug.control;
using UnityEngine;

namespace Game.debug
{
public class InGameDebugPageCreator : MonoBehaviour, IDisposable
{
    public InGameDebugPageCreator()
    {
    }

    public void Awake()
    {

    }

    public void Dispose()
    {
    }
}
}
