namespace Game
{
    /// <summary>
    /// Events delivered to the baseball's state machine through its Sellaria_EventReceiver.
    /// </summary>
    public class BaseballEventList : Sellaria_EventList<BaseballEventList.eEvents>
    {
        public enum eEvents
        {
            ke_Pitched = 0,
			ke_Hit,
			ke_Thrown,
        }
    }
}
