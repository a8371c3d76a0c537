using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The rules the game on the field rests on, driven through the game's own on-field classes
    /// with plain objects (no stadium scene): ball flight, the wall, fair or foul, the count,
    /// outs, the strike zone.
    /// </summary>
    public class OnFieldTests : HarnessTest
    {
        private const float G = -9.81f;

        /// <summary>
        /// A launched ball leaves at its launch velocity, lands where and when y0 + vy·t + g·t²/2 = 0
        /// says, at constant horizontal speed, and peaks at y0 + vy²/2|g|.
        /// </summary>
        [Theory]
        [InlineData(0f, 1f, 0f, 10f, 15f, 20f)]
        [InlineData(2f, 0.5f, -3f, -12f, 4f, 30f)]
        [InlineData(0f, 1.2f, 0f, 25f, 0f, 25f)]
        public void BallLandsWhereClosedFormSays(float x, float y, float z, float vx, float vy, float vz)
        {
            Vector3 start = new Vector3(x, y, z);
            float tLand = (vy + (float)Math.Sqrt(vy * vy - 2f * G * y)) / -G;
            Vector3 expected = new Vector3(x + vx * tLand, 0f, z + vz * tLand);

            ITrajectory[] flights =
            {
                new DynamicBallisitcTrajectory(start, new Vector3(vx, vy, vz), G, Vector3.zero),
                new BallisticTrajectory(start, new Vector3(vx, vy, vz), G),
            };
            foreach (ITrajectory flight in flights)
            {
                Assert.Equal(2u, flight.Solve(0f, out float t0, out float t1));
                Assert.True(t0 < 0f);
                Assert.Equal(tLand, t1, 3);
                AssertNear(expected, flight.GetPosition(t1), 0.01f);
                Assert.Equal(y + vy * vy / (-2f * G), flight.GetMaxHeight(), 3);
                AssertNear(new Vector3(vx, vy, vz), flight.GetTangentialVelocity(0f), 0.001f);
            }
        }

        /// <summary>
        /// A launch limited to a maximum height peaks exactly there, keeps its horizontal speed, and
        /// a lower launch is left alone.
        /// </summary>
        [Theory]
        [InlineData(30f, 10f, 10f)]
        [InlineData(8f, 10f, 8f * 8f / (2f * 9.81f))]
        public void MaximumHeightLimitsThePeak(float vy, float maxHeight, float expectedPeak)
        {
            Vector3 start = new Vector3(0f, 1f, 0f);
            Vector3 velocity = new Vector3(5f, vy, 20f);
            Vector3 limited = DynamicBallisitcTrajectory.LimitToMaximumHeight(start, velocity, G, maxHeight);
            Vector3 limitedToo = BallisticTrajectory.LimitToMaximumHeight(start, velocity, G, maxHeight);

            Assert.Equal(5f, limited.x);
            Assert.Equal(20f, limited.z);
            AssertNear(limited, limitedToo, 1e-4f);
            float peak = new DynamicBallisitcTrajectory(start, limited, G, Vector3.zero).GetMaxHeight() - start.y;
            Assert.Equal(expectedPeak, peak, 3);
        }

        /// <summary>
        /// A throw aimed at a target with a given horizontal velocity, or a given speed and arc
        /// limit, passes through the target.
        /// </summary>
        [Theory]
        [InlineData(27.4f, 1.5f, 0f, 30f)]
        [InlineData(-19.4f, 1f, 19.4f, 20f)]
        [InlineData(0f, 0.5f, 60f, 25f)]
        public void ThrowReachesItsTarget(float tx, float ty, float tz, float speed)
        {
            Vector3 start = new Vector3(0f, 1.8f, 0.5f);
            Vector3 target = new Vector3(tx, ty, tz);
            Vector2 travel = new Vector2(tx - start.x, tz - start.z);

            Vector3 launch = DynamicBallisitcTrajectory.GetLaunchVelocity(start, target, travel.normalized * speed, G);
            var flight = new DynamicBallisitcTrajectory(start, launch, G, Vector3.zero);
            AssertNear(target, flight.GetPosition(travel.magnitude / speed), 0.01f);

            Vector3 throwVelocity = BallisticTrajectory.GetLaunchVelocity(start, target, speed, G, 45f);
            var thrown = new BallisticTrajectory(start, throwVelocity, G);
            Assert.True(thrown.Solve(travel.magnitude, out float t));
            AssertNear(target, thrown.GetPosition(t), 0.01f);
        }

        /// <summary>
        /// A batted ball's path on the field: it flies to its first bounce as the closed form says,
        /// then bounces lower and comes to rest farther out, on the same line.
        /// </summary>
        [Fact]
        public void BattedBallFliesBouncesAndRests()
        {
            BaseballTrajectory hit = Hit(new Vector3(0f, 1f, 0f), new Vector3(14f, 12f, 14f));

            float tLand = (12f + (float)Math.Sqrt(144f - 2f * G)) / -G;
            Assert.Equal(tLand, hit.FirstBounceTime, 2);
            AssertNear(new Vector3(14f * tLand, 0f, 14f * tLand), hit.GetPosition(tLand), 0.05f);
            Assert.Equal(1f + 144f / (-2f * G), hit.GetMaxHeight(), 2);

            Vector3 rest = hit.GetEndPosition();
            Assert.True(rest.x > 14f * tLand && Math.Abs(rest.x - rest.z) < 0.05f);
            Assert.True(hit.HasStopped(hit.EndTime + 0.1f) && !hit.HasStopped(hit.EndTime - 0.1f));

            // A bounce height limit leaves the batted arc alone and caps every later bounce.
            BaseballTrajectory capped = Hit(new Vector3(0f, 1f, 0f), new Vector3(14f, 12f, 14f), 0.3f);
            Assert.Equal(hit.GetMaxHeight(), capped.SubTrajectory[0].trajectory.GetMaxHeight(), 3);
            Assert.True(capped.SubTrajectory[1].trajectory.GetMaxHeight() > 0.29f);
            for (int i = 1; i < capped.SubTrajectory.Count; i++)
            {
                Assert.True(capped.SubTrajectory[i].trajectory.GetMaxHeight() <= 0.3001f);
            }
        }

        /// <summary>
        /// With a 3 m wall 90 m out, a fly ball that clears it leaves the field without bouncing
        /// inside (a home run); one that meets the wall low rebounds and rests inside.
        /// </summary>
        [Theory]
        [InlineData(20f, true)]
        [InlineData(11f, false)]
        public void WallStopsOrBallClearsIt(float vy, bool homeRun)
        {
            BaseballTrajectory hit = Hit(new Vector3(0f, 1f, 0f), new Vector3(0.5f, vy, 40f), float.PositiveInfinity, true);
            Assert.Equal(homeRun, hit.TerminateOutside);
            Assert.Equal(homeRun, !hit.BounceInside);
            Assert.Equal(!homeRun, hit.FenceHit);
            Assert.Equal(homeRun, hit.GetEndPosition().z > 90f);
        }

        /// <summary>
        /// Fair or foul from the batted ball's path (bases 27.43 out along x and z, poles at 100):
        /// landing fair and rolling foul before the bag is foul, after the bag it stays fair;
        /// landing foul and staying foul is foul, rolling back fair before the bag is marked so.
        /// </summary>
        [Theory]
        [InlineData(0f, 0f, 15f, 12f, 15f, eFoulTrigger.None)] // fly ball into the gap
        [InlineData(0f, 0f, 15f, 12f, -5f, eFoulTrigger.TouchGroundFenceOrOutOfPlay)] // fly ball into foul ground
        [InlineData(0f, 2f, 20f, 2f, -2f, eFoulTrigger.CrossFirstBaseLine)] // lands fair, rolls foul before first base
        [InlineData(0f, 2f, 25f, 2f, -0.7f, eFoulTrigger.None)] // lands fair, rolls foul past the bag
        [InlineData(0f, -1.5f, 20f, 2f, 1.3f, eFoulTrigger.LandedFoulEndInFair)] // lands foul, rolls back fair before the bag
        [InlineData(0f, 0f, 35f, 20f, 0.4f, eFoulTrigger.None)] // long fly ball just inside the line
        public void FairOrFoul(float sx, float sz, float vx, float vy, float vz, eFoulTrigger expected)
        {
            BaseballTrajectory hit = Hit(new Vector3(sx, 1f, sz), new Vector3(vx, vy, vz));
            GameObject bases = new GameObject("New_Bases");
            new GameObject("FirstBase").transform.parent = bases.transform;
            bases.transform.Find("FirstBase").position = new Vector3(27.43f, 0f, 0f);
            new GameObject("ThirdBase").transform.parent = bases.transform;
            bases.transform.Find("ThirdBase").position = new Vector3(0f, 0f, 27.43f);
            GameObject firstPole = new GameObject("FirstPole") { tag = "FirstBaseFoulPole" };
            firstPole.transform.position = new Vector3(100f, 0f, 0f);
            GameObject thirdPole = new GameObject("ThirdPole") { tag = "ThirdBaseFoulPole" };
            thirdPole.transform.position = new Vector3(0f, 0f, 100f);

            eFoulTrigger trigger = FoulDetector.GetFoulTrigger(hit, 0.05f, Vector3.zero, Vector3.zero, Vector3.zero,
                ScriptableObject.CreateInstance<BallConstants>(), false, out float time);
            Assert.Equal(expected, trigger);
        }

        /// <summary>
        /// Three strikes are a strikeout, four balls a walk; a foul is a strike only before two
        /// strikes; a ball in play or a hit batter ends the at-bat at once.
        /// </summary>
        [Theory]
        [InlineData("SSS", AtBat.AtBatResult.StrikeOut, 0u, 3u)]
        [InlineData("BBBB", AtBat.AtBatResult.Walk, 4u, 0u)]
        [InlineData("FFFFFB", AtBat.AtBatResult.None, 1u, 2u)]
        [InlineData("FFS", AtBat.AtBatResult.StrikeOut, 0u, 3u)]
        [InlineData("BSBSBF", AtBat.AtBatResult.None, 3u, 2u)]
        [InlineData("BSBSBFB", AtBat.AtBatResult.Walk, 4u, 2u)]
        [InlineData("BSI", AtBat.AtBatResult.BallInPlay, 1u, 1u)]
        [InlineData("H", AtBat.AtBatResult.HitByPitch, 0u, 0u)]
        public void CountEndsTheAtBat(string pitches, AtBat.AtBatResult result, uint balls, uint strikes)
        {
            var atBat = new AtBat(null, null);
            foreach (char pitch in pitches)
            {
                Assert.False(atBat.IsAtBatComplete());
                atBat.ApplyPlayResult(pitch == 'S' ? PlayResult.Strike : pitch == 'F' ? PlayResult.Foul
                    : pitch == 'B' ? PlayResult.Ball : pitch == 'I' ? PlayResult.BallInPlay : PlayResult.HitByPitch);
            }
            Assert.Equal(result, atBat.Result);
            Assert.Equal(result != AtBat.AtBatResult.None, atBat.IsAtBatComplete());
            Assert.Equal(balls, atBat.Balls);
            Assert.Equal(strikes, atBat.Strikes);
        }

        /// <summary>
        /// Every out counts; the third ends the half inning, except in default batting practice,
        /// where the count stays at two.
        /// </summary>
        [Theory]
        [InlineData(false, new[] { 1, 2, 3 })]
        [InlineData(true, new[] { 1, 2, 2, 2 })]
        public void ThirdOutEndsTheHalfInning(bool battingPractice, int[] outsAfterEach)
        {
            Engine.Reset();
            GlobalData globalData = ManagerSingleton<GlobalData>.Instance;
            SetField(globalData, "_gameSetup", new GameSetup { BattingPractice = battingPractice });
            BallGameModel model = new GameObject("BallGameModel").AddComponent<BallGameModel>();
            GameObject mound = new GameObject("Pitcher");
            mound.AddComponent<Mecanim>();
            Fielder pitcher = mound.AddComponent<Fielder>();
            pitcher.DefensivePosition = eDefensePosition.ke_Pitcher;
            var fielders = new FielderCollection(null);
            SetField(fielders, "_fielders", new List<Fielder> { pitcher });
            typeof(BallGameModel).GetProperty("FielderCollection").SetValue(model, fielders);
            int outsCalled = 0;
            model.OnOut += (runner, type, count) => outsCalled++;

            for (int i = 0; i < outsAfterEach.Length; i++)
            {
                Assert.False(model.IsHalfInningOver());
                model.RecordOut(null, eOutType.StrikeOut);
                Assert.Equal(outsAfterEach[i], model.Outs);
                Assert.Equal(i + 1, outsCalled);
            }
            Assert.Equal(!battingPractice, model.IsHalfInningOver());
        }

        /// <summary>
        /// A pitch whose path touches the strike zone (the ball's radius counts) is a strike
        /// when taken; one that misses is a ball; a drop ball never enters the zone.
        /// </summary>
        [Theory]
        [InlineData(0f, 0.8f, false, true)] // down the middle
        [InlineData(0.25f + 0.03f, 0.8f, false, true)] // the ball's edge clips the corner
        [InlineData(0.4f, 0.8f, false, false)] // outside
        [InlineData(0f, 0.2f, false, false)] // in the dirt
        [InlineData(0f, 0.8f, true, false)] // a drop ball
        public void PitchThroughTheZoneIsAStrike(float x, float y, bool drop, bool strike)
        {
            Engine.Reset();
            GameObject zone = new GameObject("StrikeZone") { layer = LayerMask.NameToLayer("StrikeZone") };
            zone.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.6f, 0.4f);
            zone.transform.position = new Vector3(0f, 0.8f, 0f);
            Baseball ball = new GameObject("Baseball").AddComponent<Baseball>();
            typeof(Baseball).GetProperty("BattingViewRadius").SetValue(ball, 0.037f);
            var pitch = (PitchData)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(PitchData));
            typeof(PitchData).GetProperty("DropBall").SetValue(pitch, drop);
            ball.PitchData = pitch;

            // The ball's positions on the frames before and after it passes the plate.
            ball.CheckStrikeZoneCollision(new Vector3(x, y, -0.5f), new Vector3(x, y, 0.5f));
            Assert.Equal(strike, ball.EnteredStrikeZone);
        }

        /// <summary>
        /// A batted ball's whole path, on a field with no wall or with one 90 m out.
        /// </summary>
        private static BaseballTrajectory Hit(Vector3 start, Vector3 velocity, float maxBounceHeight = float.PositiveInfinity, bool wall = false)
        {
            Engine.Reset();
            BallGameModel model = new GameObject("BallGameModel").AddComponent<BallGameModel>();
            SetField(model, "_ballPhysicsContext", ScriptableObject.CreateInstance<BallPhysicsContext>());
            SetField(model, "_thrownBallPhysicsContext", ScriptableObject.CreateInstance<BallPhysicsContext>());
            typeof(BallGameModel).GetProperty("Baseball").SetValue(model, new GameObject("Baseball").AddComponent<Baseball>());
            model.fenceCollisionSystem = new GameObject("Fence").AddComponent<FenceSimpleCollisionDetection>();
            if (wall)
            {
                GameObject box = new GameObject("Wall") { layer = LayerMask.NameToLayer("Fence") };
                box.transform.parent = model.fenceCollisionSystem.transform;
                box.transform.position = new Vector3(0f, 1.5f, 90.25f);
                box.AddComponent<BoxCollider>().size = new Vector3(300f, 3f, 0.5f);
                model.fenceCollisionSystem.Init();
            }
            return new BaseballTrajectory(start, velocity, 0f, G, ScriptableObject.CreateInstance<BallConstants>(), false, false, maxBounceHeight);
        }

        private static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        private static void AssertNear(Vector3 expected, Vector3 actual, float tolerance)
        {
            Assert.True((expected - actual).magnitude <= tolerance, "expected " + expected + " got " + actual);
        }
    }
}
