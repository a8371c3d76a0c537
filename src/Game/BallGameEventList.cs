/*
 * Lists the game-flow milestones that listeners of BallGameEventList can subscribe to through its
 * base event list.
 */
using UnityEngine;

namespace Game
{
    public class BallGameEventList : Sellaria_EventList<BallGameEventList.eEvents>
    {
        public enum eEvents
        {
            Initialized,
            IntroCompleted,
            PlayCompleted,
            BetweenHalfInningCompleted,
            BetweenInningCompleted,
            ResetCompleted,
            RestoreInProgressGameCompleted
        }	
    }
}
