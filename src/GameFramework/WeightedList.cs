using System.Collections.Generic;

namespace GameFramework
{
    /// <summary>
    /// Items with weights; PickRandom returns an item with a chance proportional to its weight.
    /// </summary>
    public class WeightedList<T>
    {
        private List<T> _items = new List<T>();
        private List<float> _weights = new List<float>();
        private float _totalWeight;

        public int Count
        {
            get { return _items.Count; }
        }

        public T this[int index]
        {
            get { return _items[index]; }
        }

        public void Add(T item, float weight)
        {
            _items.Add(item);
            _weights.Add(weight);
            _totalWeight += weight;
        }

        /// <summary>
        /// Returns default(T) when the list is empty.
        /// </summary>
        public T PickRandom()
        {
            if (_items.Count == 0)
            {
                return default(T);
            }

            float pick = UnityEngine.Random.Range(0.0f, _totalWeight);
            for (int i = 0; i < _items.Count; ++i)
            {
                pick -= _weights[i];
                if (pick < 0.0f)
                {
                    return _items[i];
                }
            }
            return _items[_items.Count - 1];
        }
    }
}
