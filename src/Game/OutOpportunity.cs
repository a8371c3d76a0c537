using System;
using UnityEngine;

using GameFramework;
namespace Game
{
	/// <summary>
	/// It stores info about opportunities to get an out
	/// so you can compare outs between fielders without actually changing anything in the INFIELDER!
	/// We can sort them and choose the best ones OR take into consideration specific factors.
	/// You can specify a base and look for the best outs for that base.
	/// </summary>
	public class OutOpportunity
	{
		/// <summary>
		/// Seconds for this fielder to run to TargetBase; cached by ComputeOutAtTime and read
		/// through TimeFielderRunToBase.
		/// </summary>
		private float _timeFielderRunToBase = 0.0f;
		private float _timeFielderThrowToBase = 0.0f;
		private float _timeRunnerToBase = 0.0f;
		
		/// <summary>
		/// Seconds; when the runner's arrival is within this of either fielder time the play is
		/// flagged close, e.g. runner 2.1 against throw 2.3 gives a gap of 0.2, which is close.
		/// </summary>
		public static readonly float kCloseCallTime = 0.3f;		

		public enum eOutType
		{
			None,
			ThrowToBase,
			RunToBase,
			TagRunner,
		}
		
		// Using runner time to target to estimate the lead dist the runner has to the 
		// OutOpportunity
		public virtual float RunnerLead { get; private set; }
		public virtual Fielder Fielder { get; private set; }
		public virtual Runner TargetRunner { get; private set; }
		public virtual bool ForceOut { get; private set; }
		public virtual Base TargetBase { get; private set; }
		public virtual bool OutcomeIsClose { get; private set; }
		public virtual eOutType OutType { get; private set; }
		public virtual TagInfo Tag { get; private set; }
		public virtual float OutTime { get; private set; }

		public virtual float TimeFielderRunToBase
		{
			get
			{
				return _timeFielderRunToBase;
			}
		}

		public virtual float TimeFielderThrowToBase
		{
			get
			{
				return _timeFielderThrowToBase;
			}
		}

		public virtual float TimeRunnerToBase
		{
			get
			{
				return _timeRunnerToBase;
			}
		}

		/// <summary>
		/// Lets subclasses skip the base setup that needs a live runner and fielder.
		/// </summary>
		protected OutOpportunity()
		{
		}

		public OutOpportunity(Runner runner, Fielder fielder)
		{
			TargetRunner 	= runner;
			Fielder 		= fielder;
			OutType = eOutType.None;
			// Any forced base overrides the runner's own destination when TargetBase is picked
			// below.
			ForceOut = (runner.ForcedBaseType != eBaseType.ke_None);
			OutcomeIsClose = false;
			// Infinity means "no out yet", so an opportunity that is never computed sorts last by
			// OutTime.
			OutTime = float.PositiveInfinity;

			Base nextBase;

			// A runner with no target location is treated as heading for the base he is on.
			if (runner.TargetBaseLocation == eThrowLocation.ke_None)
			{
				nextBase = runner.CurrentBase;
			}
			else
			{
				nextBase = runner.TargetBase;
			}

			// The base enum value is used directly as an index into Bases, so the enum order has
			// to match that array.
			TargetBase = ForceOut ? BallGameModel.Instance.Bases[(int)runner.ForcedBaseType] : nextBase;
		}

		/// <summary>
		/// Does not set ForceOut, OutTime or OutcomeIsClose, so until ComputeOutAtTime runs OutTime
		/// stays at its default of zero instead of infinity.
		/// </summary>
		public OutOpportunity(Runner runner, Fielder fielder, eBaseType targetBase, eOutType outType)
		{
			Fielder = fielder;
			TargetRunner = runner;
			TargetBase = BallGameModel.Instance.Bases[(int)targetBase];
			OutType = outType;
		}

		public void ComputeOutNow()
		{
			ComputeOutAtTime(SimulationManager.Instance.CurrentPlayTime);
		}

		/// <summary>
		/// Called to compute the time of a play
		/// * How quickly a Fielder can get there (this is an optimized expectation based on the 
		///  fielder reacting immediately, running to the base)
		/// * How quickly the runner can get there (this again is a complete expectation based on the 
		/// runner running to that base immediately)
		/// * The simulated time difference between the two is the net time of the play
		/// </summary>
		/// <param name="time"></param>
		public virtual void ComputeOutAtTime(float time)
		{
			// Converts the absolute play time into an offset from now; passing the current time
			// gives zero, so the runner is judged from where he stands.
			float timeToCheck	= time - SimulationManager.Instance.CurrentPlayTime;

			// We need to check that the target base isnt NULL
			// This can happen if the runner is no longer actively running a base or has stopped to make a decision
			if (TargetBase != null)
			{					
				// Projects the runner forward from his current position along the line toward
				// the target base.
				Vector2 runnerPosition = GetRunnerPositionAtTime(timeToCheck);
				
				_timeRunnerToBase = GetRunnerToBaseTime(runnerPosition);
				
				// Fielder's actions
				
				// time to get the ball from glove into position to throw
				float timeGloveToHand	= 0.0f;
				// animation time after catching for fielder position change
				float timeAnimateHand	= BallGameModel.Instance.FielderConstants.GetCatchAnimationDelay(eCatchType.Standing, 0);
				
				if ( Fielder.IsOutfielder() )
				{	
					timeGloveToHand = BallGameModel.Instance.FielderConstants.ThrowTimeOutfielder;
				}
				else
				{
					timeGloveToHand = BallGameModel.Instance.FielderConstants.ThrowTimeInfielder;
				}
				
				// total throw time
				_timeFielderThrowToBase = GetThrowTimeAtLocation(Fielder, TargetBase) + timeGloveToHand + timeAnimateHand;
				
				// If the target base isnt covered by a fielder who can take the throw,
				// we need to find out how long it would take the fielder who could
				if (!BallGameModel.Instance.FielderDispatcher.IsBaseCovered( TargetBase.BaseType ) )
				{				
					Fielder closestFielder = FielderDispatcher.GetClosestFielderToABaseForThrow( Fielder, TargetBase.BaseType );
					if (closestFielder == null)
					{
						_timeFielderThrowToBase = float.PositiveInfinity;
					}
					else
					{
						_timeFielderThrowToBase += GetFielderRunTime(closestFielder);
					}
				}

				_timeFielderRunToBase = GetFielderRunTime();

				TagInfo tag = TagCalculator.ComputeTag(Fielder, TargetRunner, true);

				// A tag is only considered for a runner who is not forced, is blocked and is
				// within the fielder's tag radius; otherwise the base play below is used.
				if (!this.ForceOut && TargetRunner.IsBlocked && null != tag
					&& CanCreateTagOut(tag.TagPosition))
				{
					RunnerLead = TargetRunner.GetRunnerLeadOnTag(tag);
					OutType = eOutType.TagRunner;
					Tag = tag;
					OutTime = tag.Time;
				}
				else
				{
					// The runner has to beat both the run and the throw to be safe; a tie goes to
					// the fielder.
					if
					(
						_timeRunnerToBase < _timeFielderRunToBase && 
						_timeRunnerToBase < _timeFielderThrowToBase
					)
					{
						OutTime = float.PositiveInfinity;
						OutType = eOutType.None;
					}
					else
					if (_timeFielderRunToBase <= _timeFielderThrowToBase)
					{
						OutTime = _timeFielderRunToBase;
						OutType = eOutType.RunToBase;
					}
					else
					{
						OutTime = _timeFielderThrowToBase;
						OutType = eOutType.ThrowToBase;
					}

					// A runner time of zero or less, such as the rundown's -1 when the runner is
					// already past the target, is never flagged as close.
					OutcomeIsClose = 
					(
						_timeRunnerToBase > 0.0f 
						&&
						(
							Math.Abs(_timeRunnerToBase - _timeFielderRunToBase) < kCloseCallTime 
							|| 
							Math.Abs(_timeRunnerToBase - _timeFielderThrowToBase) < kCloseCallTime
						)
					);	
				}
			}
		}

		public override string ToString()
		{
			return string.Format("TargetBase: {0}, Fielder: {1}, timeRunnerToBase: {2}, TimeFielderRunToBase: {3}, TimeFielderThrowToBase: {4}, OutTime: {5}, OutType: {6} , ForceOut: {7}, Runner Safe at Base: {8}", 
			                     TargetBase.BaseType, 
			                     this.Fielder.DefensivePosition, 
			                     _timeRunnerToBase, 
			                     _timeFielderRunToBase, 
			                     _timeFielderThrowToBase, 
			                     OutTime, 
			                     OutType,
								 ForceOut,
								 TargetRunner.IsSafeAtCurrentBase );
		}

		private bool CanCreateTagOut(Vector2 tagPosition)
		{
			// Squared distances are compared so that no square root is needed.
			return Fielder.GetXZPosition().SqrDistanceTo(tagPosition) <= (Fielder.FielderConstants.AiTagDetectionRadius * Fielder.FielderConstants.AiTagDetectionRadius);
		}

		/// <summary>
		/// In earlier versions of the game we tried to determine the time the runner will be to that base based on 
		/// his run towards that base... this didn't work because he wasn't committed to that base
		/// </summary>
		/// <returns>
		/// The runner to base time.
		/// </returns>
		/// <param name='runnerPosition'>
		/// Runner position.
		/// </param>
		protected virtual float GetRunnerToBaseTime(  Vector2 runnerPosition )
		{
			float runSpeed = TargetRunner.BaserunningSpeed;

			float distance = runnerPosition.DistanceTo ( TargetBase.GetXZPosition() );

			// Straight-line distance over speed; a BaserunningSpeed of zero would give infinity.
			return distance / runSpeed;
		}
		
		/// <summary>
		/// gets the run position of the runner in an amount of time
		/// </summary>
		/// <param name="elapsedTime"></param>
		private Vector2 GetRunnerPositionAtTime(float elapsedTime)
		{	
			float runSpeed = TargetRunner.BaserunningSpeed;
			float distance = elapsedTime * runSpeed;

			Vector2 fieldDir = TargetBase.GetXZPosition() - TargetRunner.GetXZPosition();
			fieldDir.Normalize();
			
			Vector2 runnerOffset = fieldDir * distance;
			Vector2 runnerPosition = TargetRunner.GetXZPosition() + runnerOffset;
			
			return runnerPosition;
		}

		private float GetFielderRunTime( Fielder fielder )
		{
			float runSpeed = fielder.GetFieldingSpeed(false);
			
			Vector2 distanceVector = TargetBase.GetXZPosition() - fielder.GetXZPosition();
			
			float distance = distanceVector.magnitude;
			
			return distance / runSpeed;
		}

		private float GetFielderRunTime()
		{
			return GetFielderRunTime( Fielder );
		}
		
		// Get the time for catcher that has ball in hand to run to position and throw
		private float GetRunTimeAtLocation( Fielder catcher, ThrowLocation location )
		{
			return GetRunTimeAtLocation( catcher, location.FieldingPosition );
		}	
		
		private float GetRunTimeAtLocation( Fielder catcher, Vector3 location )
		{
			float runTime = catcher.GetRunTimeToPosition( location.ToVector2XZ() );
			
			return runTime;
		}
		
		/// <summary>
		/// Returns the flight time only, with no transfer time; a thrower standing within the
		/// subdivision radius gets a negative distance and so a negative time.
		/// </summary>
		public static float GetThrowTimeAtLocation(Fielder thrower, Base baseLocation)
		{		
			AttributeEditorContext context = BallGameModel.Instance.AttributeContext;

			// use a very large time as a default (larger than any practical throw time)
			float	time = float.PositiveInfinity;

				// grab a fielder that can catch the ball
				Fielder fielder = BallGameModel.Instance.FielderCollection.Find(
					(Fielder catcher) =>
					{
						return catcher.IsTouchingLocation(baseLocation.BaseType.GetThrowLocation());
					}
				);

				// GetSubdivisionRadius approximates the distance from throwing player 
				float distance = (baseLocation.GetXZPosition() - thrower.GetXZPosition()).magnitude -
					eCatchType.Standing.GetSubdivisionRadius(0);

				float ballSpeed = thrower.ThrowSpeed;

				// Editor overrides replace the thrower's own ThrowSpeed; the attribute option
				// comes first, then the cutoff, outfield and infield values.
				if (context.FielderThrowPowerOverride)
				{
					if (context.FielderThrowPowerUseAttribute)
					{
                        ballSpeed = context.ConvertFromThrowPowerAttribute(context.FielderThrowPowerAttribute);
					}
                    else if (thrower.IsCutoff)
                    {
                        ballSpeed = context.CutoffFielderThrowPowerValue;
                    }
                    else if (thrower.IsOutfielder())
					{
						ballSpeed = context.OutFielderThrowPowerValue;
					}
					else
					{
						ballSpeed = context.InfielderThrowPowerValue;
					}
				}

				// gets the time that it would take a ball to reach the fielder
				// then store it off to return it 

				float	timeForThrow = distance / ballSpeed;

				time = timeForThrow;

			return time;
		}

		/// <summary>
		///  Compares opportunities by out time
		/// </summary>
		/// <param name="outA"></param>
		/// <param name="outB"></param>
		/// <returns></returns>
		public static int CompareRunnerLead(OutOpportunity outA, OutOpportunity outB)
		{
			// Adding zero changes nothing; the comparison is by OutTime alone, not by RunnerLead.
			float timeB = outB.OutTime + (0.0f);
			
			return outA.OutTime.CompareTo( timeB );
		}

		public static int CompareRunnerStartBase(OutOpportunity object1, OutOpportunity object2)
		{
			return ManagerSingleton<BallGameModel>.Instance.RunnerCollection.CompareStartBase(
				object1.TargetRunner,
				object2.TargetRunner
				);
		}

		public static int CompareRunnerArrivalTime(OutOpportunity object1, OutOpportunity object2)
		{
			// A missing base on either side counts as equal, so this comparison is not a strict
			// ordering when any base is null.
			if ((object2.TargetBase == null) || (object1.TargetBase == null))
				return 0;

			float object2Time = object2.TargetRunner.TimeToBase( object2.TargetBase ); 

			return object1.TargetRunner.TimeToBase( object1.TargetBase ).CompareTo(object2Time);
		}
	}
}
