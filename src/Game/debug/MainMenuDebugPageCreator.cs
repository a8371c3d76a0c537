/*
 * A MonoBehaviour whose constructor, Awake and OnDestroy all have empty bodies.
 */
using GameFramework;
using GameFramework.debug;
using GameFramework.debug.control;
using UnityEngine;

namespace Game.debug
{
public class MainMenuDebugPageCreator : MonoBehaviour
{
    public MainMenuDebugPageCreator()
    {
    }

    public void Awake()
    {

    }

    void OnDestroy()
    {
    }
}
}
