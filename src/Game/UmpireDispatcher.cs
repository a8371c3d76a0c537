/*
 * Drives the umpires from game-model events: it subscribes to the BallGameModel singleton in its
 * constructor and unsubscribes in Dispose. Play resets and restored games send every umpire back
 * to the spot and facing of the default transform his UmpirePosition indexes. Outs and safe calls
 * go to the umpire nearest the base involved; foul balls, and fair balls landing near a foul line,
 * go to the umpire of the nearer line, measured in the XZ plane from home plate.
 */
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Places the umpires for each play and has the right umpire signal outs, safe calls, fouls
    /// and fair balls near the lines.
    /// </summary>
    public class UmpireDispatcher : System.IDisposable
    {
        private IExecute _executor;
        private UmpireCollection _umpireCollection;
        private Transform[] _defaultUmpireTransforms;
        /// <summary>
        /// Home plate and the two base-line directions are kept in the XZ plane, matching the XZ
        /// positions of umpires, bases and the ball.
        /// </summary>
        private Vector2 _homePlate;
        private Vector2 _firstBaseLine;
        private Vector2 _thirdBaseLine;

        public UmpireDispatcher(IExecute executor, UmpireCollection umpireCollection, Transform[] defaultUmpireTransforms, UmpireConstants umpireConstants, Vector3 homePlatePosition, Vector3 firstBasePosition)
        {
            _executor = executor;
            _umpireCollection = umpireCollection;
            _defaultUmpireTransforms = defaultUmpireTransforms;
            UmpireConstants = umpireConstants;

            // The first base line runs from home plate through first base; the third base line is
            // the same line turned a right angle toward the other side of the diamond.
            _homePlate = new Vector2(homePlatePosition.x, homePlatePosition.z);
            _firstBaseLine = (new Vector2(firstBasePosition.x, firstBasePosition.z) - _homePlate).normalized;
            // Turning (x, y) to (-y, x) rotates by 90 degrees: a first base line of (0.707, 0.707)
            // gives a third base line of (-0.707, 0.707), both unit length, which the distance
            // tests rely on.
            _thirdBaseLine = new Vector2(-_firstBaseLine.y, _firstBaseLine.x);

            BallGameModel model = ManagerSingleton<BallGameModel>.Instance;
            model.OnPlayReset += OnPlayReset;
            model.OnRestoreInProgressGame += OnRestoreInProgressGame;
            model.OnOut += OnOut;
            model.OnSafeCall += OnSafeCall;
            model.OnBallDead += OnBallDead;
            model.OnBallFellInPlay += OnBallFellInPlay;
        }

        public UmpireConstants UmpireConstants { get; private set; }

        public void Dispose()
        {
            // Unsubscribing is skipped when the model singleton is no longer valid, so Dispose can
            // still run after the model is gone.
            if (ManagerSingleton<BallGameModel>.IsValid())
            {
                BallGameModel model = ManagerSingleton<BallGameModel>.Instance;
                model.OnPlayReset -= OnPlayReset;
                model.OnRestoreInProgressGame -= OnRestoreInProgressGame;
                model.OnOut -= OnOut;
                model.OnSafeCall -= OnSafeCall;
                model.OnBallDead -= OnBallDead;
                model.OnBallFellInPlay -= OnBallFellInPlay;
            }

            // With the collection cleared, PlaceUmpires returns early and GetClosestUmpire finds
            // no umpire.
            _executor = null;
            _umpireCollection = null;
        }

        /// <summary>
        /// Every umpire goes back to his default spot and facing.
        /// </summary>
        private void PlaceUmpires()
        {
            if (_umpireCollection == null || _defaultUmpireTransforms == null)
            {
                return;
            }

            _umpireCollection.ForEach(umpire =>
            {
                int index = (int)umpire.UmpirePosition;
                // Umpires whose position has no default transform, or a null one, are left where
                // they are.
                if (index < 0 || index >= _defaultUmpireTransforms.Length || _defaultUmpireTransforms[index] == null)
                {
                    return;
                }

                Transform defaultTransform = _defaultUmpireTransforms[index];
                // The default spot and facing are stored on the umpire as XZ vectors before he is
                // moved; Reset runs last, on the placed umpire.
                umpire.DefaultPosition = new Vector2(defaultTransform.position.x, defaultTransform.position.z);
                umpire.DefaultDirection = new Vector2(defaultTransform.forward.x, defaultTransform.forward.z);
                umpire.SetPosition(defaultTransform.position);
                umpire.FaceDirection_XZ(defaultTransform.forward);
                umpire.Reset();
            });
        }

        private void OnPlayReset(bool newHalfInning, bool newBatter)
        {
            PlaceUmpires();
        }

        private void OnRestoreInProgressGame()
        {
            PlaceUmpires();
        }

        private void OnOut(Runner runner, eOutType outType, int outCount)
        {
            // A runner heading to a base is judged at that target, otherwise at the base he is on,
            // and failing both at his own position.
            Base playBase = runner.TargetBase ?? runner.CurrentBase;
            eUmpireCall call = outType == eOutType.FlyOut ? eUmpireCall.FlyOut : eUmpireCall.Out;
            MakeCall(GetClosestUmpire(playBase != null ? playBase.GetXZPosition() : runner.GetXZPosition()), call);
        }

        private void OnSafeCall(Runner runner, eBaseType baseType)
        {
            // ke_None means no base, so the call falls back to the runner's position; otherwise
            // the base type indexes the model's Bases.
            Base safeBase = baseType != eBaseType.ke_None ? ManagerSingleton<BallGameModel>.Instance.Bases[(int)baseType] : null;
            MakeCall(GetClosestUmpire(safeBase != null ? safeBase.GetXZPosition() : runner.GetXZPosition()), eUmpireCall.Safe);
        }

        private void OnBallDead(eDeadBallType deadBallType)
        {
            // Only foul dead balls are signalled; other dead-ball types make no call.
            if (deadBallType != eDeadBallType.Foul)
            {
                return;
            }

            Baseball ball = ManagerSingleton<BallGameModel>.Instance.Baseball;
            if (ball != null)
            {
                MakeCall(GetLineUmpire(ball.GetXZPosition()), eUmpireCall.Foul);
            }
        }

        /// <summary>
        /// A fair ball is signalled only when it lands near a foul line, by that line's umpire.
        /// </summary>
        private void OnBallFellInPlay()
        {
            Baseball ball = ManagerSingleton<BallGameModel>.Instance.Baseball;
            if (ball == null || UmpireConstants == null)
            {
                return;
            }

            Vector2 fromHome = ball.GetXZPosition() - _homePlate;
            // With a unit line vector, the absolute cross product is the perpendicular distance
            // from that line: line (1, 0) and offset (30, 2) give 2.
            float distanceToFirstBaseLine = Mathf.Abs(Cross(_firstBaseLine, fromHome));
            float distanceToThirdBaseLine = Mathf.Abs(Cross(_thirdBaseLine, fromHome));

            // The nearer line decides; a ball exactly at FairCallMaxBaseLineDistance still gets
            // the call.
            if (Mathf.Min(distanceToFirstBaseLine, distanceToThirdBaseLine) <= UmpireConstants.FairCallMaxBaseLineDistance)
            {
                MakeCall(GetLineUmpire(ball.GetXZPosition()), eUmpireCall.Fair);
            }
        }

        /// <summary>
        /// The umpire of the foul line nearer the position.
        /// </summary>
        private Umpire GetLineUmpire(Vector2 position)
        {
            Vector2 fromHome = position - _homePlate;
            // A tie in distance goes to the first base side.
            bool firstBaseSide = Mathf.Abs(Cross(_firstBaseLine, fromHome)) <= Mathf.Abs(Cross(_thirdBaseLine, fromHome));

            Umpire lineUmpire = null;
            // If several umpires stand on that side's line, the last one visited wins.
            _umpireCollection.ForEach(umpire =>
            {
                if (firstBaseSide ? umpire.UmpirePosition.OnFirstBaseLine() : umpire.UmpirePosition.OnThirdBaseLine())
                {
                    lineUmpire = umpire;
                }
            });

            // With no umpire on that line, the closest umpire makes the call.
            return lineUmpire ?? GetClosestUmpire(position);
        }

        private Umpire GetClosestUmpire(Vector2 position)
        {
            Umpire closest = null;
            float closestSqrDistance = float.MaxValue;

            if (_umpireCollection != null)
            {
                _umpireCollection.ForEach(umpire =>
                {
                    // Squared distances keep the order of distances without a square root; the
                    // strict comparison keeps the first umpire found on ties.
                    float sqrDistance = (umpire.GetXZPosition() - position).sqrMagnitude;
                    if (sqrDistance < closestSqrDistance)
                    {
                        closestSqrDistance = sqrDistance;
                        closest = umpire;
                    }
                });
            }

            return closest;
        }

        private static void MakeCall(Umpire umpire, eUmpireCall call)
        {
            // Network observers never signal; the call is dropped, as it is when no umpire was
            // found.
            if (umpire != null && !umpire.IsNetworkObserver)
            {
                umpire.MakeCall(call);
            }
        }

        /// <summary>
        /// Positive when b lies counterclockwise of a: (1, 0) and (0, 1) give 1.
        /// </summary>
        private static float Cross(Vector2 a, Vector2 b)
        {
            return a.x * b.y - a.y * b.x;
        }
    }
}
