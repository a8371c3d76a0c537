/*
 * Marks a serialized field with the type of object it points to and whether a scene object may be
 * chosen.
 */
using System;
using UnityEngine;

namespace GameFramework
{
	public class ObjectPathAttribute : PropertyAttribute
	{
		public Type Type;
		public bool IsAllowingSceneObject;

		public ObjectPathAttribute( Type type, bool allowSceneObject = false )
		{
			this.Type = type;
			this.IsAllowingSceneObject = allowSceneObject;
		}
	}
}
