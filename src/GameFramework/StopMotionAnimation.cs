using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameFramework
{
    [Serializable]
    public class StopMotionAnimation
    {
        [SerializeField]
        private List<Mesh> _frames;

        [SerializeField]
        private Animator _model;

        public StopMotionAnimation()
        {
        }

        public List<Mesh> Frames 
        {
            get { return _frames; }
        }

        public int GetRandomFrameIndex()
        {
            // Range with ints excludes the max, so any frame can be chosen; one frame gives
            // 0.
            return UnityEngine.Random.Range(0, _frames.Count);
        }
    }
}
