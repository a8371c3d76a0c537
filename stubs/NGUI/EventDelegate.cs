// Stand-in for NGUI 3.x's EventDelegate (the UI library): a callback kept in a list (a button's
// onClick, a tween's onFinished...) and called when the list is executed. One-shot delegates remove
// themselves after they run. A callback on a script is kept as its target and method, as the library
// serializes it, so a copied prefab's delegates call the copy's scripts.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    Callback mCallback;
    MonoBehaviour mTarget;
    System.Reflection.MethodInfo mMethod;

    /// <summary>Removed from its list after it has run once.</summary>
    public bool oneShot = false;

    public EventDelegate() { }

    public EventDelegate(Callback call)
    {
        mCallback = call;
        mTarget = call != null ? call.Target as MonoBehaviour : null;
        mMethod = mTarget != null ? call.Method : null;
    }

    /// <summary>The script whose method is called, when the callback is a script's method.</summary>
    public MonoBehaviour target { get { return mTarget; } }

    /// <summary>The same script method called on another script of its kind (a copied prefab's).</summary>
    internal EventDelegate Retarget(MonoBehaviour target)
    {
        EventDelegate del = new EventDelegate((Callback)System.Delegate.CreateDelegate(typeof(Callback), target, mMethod));
        del.oneShot = oneShot;
        return del;
    }

    public bool isValid { get { return mCallback != null; } }

    /// <summary>Calls the callback; false when there is none.</summary>
    public bool Execute()
    {
        if (mCallback == null) return false;
        mCallback();
        return true;
    }

    public bool Equals(Callback callback)
    {
        return mCallback == callback;
    }

    /// <summary>Runs every delegate in the list in order, dropping one-shot ones after they run.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                del.Execute();
                // The callback may have changed the list.
                if (i >= list.Count) break;
                if (list[i] != del) continue;
                if (del.oneShot)
                {
                    list.RemoveAt(i);
                    continue;
                }
            }
            ++i;
        }
    }

    public static bool IsValid(List<EventDelegate> list)
    {
        if (list == null) return false;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null && list[i].isValid) return true;
        }
        return false;
    }

    /// <summary>Clears the list and adds only this callback.</summary>
    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        EventDelegate del = new EventDelegate(callback);
        list.Clear();
        list.Add(del);
        return del;
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        return Add(list, callback, false);
    }

    /// <summary>Adds the callback unless the list holds it already, in which case that entry is
    /// returned.</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null) return null;
        for (int i = 0; i < list.Count; i++)
        {
            EventDelegate existing = list[i];
            if (existing != null && existing.Equals(callback)) return existing;
        }
        EventDelegate del = new EventDelegate(callback);
        del.oneShot = oneShot;
        list.Add(del);
        return del;
    }

    /// <summary>Removes the callback; false when the list did not hold it.</summary>
    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return false;
        for (int i = 0; i < list.Count; i++)
        {
            EventDelegate del = list[i];
            if (del != null && del.Equals(callback))
            {
                list.RemoveAt(i);
                return true;
            }
        }
        return false;
    }
}
