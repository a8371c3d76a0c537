namespace Game
{
    /// <summary>
    /// A reference to an object that lives in a pool and may be destroyed or recycled: Get gives
    /// it back only while it is still alive.
    /// </summary>
    public class PoolableReference<T> where T : class
    {
        private T _target;

        public void Set(T target)
        {
            _target = target;
        }

        public T Get()
        {
            UnityEngine.Object unityObject = _target as UnityEngine.Object;
            if (unityObject != null || !(_target is UnityEngine.Object))
            {
                return _target;
            }

            // A destroyed engine object compares equal to null.
            _target = null;
            return null;
        }

        public void Reset()
        {
            _target = null;
        }
    }
}
