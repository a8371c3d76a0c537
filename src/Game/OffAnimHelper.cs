/*
 * Central table of Animator hashes for batters and runners, each computed once from a
 * layer-qualified state name, a tag name or a parameter name. GetAnimData looks an AnimType up in
 * _animData, while the batting helpers build a fresh AnimData on each call from small arrays
 * indexed by eBattingHeight and eBattingStance. State entries carry IsTransition false and a blend
 * time (0 when omitted); parameter entries keep the defaults of true and 0. Every hash field is
 * declared above _animData, which matters because static initializers run in textual order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public static class OffAnimHelper
    {
        /// <summary>
        /// Keys for _animData; the first eight map to Animator states and the rest to parameters
        /// that start a transition.
        /// </summary>
        public enum AnimType
        {
            IdleState,
            LocomotionState,
            CasualLocomotionState,
            SwingState,
            SwingStateFromIdle,
            LoadSwingState,
            AtBaseIdleState,
            LeadoffIdleState,

            Slide,
            ChangeDirection,
            LoadSwing,
            LoadToIdle,
            SwingToRun,
            HitByPitch,
            HitByPitchWalk,

            ExitBunt,
            Walk,
            NoDoubterHR,
            StrikeOut,
            ApproachBase,
            OverrunContinueL,
            OverrunContinueR,
            RunnerOut
        }
        
        // Locomotion
        public static readonly int LocomotionStateHash = Mecanim.StringToHash("BaseRunner.runnerLocomotion");
        /// <summary>
        /// Names of the form Layer.State give full-path state hashes for comparing with or jumping
        /// to a state; each string must match the controller exactly, or its hash matches nothing.
        /// </summary>
        public static readonly int CasualLocoStateHash = Mecanim.StringToHash("BaseRunner.CasualLocomotion");
        public static readonly int OverrunStateHash = Mecanim.StringToHash("ApproachBase.OverrunBaseReturn_01");
        
        // Leadoff
        public static readonly int AtBaseIdleStateHash = Mecanim.StringToHash("LeadOffs.AtfBaseIdle");
        /// <summary>
        /// Fields ending in TagHash hash state tag names and are compared with a state's tag rather
        /// than its name.
        /// </summary>
        public static readonly int LeadoffIdleStateHash = Mecanim.StringToHash("LeadOffs.LeadoffIdle");
        public static readonly int RunningStateTagHash = Mecanim.StringToHash("Running");
        public static readonly int ChangeDirectionTagHash = Mecanim.StringToHash("ChangeDirection");
        public static readonly int LeadoffRootMotionTagHash = Mecanim.StringToHash("Leadoff_RootMotion");
        public static readonly int LeadoffIdleTagHash = Mecanim.StringToHash("LeadoffIdle");
        public static readonly int OverrunTagHash = Mecanim.StringToHash("Overrun");
        
        // Batter
        public static readonly int BattingStandTallOpenStateHash = Mecanim.StringToHash("Batter.BattingStandTallOpen");
        /// <summary>
        /// Nine of these stand states form the 3x3 height-by-stance grid in GetBattingIdleData; the
        /// ExtremeOpen one is handled apart.
        /// </summary>
        public static readonly int BattingStandTallStateHash = Mecanim.StringToHash("Batter.BattingStandTall");
        public static readonly int BattingStandTallClosedStateHash = Mecanim.StringToHash("Batter.BattingStandTallClosed");
        public static readonly int BattingStandExtremeOpenStateHash = Mecanim.StringToHash("Batter.BattingStandExtremeOpen");
        public static readonly int BattingStandMidOpenStateHash = Mecanim.StringToHash("Batter.BattingStandMidOpen");
        public static readonly int BattingStandMidStateHash = Mecanim.StringToHash("Batter.BattingStandMid");
        public static readonly int BattingStandMidClosedStateHash = Mecanim.StringToHash("Batter.BattingStandMidClosed");
        public static readonly int BattingStandLowOpenStateHash = Mecanim.StringToHash("Batter.BattingStandLowOpen");
        public static readonly int BattingStandLowStateHash = Mecanim.StringToHash("Batter.BattingStandLow");
        public static readonly int BattingStandLowClosedStateHash = Mecanim.StringToHash("Batter.BattingStandLowClosed");
        public static readonly int SwingStateHash = Mecanim.StringToHash("Batter.Swing");
        public static readonly int LoadedStateHash = Mecanim.StringToHash("Batter.Loaded");
        
        /// <summary>
        /// One bunt entry state per batting height, indexed by GetBuntData.
        /// </summary>
        public static readonly int TallToBuntStateHash = Mecanim.StringToHash("Bunting.TallToBunt");
        public static readonly int MidToBuntStateHash = Mecanim.StringToHash("Bunting.MidToBunt");
        public static readonly int LowToBuntStateHash = Mecanim.StringToHash("Bunting.LowToBunt");
        public static readonly int BuntingIdleStateHash = Mecanim.StringToHash("Bunting.BuntingIdle");
        
        /// <summary>
        /// One check-swing state per height, indexed by GetCheckSwingData.
        /// </summary>
        public static readonly int CheckSwingTallStateHash = Mecanim.StringToHash("CheckSwing.CheckSwingTall");
        public static readonly int CheckSwingMidStateHash = Mecanim.StringToHash("CheckSwing.CheckSwingMid");
        public static readonly int CheckSwingLowStateHash = Mecanim.StringToHash("CheckSwing.CheckSwingLow");
        public static readonly int CheckSwingTagHash = Mecanim.StringToHash("CheckSwing");
        
        public static readonly int CanSwingTagHash = Mecanim.StringToHash("CanSwing");
        /// <summary>
        /// Parameter names for the Mecanim setters follow; some strings differ from their field
        /// names, such as IsSwingToRunHash hashing isRun, and the string is what the controller
        /// must contain.
        /// </summary>
        public static readonly int IsExitBuntHash = Mecanim.StringToHash("isExitBunt");
        public static readonly int IsHitByPitchHash = Mecanim.StringToHash("isHitByPitch");
        public static readonly int IsHitByPitchWalkHash = Mecanim.StringToHash("hitByPitchWalk");
        public static readonly int BattingHeightHash = Mecanim.StringToHash("battingHeight");
        public static readonly int BattingStanceHash = Mecanim.StringToHash("battingStance");
        public static readonly int RightHandedHash = Mecanim.StringToHash("bRightHanded");
        
        /// <summary>
        /// Slide, direction and swing flags, mostly the parameters behind the transition entries of
        /// _animData.
        /// </summary>
        public static readonly int IsSlideHash = Mecanim.StringToHash("isSlide");
        public static readonly int SlideTypeHash = Mecanim.StringToHash("slideType");
        public static readonly int IsChangeDirectionHash = Mecanim.StringToHash("isChangeDirection");
        public static readonly int IsLoadSwingHash = Mecanim.StringToHash("isLoadSwing");
        public static readonly int IsLoadToIdleHash = Mecanim.StringToHash("IsToIdle");
        public static readonly int IsSwingToRunHash = Mecanim.StringToHash("isRun");
        public static readonly int IdleTypeHash = Mecanim.StringToHash("idle");
        public static readonly int IsIdleHash = Mecanim.StringToHash("isIdle");
        public static readonly int IsWalkHash = Mecanim.StringToHash("isWalk");
        public static readonly int IsNoDoubterHRHash = Mecanim.StringToHash("isHR");
        public static readonly int BuntAngleHash = Mecanim.StringToHash("buntAngle");
        public static readonly int IsStrikeOutHash = Mecanim.StringToHash("isStrikeOut");
        
        // Runner
        public static readonly int BaseUrgencyHash = Mecanim.StringToHash("baseUrgency");
        /// <summary>
        /// Runner parameters; IsOverrunContinueL and IsOverrunContinueR lack the Hash suffix but
        /// are hashes like the rest.
        /// </summary>
        public static readonly int IsApproachBaseHash = Mecanim.StringToHash("isApproachBase");
        public static readonly int ReturnToBaseHash = Mecanim.StringToHash("bReturnToBase");
        public static readonly int BaseIntHash = Mecanim.StringToHash("iBase");
        public static readonly int IsOverrunContinueL = Mecanim.StringToHash("isOverrunContinueL");
        public static readonly int IsOverrunContinueR = Mecanim.StringToHash("isOverrunContinueR");
        
        public static readonly int LeadOffHash = Mecanim.StringToHash("iLeadOff");
        public static readonly int BuntExitTagHash = Mecanim.StringToHash("BuntExit");
        
        // Outs
        public static readonly int OutCountHash = Mecanim.StringToHash("outCount");
        public static readonly int DugOutSideHash = Mecanim.StringToHash("dugoutSide");
        
        /// <summary>
        /// Each of the 23 AnimType values has one entry, and several share a hash: IdleState and
        /// LocomotionState both use the locomotion state, SwingState and SwingStateFromIdle use
        /// Batter.Swing, and RunnerOut reuses the isStrikeOut parameter. This initializer reads the
        /// hash fields, so it must stay declared after them or it would capture zeros.
        /// </summary>
        public static Dictionary<AnimType,AnimData> _animData = new Dictionary<AnimType, AnimData>() 
        {
            { AnimType.IdleState,           new AnimData( LocomotionStateHash, false, 0.2f) },
            { AnimType.LocomotionState,     new AnimData( LocomotionStateHash, false, 0.2f) },
            { AnimType.CasualLocomotionState,   new AnimData( CasualLocoStateHash, false, 0.2f) },
            
            { AnimType.SwingState,          new AnimData( SwingStateHash, false, 0.015f) },
            { AnimType.SwingStateFromIdle,  new AnimData( SwingStateHash, false, 0.015f) },
            { AnimType.LoadSwingState,      new AnimData( LoadedStateHash, false, 0.3f) },
            { AnimType.AtBaseIdleState,     new AnimData( AtBaseIdleStateHash, false) },
            { AnimType.LeadoffIdleState,    new AnimData( LeadoffIdleStateHash, false) },
            
            { AnimType.Slide,               new AnimData( IsSlideHash) },
            { AnimType.ChangeDirection,     new AnimData( IsChangeDirectionHash) },
            { AnimType.LoadSwing,           new AnimData( IsLoadSwingHash) },
            { AnimType.LoadToIdle,          new AnimData( IsLoadToIdleHash) },
            { AnimType.ExitBunt,            new AnimData( IsExitBuntHash) },
            { AnimType.SwingToRun,          new AnimData( IsSwingToRunHash) },
            { AnimType.Walk,                new AnimData( IsWalkHash) },
            { AnimType.NoDoubterHR,         new AnimData( IsNoDoubterHRHash) },
            { AnimType.HitByPitch,          new AnimData( IsHitByPitchHash) },
            { AnimType.HitByPitchWalk,      new AnimData( IsHitByPitchWalkHash) },
            { AnimType.StrikeOut,           new AnimData( IsStrikeOutHash) },
            { AnimType.ApproachBase,        new AnimData( IsApproachBaseHash) },
            { AnimType.OverrunContinueL,    new AnimData( IsOverrunContinueL) },
            { AnimType.OverrunContinueR,    new AnimData( IsOverrunContinueR) },
            { AnimType.RunnerOut,           new AnimData( IsStrikeOutHash) }
        };
        
        /// <summary>
        /// Returns the shared AnimData instance from the table, or null for a value with no entry,
        /// such as an integer cast to AnimType outside its members.
        /// </summary>
        public static AnimData GetAnimData(AnimType type)
        {
            AnimData data;
            if(!_animData.TryGetValue(type, out data))
                data = null;
            
            return data;
        }
        
        /// <summary>
        /// Builds a fresh AnimData for the batting stand pose; ExtremeOpen bypasses the grid with
        /// its own state and a 0.4 s blend.
        /// </summary>
        public static AnimData GetBattingIdleData(eBattingHeight height, eBattingStance stance)
        {
            int stateHash = 0;
            float blendTime = 0f;
            
            if(stance == eBattingStance.ExtremeOpen)
            {
                stateHash = BattingStandExtremeOpenStateHash;
                blendTime = 0.4f;
            }
            else
            {
                // Rows are heights Tall, Mid, Low and columns are stances Closed, neutral, Open,
                // matching the index formula below.
                int[] stateHashes = new int[] 
                {
                    BattingStandTallClosedStateHash, BattingStandTallStateHash, BattingStandTallOpenStateHash,
                    BattingStandMidClosedStateHash, BattingStandMidStateHash, BattingStandMidOpenStateHash,
                    BattingStandLowClosedStateHash, BattingStandLowStateHash, BattingStandLowOpenStateHash
                };
                
                // Parallel to stateHashes, one blend time per cell, all 0.3 s.
                float[] blendTimes = new float[]
                {
                    0.3f,0.3f,0.3f,0.3f,0.3f,0.3f,0.3f,0.3f,0.3f
                };
                
                // Row-major lookup: height 1 with stance 2 gives 1*3+2 = 5,
                // BattingStandMidOpenStateHash with 0.3 s; any index outside 0 to 8 throws
                // IndexOutOfRangeException.
                int index = ((int)height * 3) + (int)stance;
                stateHash = stateHashes[index];
                blendTime = blendTimes[index];
            }
            
            return new AnimData(stateHash,false,blendTime);
        }
        
        /// <summary>
        /// Casts height straight to an index, so only values 0 to 2 are valid; 0 gives TallToBunt
        /// with a 0.01 s blend.
        /// </summary>
        public static AnimData GetBuntData(eBattingHeight height)
        {
            int[] stateHashes = new int[] 
            {
                TallToBuntStateHash, MidToBuntStateHash, LowToBuntStateHash
            };
            
            float[] blendTimes = new float[]
            {
                0.01f, 0.01f, 0.01f
            };
            
            return new AnimData(stateHashes[(int)height], false, blendTimes[(int)height]);
        }
        
        /// <summary>
        /// Same height indexing as GetBuntData, with the blend time left at the default 0.
        /// </summary>
        public static AnimData GetCheckSwingData(eBattingHeight height)
        {
            int[] stateHashes = new int[] 
            {
                CheckSwingTallStateHash, CheckSwingMidStateHash, CheckSwingLowStateHash
            };
            
            return new AnimData(stateHashes[(int)height], false);
        }
    }
}
