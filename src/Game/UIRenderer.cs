/// <summary>
/// Base class for all UI renderers
/// </summary>
using UnityEngine;

namespace Game
{
	public abstract class UIRenderer<T> : MonoBehaviour
	{
		public abstract void SetData (T obj);
		
		/// <summary>
		/// A positive duration starts an ease-in-out position tween toward pos; a zero or negative
		/// duration moves the object to pos at once.
		/// </summary>
		public virtual void SetPosition (Vector3 pos, float animationDuration)
		{
			if (animationDuration > 0.0f)
			{
				TweenPosition tween = TweenPosition.Begin (gameObject, animationDuration, pos);
				tween.method = UITweener.Method.EaseInOut;
			}
			else
			{
				transform.localPosition = pos;
			}
		}
	}
}
