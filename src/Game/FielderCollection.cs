using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The fielders on the field, indexed by defensive position (list index = eDefensePosition).
    /// </summary>
    public class FielderCollection : IDisposable, IEnumerable<Fielder>
    {
        private IExecute _executor;
        private List<Fielder> _fielders = new List<Fielder>();

        public FielderCollection(IExecute executor)
        {
            _executor = executor;
        }

        public int Count
        {
            get { return _fielders.Count; }
        }

        public Fielder this[int index]
        {
            get { return _fielders[index]; }
        }

        /// <summary>
        /// The list index becomes the fielder's defensive position, so the list must follow the
        /// eDefensePosition order.
        /// </summary>
        public void SetFielders(List<Fielder> fielders)
        {
            _fielders = fielders;

            for (int i = 0; i < _fielders.Count; i++)
            {
                _fielders[i].Init(_executor, (eDefensePosition)i);
            }
        }

        /// <summary>
        /// Disposes every fielder and returns them so the caller can destroy the objects.
        /// </summary>
        public List<Fielder> ClearFielders()
        {
            List<Fielder> fielders = _fielders;

            foreach (Fielder fielder in fielders)
            {
                fielder.Dispose();
            }

            _fielders = new List<Fielder>();
            return fielders;
        }

        public Fielder Get(eDefensePosition position)
        {
            return _fielders.Find(f => f.DefensivePosition == position);
        }

        public Fielder Find(Predicate<Fielder> match)
        {
            return _fielders.Find(match);
        }

        public List<Fielder> FindAll(Predicate<Fielder> match)
        {
            return _fielders.FindAll(match);
        }

        public bool Exists(Predicate<Fielder> match)
        {
            return _fielders.Exists(match);
        }

        public void ForEach(Action<Fielder> action)
        {
            _fielders.ForEach(action);
        }

        public List<Fielder> ToList()
        {
            return new List<Fielder>(_fielders);
        }

        /// <summary>
        /// Every fielder except the given one.
        /// </summary>
        public List<Fielder> GetOtherFielders(Fielder fielder)
        {
            return _fielders.FindAll(f => f != fielder);
        }

        /// <summary>
        /// The fielder nearest the ball (on the ground plane), leaving out the given fielder.
        /// </summary>
        public Fielder ClosestFielder(Fielder excludedFielder)
        {
            Baseball ball = ManagerSingleton<BallGameModel>.Instance.Baseball;
            if (ball == null)
            {
                return null;
            }

            Vector2 ballPosition = ball.GetXZPosition();
            Fielder closest = null;
            float closestSqrDistance = float.MaxValue;

            foreach (Fielder fielder in _fielders)
            {
                if (fielder == excludedFielder)
                {
                    continue;
                }

                float sqrDistance = (fielder.GetXZPosition() - ballPosition).sqrMagnitude;
                if (sqrDistance < closestSqrDistance)
                {
                    closestSqrDistance = sqrDistance;
                    closest = fielder;
                }
            }

            return closest;
        }

        public IEnumerator<Fielder> GetEnumerator()
        {
            return _fielders.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
            _executor = null;
        }
    }
}
