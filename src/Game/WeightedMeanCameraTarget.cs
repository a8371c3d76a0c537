/*
 * Combines several camera targets into one point, a weighted average of the positions of whichever
 * children are currently valid. Children are added with a weight and removed by reference. Destroy
 * is passed on to every child.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game
{
	public class WeightedMeanCameraTarget : ICameraTarget
	{
		protected class WeightedTarget
		{
			public WeightedTarget(ICameraTarget target, float weight)
			{
				Target = target;
				Weight = weight;
			}

			public ICameraTarget Target
			{
				get;
				protected set;
			}

			public float Weight
			{
				get;
				protected set;
			}
		}

		protected List<WeightedTarget> targets = new List<WeightedTarget>();

		public bool Valid
		{
			get
			{
				bool result = false;
				// True if any child is valid, and false for an empty list.
				targets.ForEach(wt => result |= wt.Target.Valid);
				return result;
			}
		}

		public Vector3 Position
		{
			get 
			{
				Vector3 mean = Vector3.zero;
				float totalWeight = 0.0f;
				// Invalid children are left out of both sums, so the remaining weights
				// renormalize. For example, A at (0,0,0) weighted 1 and B at (10,0,0) weighted 3
				// give (30,0,0)/4 = (7.5,0,0).
				foreach(WeightedTarget wt in targets)
				{
					if(wt.Target.Valid)
					{
						mean += wt.Target.Position * wt.Weight;
						totalWeight += wt.Weight;
					}
				}

				// With no valid child, or only zero weights, the total stays 0 and the zero vector
				// is returned without dividing.
				if(totalWeight > 0.0f)
				{
					mean /= totalWeight;
				}

				return mean; 
			}
		}

		public void Add(ICameraTarget target, float weight)
		{
			 targets.Add (new WeightedTarget (target, weight));
		}

		public void Remove(ICameraTarget target)
		{
			// Only the first entry wrapping this exact target is removed.
			WeightedTarget toRemove = targets.Find (t => t.Target == target);
			if(toRemove != null)
			{
				targets.Remove (toRemove);
			}
		}

		#region ICameraTarget implementation
		public void Destroy()
		{
			// The list is not cleared, so the destroyed children stay in targets.
			foreach(WeightedTarget target in targets)
			{
				target.Target.Destroy();
			}
		}
		#endregion
	}
}
