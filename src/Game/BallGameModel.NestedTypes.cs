using UnityEngine;

namespace Game
{
    public partial class BallGameModel : ManagerSingleton<BallGameModel>, IStateSyncedObject
    {
        #region Nested Types

        public delegate void BallThrownAttempt(Fielder thrower, Fielder receiver, eThrowType throwType, bool willBeReceived, float catchTime);

        public delegate void CatchFailed(bool isError, Fielder failedFielder);

        public delegate void CutsceneEvent(eCutsceneEvent cutsceneEvent, float delay, bool isGranSlam);

        public delegate void OffenseEvent(eOffenseEvent offenseEvent, Runner runner, uint runnersOnBase);

        public delegate void OnBallPitched();

        public delegate void OnBallThrown();

        public delegate void OnHomeRunSequence();

        public delegate void StrikeCountDelegate(eStrikeCountChange change, bool foul, PitchData pitchData);

        public delegate void ThrowBall(eDefensePosition throwingFielder, eThrowLocation throwLocation, eThrowType throwType);

        /// <summary>
        /// NotForfeit sits at -1 so the real forfeit kinds run from 0 to Count - 1. Count must stay
        /// last and equal the number of real kinds.
        /// </summary>
        public enum eForfeitType
        {
            NotForfeit = -1,

            ExceedAutomaticPitchLimit = 0,

            ExceedPauseTimerLimit = 1,

            Disconnected = 2,

            Count = 3
        }

        /// <summary>
        /// Zero is GameIsNotOver, so a default value means the game is still running. The state
        /// machine moves to Outro on any other value.
        /// </summary>
        public enum eGameOverType
        {
            GameIsNotOver = 0,

            NormalEnding = 1,

            // Mercy rule went into effect.
            MercyEnding = 2,

            // One player intentionally ended the game by forfeit.
            ForfeitEnding = 3,

            // One person (this running instance) quit the game, but the other continues.
            QuitGame = 4
        }
        #endregion
        
        #region Private members

        /// <summary>
        ///     Data to pass to the ResetPlayBarrierState (Made to be used with the enter/exit transition tables
        /// </summary>
        class ResetPlayBarrierData
        {
            /// <summary>
            /// Both flags are fixed at construction; the private setters keep the object read-only
            /// afterwards.
            /// </summary>
            public ResetPlayBarrierData(bool newHalfInning, bool newBatter)
            {
                NewHalfInning = newHalfInning;
                NewBatter = newBatter;
            }

            public bool NewHalfInning { get; private set; }

            public bool NewBatter { get; private set; }
        }
        #endregion
    }
}
