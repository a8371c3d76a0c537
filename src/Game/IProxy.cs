/*
 * A disposable wrapper that exposes one UnityEngine.Object through its Object property.
 */
using System;
using UnityEngine;

namespace Game
{
    public interface IProxy : System.IDisposable
    {
        UnityEngine.Object Object { get; }
    }
}
