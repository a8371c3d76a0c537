/*
 * Records only whether the home team won, saved under the single key "a", and turns that flag into
 * a TeamSide through IGameResult.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;

namespace Game
{
    [Serializable]
    public class GameResult : ISerializable, IGameResult
    {
        private const string _kHomeTeamWonKey = "a";

        private bool _homeTeamWon;

        public GameResult (bool homeTeamWon)
        {
            _homeTeamWon = homeTeamWon;
        }

        public GameResult (SerializationInfo info, StreamingContext context)
        {
            _homeTeamWon = info.GetBoolean(_kHomeTeamWonKey);
        }

        /// <summary>
        /// True maps to Home and false maps to Away, so this result never yields None.
        /// </summary>
        public TeamSide WinningSide
        {
            get
            {
                return _homeTeamWon ? TeamSide.Home : TeamSide.Away;
            }
        }

        public void GetObjectData (SerializationInfo info, StreamingContext context)
        {
            info.AddValue(_kHomeTeamWonKey, _homeTeamWon);
        }
    }
}
