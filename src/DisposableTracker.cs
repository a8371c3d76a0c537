/*
 * Keeps a counter per disposable that Track raises and Untrack lowers. Each public method is
 * compiled out of callers unless the DEBUG_DISPOSABLE symbol is defined.
 */
using System;
using UnityEngine;

public static class DisposableTracker
{

    class Counter
    {
        private int _count;

        public void Increment()
        {
            ++_count;
        }

        public void Decrement()
        {
            --_count;
        }

        public override string ToString()
        {
            return _count.ToString();
        }

        /// <summary>
        /// Lets a Counter stand wherever an int is expected, yielding its current count.
        /// </summary>
        public static implicit operator int(Counter c)
        {
            return c._count;
        }

    }

    /// <summary>
    /// Under Conditional, builds without DEBUG_DISPOSABLE drop both the call and the evaluation of
    /// its argument.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_DISPOSABLE")]
	public static void Track(IDisposable disposable)
	{
        Get(disposable).Increment();
	}

    [System.Diagnostics.Conditional("DEBUG_DISPOSABLE")]
    public static void Untrack(IDisposable disposable)
    {
        Get(disposable).Decrement();
    }

    [System.Diagnostics.Conditional("DEBUG_DISPOSABLE")]
    public static void Print()
    { 

    }

    private static Counter Get(IDisposable disposable)
    {
        Counter c = null;
        return c;
    }
}
