/*
 * Base for camera targets built from several child targets. It keeps an ordered list that
 * subclasses combine into Position and Valid.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game
{
	public abstract class CameraTargetComposite : ICameraTarget
	{
		protected List<ICameraTarget> targets = new List<ICameraTarget>();

		public void Add(ICameraTarget target)
		{
			// Duplicates are allowed; each Remove call takes out only the first matching entry.
			targets.Add(target);
		}

		public void Remove(ICameraTarget target)
		{
			targets.Remove(target);
		}

		public abstract Vector3 Position
		{
			get;
		}

		public abstract bool Valid
		{
			get;
		}

		#region ICameraTarget implementation
		/// <summary>
		/// Does nothing, and the child targets are not destroyed.
		/// </summary>
		public void Destroy()
		{

		}
		#endregion
	}
}
