/*
 * Builds a runner's curved path into a base as a quadratic Bezier curve and gives the runner's XZ
 * position at a given time. The constructor sets fixed control points from the base centers and
 * BaseRoundingContext. It moves the origin to the target base's runner position, rotates the axes
 * by a per-base angle, and expresses the start point, the base and a chosen control point in that
 * local frame. It computes the arc length in closed form and divides it by the move speed to get
 * the curve's duration. GetPosition maps elapsed time to the curve parameter, evaluates the curve
 * and transforms the result back to field coordinates.
 */
using UnityEngine;
using GameFramework;

namespace Game
{
    /*********************************************************************************
    * \class VeerCurve
    * Desc
    * x‘ = x cos(theta) + z sin(theta)
    * z‘ = -x sin(theta) + z cos(theta)
    * theta is in radians
    * note that "|" and "-" indicate the transform axises
    * \verbatim
    * 
    * 
    * 
    *       second base ------1
    *       |                 |
    *       |                 |
    *       |                 |
    *       |                 |
    *       |                 |
    *       first base --------
    * 
    * 
    * \endverbatim
    *********************************************************************************/ 
    public class VeerCurve 
    {
        //*********************************************************
        // PRIVATE VARIABLES                                       
        //*********************************************************
        private readonly static float _angle360rad = Mathf.PI * 2.0f;


        // angles of the bases - note on the second base angle
        private readonly static float _firstBaseAngleRad = Mathf.PI * 90.0f / 180.0f;
        /// <summary>
        /// Has no initializer, so it is 0; second-base curves then get an _axisRot of 2 pi, a full
        /// turn that leaves the axes as they are.
        /// </summary>
        private readonly static float _secondBaseAngleRad;
        private readonly static float _thirdBaseAngleRad = Mathf.PI * 90.0f / 180.0f;
        private readonly static float _homePlateAngleRad = Mathf.PI;

		// Coordinates of the base centers
		private float _firstBaseX = ManagerSingleton<BallGameModel>.Instance.Bases[0].GetCenterOfBase().x;

		/// <summary>
		/// These initializers read Bases 0, 1 and 2 as first, second and third base. They run
		/// before the constructor body, so the game model's bases must exist when a VeerCurve is
		/// created.
		/// </summary>
		private float _secondBaseX = ManagerSingleton<BallGameModel>.Instance.Bases[1].GetCenterOfBase().x;
		
		private float _secondBaseZ = ManagerSingleton<BallGameModel>.Instance.Bases[1].GetCenterOfBase().z;

		private float _thirdBaseX = ManagerSingleton<BallGameModel>.Instance.Bases[2].GetCenterOfBase().x;
		
		private float _thirdBaseZ = ManagerSingleton<BallGameModel>.Instance.Bases[2].GetCenterOfBase().z;

		
		/// <summary>
		/// Candidate control points in field coordinates, with the XZ position held in x and z and
		/// y left at 0.
		/// </summary>
		private Vector3 _firstBaseCtrlPt;
		private Vector3 _secondBaseFollowCtrlPt;
		private Vector3 _secondBaseCtrlPt;
		private Vector3 _thirdBaseCtrlPt;
		private Vector3 _thirdBaseFollowCtrlPt;
		private Vector3 _homePlateCtrlPt;

		/// <summary>
		/// Start, control and end points of the curve in the local frame.
		/// </summary>
		private Vector2 _p0;
		private Vector2 _p1;
		private Vector2 _p2;

		/// <summary>
		/// Power-form coefficients: the curve is a*t^2 + b*t + _p0.
		/// </summary>
		private Vector2 _a;
		private Vector2 _b;

		private float	_startTime;
		/// <summary>
		/// Seconds the whole curve takes at the given speed.
		/// </summary>
		private float	_timeResFact;

		private float	_xOrg;
        private float	_yOrg;
        private float	_axisRot;

		private bool _firstCurve;


		public VeerCurve(bool firstCurve, Vector2 startPoint, Base targetBase, float moveSpeed, float startTime)
		{
			_firstBaseCtrlPt = new Vector3(_firstBaseX - ManagerSingleton<BallGameModel>.Instance.BaseRoundingContext.FirstBaseCurveCtrlDist, 0, -1 * ManagerSingleton<BallGameModel>.Instance.BaseRoundingContext.FirstBaseCurveCtrlMag); 
            _secondBaseFollowCtrlPt = new Vector3(_secondBaseX + ManagerSingleton<BallGameModel>.Instance.BaseRoundingContext.FollowingBaseCurveCtrlMag, 0, _secondBaseZ/2.0f);
            _secondBaseCtrlPt = new Vector3(_secondBaseX + ManagerSingleton<BallGameModel>.Instance.BaseRoundingContext.FollowingBaseCurveCtrlMag, 0, _secondBaseZ - ManagerSingleton<BallGameModel>.Instance.BaseRoundingContext.SecondBaseCurveCtrlDist);
            _thirdBaseCtrlPt = new Vector3(ManagerSingleton<BallGameModel>.Instance.BaseRoundingContext.ThirdBaseCurveCtrlDist, 0, _thirdBaseZ + ManagerSingleton<BallGameModel>.Instance.BaseRoundingContext.FollowingBaseCurveCtrlMag);
            _thirdBaseFollowCtrlPt = new Vector3(_thirdBaseX/2, 0, _thirdBaseZ + ManagerSingleton<BallGameModel>.Instance.BaseRoundingContext.FollowingBaseCurveCtrlMag);
            _homePlateCtrlPt = new Vector3(-1 * ManagerSingleton<BallGameModel>.Instance.BaseRoundingContext.FollowingBaseCurveCtrlMag, 0, _thirdBaseZ/2.0f);

			Vector2 baseCenterPt = targetBase.RunnerPosition.ToVector2XZ();

			_firstCurve = firstCurve;
			_startTime = startTime;
			_xOrg = targetBase.RunnerPosition.x;	
	        _yOrg = targetBase.RunnerPosition.z;
	        // Example: for first base the angle is pi/2, so _axisRot is 3pi/2; xPrime then gives
	        // -z and zPrime gives x.
	        _axisRot = _angle360rad - GetAxisRotation(targetBase);

			// Distance from the start point to the target base, which decides the control point.
			float distFromBase = startPoint.DistanceTo(baseCenterPt);

			Vector3 tempCtrlPt = GetVeerCtrlPt(targetBase, distFromBase);

			// Each point is shifted so the target's runner position is the origin, then rotated by
			// _axisRot.
			Vector2 tempStartpt = new Vector2(xPrime(startPoint.x - _xOrg, startPoint.y - _yOrg, _axisRot),
			                                  zPrime(startPoint.x - _xOrg, startPoint.y - _yOrg, _axisRot));

			Vector2 tempEndPt = new Vector2(xPrime(baseCenterPt.x - _xOrg, baseCenterPt.y - _yOrg, _axisRot),
			                                  zPrime(baseCenterPt.x - _xOrg, baseCenterPt.y - _yOrg, _axisRot));

			Vector2 tempCtrlPt2 = new Vector2(xPrime(tempCtrlPt.x - _xOrg, tempCtrlPt.z - _yOrg, _axisRot),
			                                      zPrime(tempCtrlPt.x - _xOrg, tempCtrlPt.z - _yOrg, _axisRot));
			
			_p0.x = tempStartpt.x;
			_p0.y = tempStartpt.y;

			_p2.x = tempEndPt.x;
			_p2.y = tempEndPt.y;					

			_p1.x = tempCtrlPt2.x;
			_p1.y = tempCtrlPt2.y;


			// Expanding (1-t)^2 p0 + 2(1-t)t p1 + t^2 p2 gives these coefficients.
			_a.x = (_p0.x) - (2 * _p1.x) + _p2.x;
			_a.y = (_p0.y) - (2 * _p1.y) + _p2.y;

			_b.x = (2 * _p1.x) - (2 * _p0.x) ;
			_b.y = (2 * _p1.y) - (2 * _p0.y);

			// The derivative is 2a*t + b, so its squared length is A t^2 + B t + C. Sabc is
			// therefore twice the speed at t=1, and C_2 is twice the speed at t=0.
			float A = 4 * ((_a.x * _a.x) + (_a.y * _a.y));
			float B = 4 * ((_a.x * _b.x) + (_a.y * _b.y));
			float C = ((_b.x * _b.x) + (_b.y * _b.y));
			float Sabc = 2 * Mathf.Sqrt (A + B + C);

			float A_2   = Mathf.Sqrt (A);
			float A_32  = 2 * A * A_2;
			float C_2   = 2 * Mathf.Sqrt (C);
			
			float BA = B / A_2;
			// Closed-form integral of the derivative's length over t from 0 to 1.
			float arcLen = (A_32 * Sabc + A_2 * B * (Sabc - C_2) + (4 * C * A - B * B) * Mathf.Log((2 * A_2 + BA + Sabc) / (BA + C_2)))/(4 * A_32);
		

	        // Example: an arc of 20 units at moveSpeed 5 takes 4 seconds, so two seconds after
	        // _startTime the curve parameter is 0.5.
	        _timeResFact = arcLen / moveSpeed;
		}

		public Vector2 GetPosition( float time)
		{
			// The parameter grows linearly with time, not with distance travelled, so the runner's
			// speed along the curve varies. It is not clamped, so times outside the curve's span
			// extrapolate along the same parabola.
			float timeInterval = (time - _startTime) / _timeResFact ;
			Vector2 tempPos = new Vector2(0, 0);
					tempPos = (1 - timeInterval) * (1 - timeInterval) * _p0 + 2 * (1 - timeInterval) * timeInterval * _p1 + timeInterval * timeInterval * _p2; 

			// Rotating by -_axisRot undoes the constructor's rotation before the origin is added
			// back.
			return ( new Vector2(xPrime(tempPos.x, tempPos.y, -1 * _axisRot) + _xOrg, 
			                                   zPrime(tempPos.x, tempPos.y, -1 * _axisRot) + _yOrg) );
		}
		
		//*********************************************************
		// PRIVATE METHODS                                          
		//*********************************************************
		private float GetAxisRotation(Base targetBase)
		{
			float angleRad = 0.0f;
			switch(targetBase.BaseType)
			{
				case eBaseType.ke_FirstBase:
				{
					angleRad = _firstBaseAngleRad;
					break;
				}
				case eBaseType.ke_SecondBase:
				{
					angleRad = _secondBaseAngleRad;
					break;
				}
				case eBaseType.ke_ThirdBase:
				{
					angleRad = _thirdBaseAngleRad;
					break;
				}
				case  eBaseType.ke_HomePlate:
				{
					angleRad = _homePlateAngleRad;
					break;
				}
				default:
				{
					angleRad = 0.0f;
					break;
				}
			}
			
			return angleRad;
		}

		/// <summary>
		/// Chooses the control point by base type. Beyond SmoothingDistance from the base, the
		/// fixed point is used. Closer in, one coordinate is set from distFromBase /
		/// SmoothingFactor, e.g. 2 / 4 = 0.5. For second and third base this applies only to the
		/// first curve; later curves use the follow points. Unlisted base types use the base
		/// center.
		/// </summary>
		private Vector3 GetVeerCtrlPt(Base targetBase, float distFromBase)
		{
			Vector3 ctrlPt = targetBase.GetCenterOfBase();

			
			switch(targetBase.BaseType)
			{
				case  eBaseType.ke_FirstBase:
				{
					
						if (distFromBase > ManagerSingleton<BallGameModel>.Instance.BaseRoundingContext.SmoothingDistance)
						{
							return ctrlPt = _firstBaseCtrlPt;
						}						
						else
						{
							return ctrlPt = new Vector3(_firstBaseCtrlPt.x, _firstBaseCtrlPt.y, -1 *distFromBase /ManagerSingleton<BallGameModel>.Instance.BaseRoundingContext.SmoothingFactor);
						}
				}
				case  eBaseType.ke_SecondBase:
				{
					if(_firstCurve)
					{
						if (distFromBase > ManagerSingleton<BallGameModel>.Instance.BaseRoundingContext.SmoothingDistance)
						{
							return ctrlPt = _secondBaseCtrlPt;
						}						
						else
						{
							return ctrlPt = new Vector3(_secondBaseX + distFromBase / ManagerSingleton<BallGameModel>.Instance.BaseRoundingContext.SmoothingFactor, _secondBaseCtrlPt.y, _secondBaseCtrlPt.z);
						}
					}
					else
					{ 
						return ctrlPt = _secondBaseFollowCtrlPt;
					}
				}
				case  eBaseType.ke_ThirdBase:
				{
					
					if(_firstCurve)
					{
						if (distFromBase > ManagerSingleton<BallGameModel>.Instance.BaseRoundingContext.SmoothingDistance)
						{
							return ctrlPt = _thirdBaseCtrlPt;
						}						
						else
						{
							return ctrlPt = new Vector3(_thirdBaseCtrlPt.x, _thirdBaseCtrlPt.y, _thirdBaseZ + distFromBase / ManagerSingleton<BallGameModel>.Instance.BaseRoundingContext.SmoothingFactor);
						}
					}
					else
					{
						return ctrlPt = _thirdBaseFollowCtrlPt;
					}
				}
				case  eBaseType.ke_HomePlate:
				{
					if (distFromBase > ManagerSingleton<BallGameModel>.Instance.BaseRoundingContext.SmoothingDistance)
					{
						return ctrlPt = _homePlateCtrlPt;
					}						
					else
					{
						return ctrlPt = new Vector3( -1 *distFromBase / ManagerSingleton<BallGameModel>.Instance.BaseRoundingContext.SmoothingFactor, _homePlateCtrlPt.y, _homePlateCtrlPt.z);
					}
				}
				default:
				{
					break;
				}
			}	
			
			return ctrlPt;
		}

		/// <summary>
		/// Rotates the axes by an angle in radians; with angle pi/2, (x, z) becomes (z, -x).
		/// </summary>
		private float xPrime( float x, float z, float angle)
		{
			return (Mathf.Cos( angle) * x + Mathf.Sin( angle) * z);
		}

		private float zPrime( float x, float z, float angle)
		{
			return ( -1 * Mathf.Sin( angle) * x + Mathf.Cos( angle) * z );
		}
    }
}
