/*
 * Empty MonoBehaviour with no fields that TrcView looks up on its UI object.
 */
using GameFramework;
using UnityEngine;

namespace Game
{
	public class TrcVariables : MonoBehaviour
	{
	}
}
