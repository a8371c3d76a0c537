namespace Game
{
  /// <summary>
  /// Events queued for a fielder and read by FielderStateMachine through its Sellaria_EventReceiver;
  /// Pitch drives the pitch transition.
  /// </summary>
  public class FielderEventList : Sellaria_EventList<FielderEventList.eEvents>
  {
    public enum eEvents
    {
      CoverLocation,
      ThrowBall,
      Pitch
    }
  }
}
