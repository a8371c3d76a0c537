using System.Collections;
using System.Collections.Generic;

namespace GameFramework
{
    public static class ListExtension
    {
        /// <summary>
        /// A live view of the items of a sequence that match a predicate; it is evaluated each
        /// time it is read, so it follows changes to the sequence.
        /// </summary>
        public class Filter<T> : IEnumerable<T>
        {
            private IEnumerable<T> _source;
            private System.Predicate<T> _predicate;

            public Filter(IEnumerable<T> source, System.Predicate<T> predicate)
            {
                _source = source;
                _predicate = predicate;
            }

            public int Count
            {
                get { return List().Count; }
            }

            /// <summary>
            /// A new list of the matching items, in order.
            /// </summary>
            public List<T> List()
            {
                return new List<T>(this);
            }

            /// <summary>
            /// The first matching item, or default(T) when there is none.
            /// </summary>
            public T First()
            {
                foreach (T item in this)
                {
                    return item;
                }
                return default(T);
            }

            /// <summary>
            /// The last matching item, or default(T) when there is none.
            /// </summary>
            public T Last()
            {
                T last = default(T);
                foreach (T item in this)
                {
                    last = item;
                }
                return last;
            }

            public bool Exists(System.Predicate<T> match)
            {
                foreach (T item in this)
                {
                    if (match(item))
                    {
                        return true;
                    }
                }
                return false;
            }

            public IEnumerator<T> GetEnumerator()
            {
                foreach (T item in _source)
                {
                    if (_predicate(item))
                    {
                        yield return item;
                    }
                }
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}
