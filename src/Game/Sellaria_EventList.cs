namespace Game
{
    /// <summary>
    /// Base of the event lists (BallGameEventList, FielderEventList, ...): each names, in its
    /// nested enum T, the events a Sellaria_EventReceiver carries for one kind of object.
    /// </summary>
    public class Sellaria_EventList<T> where T : struct
    {
    }
}
