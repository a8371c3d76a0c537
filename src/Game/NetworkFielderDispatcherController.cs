/*
 * Defines a networked fielder dispatcher that accepts a device but stores nothing and adds no
 * behaviour.
 */
using UnityEngine;
using GameFramework;

namespace Game
{
    public class NetworkFielderDispatcherController : FielderDispatcherController
    {
        public NetworkFielderDispatcherController(GameFramework.Device device)
        {
        }
    }
}
