/*
 * Exposes an inspector-assigned prompt background object through a ManagerSingleton instance.
 */
using GameFramework;
using UnityEngine;

public class PromptBackgroundSingleton : ManagerSingleton<PromptBackgroundSingleton>
{
	[SerializeField]
	private GameObject _promptBackground;

	public GameObject PromptBackground
	{
		get
		{
			return _promptBackground;
		}
	}
}
