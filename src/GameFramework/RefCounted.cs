namespace GameFramework
{
    /// <summary>
    /// Wraps an object with a reference count that starts at 1 for its creator.
    /// </summary>
    public class RefCounted<T>
    {
        public RefCounted(T obj)
        {
            Object = obj;
            Count = 1;
        }

        public T Object { get; private set; }

        public int Count { get; private set; }

        public void Acquire()
        {
            ++Count;
        }

        public void Release()
        {
            --Count;
        }
    }
}
