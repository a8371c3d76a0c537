/*
 * Plays umpire voice lines for strikeouts and walks from the shared ball game model. Awake
 * subscribes to out and offense events, and Dispose removes both handlers.
 */
using System;
using UnityEngine;

namespace Game
{
    public class UmpireVO:MonoBehaviour,IDisposable
    {
        private BallGameModel _model{ get { return ManagerSingleton<BallGameModel>.Instance; } }

        public void Awake()
        {
            _model.OnOut+=OnOut;
            _model.OnOffenseEvent+=OnOffenseEvent;
        }

        public void Dispose()
        {
            _model.OnOut-=OnOut;
            _model.OnOffenseEvent-=OnOffenseEvent;
        }

        /// <summary>
        /// Only strikeouts trigger a call, so other out types stay silent.
        /// </summary>
        private void OnOut(Runner runner,eOutType outType,int playOutCount)
        {
            if(outType == eOutType.StrikeOut)
            {
                ManagerSingleton<AudioScripts>.Instance.VoUmpireStrikeoutSound.Play();
            }
        }

        /// <summary>
        /// Only walks get a voice line; other offense events and the runner data are ignored.
        /// </summary>
        private void OnOffenseEvent(eOffenseEvent offenseEvent, Runner runner, uint runnersOnBase)
        {
            if(offenseEvent == eOffenseEvent.Walk)
            {
                ManagerSingleton<AudioScripts>.Instance.VoUmpireWalkSound.Play();
            }
        }
    }
}
