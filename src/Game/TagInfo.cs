/*
 * Record of a planned tag: when it lands, its type, the target runner, where the runner is tagged
 * and where the fielder stands. Height is chosen from whether the runner slides. StartTime backs
 * Time off by the pre-tag animation length. The parameterless constructor gives a None tag at
 * infinite time, whose StartTime is also infinite.
 */
using UnityEngine;

namespace Game
{
   public class TagInfo
   {
      // INIT

      public TagInfo()
      {
         Reset();
      }

      public TagInfo(float time, eTagType type, Runner target, Vector2 tagPosition, Vector2 fielderPosition)
      {
         Time = time;
         Type = type;
         Target = target;
         TagPosition = tagPosition;
         FielderPosition = fielderPosition;
			// The target is dereferenced here, so it must not be null; a sliding runner is tagged
			// low.
			Height = target.IsSliding ? eTagHeight.Low : eTagHeight.High;
      }

      // ATTRIBUTES

		public float Time
      {
         get; private set;
      }

		public eTagHeight Height
      {
			get; private set;
      }

      public eTagType Type
      {
         get; private set;
      }

      public Runner Target
      {
         get; private set;
      }

      public Vector2 TagPosition
      {
         get; private set;
      }

      public Vector2 FielderPosition
      {
         get; private set;
      }

      // COMPUTED

      public float StartTime
      {
         get
         {
            if (Type != eTagType.None)
            {
               return Time - DefAnimHelper.GetPreTagAnimationTime(Type, Height);
            }
            return float.PositiveInfinity;
         }
      }

      // METHODS

      private void Reset()
      {
			Time = float.PositiveInfinity;
			Height = eTagHeight.None;
         Type = eTagType.None;
         Target = null;
         TagPosition = Vector2.zero;
         FielderPosition = Vector2.zero;
      }

		public void ForceFullAnimation(float startTime) // for a last instant tag with an ongoing fielding action
		{
			// Sets Time so StartTime comes out 0.001 before startTime, e.g. startTime 2.0 with a
			// 0.3 pre-tag animation gives Time 2.299 and StartTime 1.999.
			Time = startTime + DefAnimHelper.GetPreTagAnimationTime(Type, Height) - 0.001f;
		}
   }
}
