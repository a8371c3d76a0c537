/*
 * Holds a control entry's index, platform, scheme and fielder control type on a component that is
 * shown or hidden through its GameObject, and maps Unity runtime platforms to ePlatforms.
 */
using System;
using Game;
using UnityEngine;

[Serializable]
public class ControlInformation : MonoBehaviour, ControlsEntry
{
	public int index;
	public ePlatforms Platform;
	public eControlSchemes Scheme;
	public Game.eFielderControlScheme ControlType;

	public void Enable(bool enable)
	{
		gameObject.SetActive(enable);
	}

	public int GetIndex()
	{
		return index;
	}
}

public static class RuntimePlatformExtensions
{
	public static ePlatforms GetRbiPlatform(this RuntimePlatform value)
	{
		switch (value)
		{
			case RuntimePlatform.PS4: return ePlatforms.PS4;
			case RuntimePlatform.XboxOne: return ePlatforms.XboxOne;
			// Every platform other than PS4 and Xbox One, editor and mobile included, maps to PC.
			default: return ePlatforms.PC;
		}
	}
}
