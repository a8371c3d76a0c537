/*
 * Maps each umpire call to an AnimData holding the hash of its Animator parameter, with the
 * default transition flag and a zero blend time; GetAnimData returns that shared entry or null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public static class UmpAnimHelper
    {
        public enum AnimType
        {
            Out,
            FlyOut,
            Safe,
            Foul,
            Fair
        }
        
        // Ump
        public static readonly int OutHash = Mecanim.StringToHash("umpire_out");
        public static readonly int FlyOutHash = Mecanim.StringToHash("umpire_flyOut");
        public static readonly int SafeHash = Mecanim.StringToHash("umpire_safe");
        public static readonly int FoulHash = Mecanim.StringToHash("umpire_foul");
        public static readonly int FairHash = Mecanim.StringToHash("umpire_fair");
        
        /// <summary>
        /// Declared after the hash fields so their values exist when this initializer runs.
        /// </summary>
        private static Dictionary<AnimType,AnimData> _animData = new Dictionary<AnimType, AnimData>() 
        {
            { AnimType.Out,             new AnimData( OutHash) },
            { AnimType.FlyOut,          new AnimData( FlyOutHash) },
            { AnimType.Safe,            new AnimData( SafeHash) },
            { AnimType.Foul,            new AnimData( FoulHash) },
            { AnimType.Fair,            new AnimData( FairHash) }
        };
        
        /// <summary>
        /// Null only for a value cast to AnimType outside its five members.
        /// </summary>
        public static AnimData GetAnimData(AnimType type)
        {
            AnimData data;
            if(!_animData.TryGetValue(type, out data))
                data = null;
            
            return data;
        }
    }
}
