namespace Game
{
    public class RunnerEventList : Sellaria_EventList<RunnerEventList.eEvents>
    {
        /// <summary>
        /// used to trigger gait related actions on a single controller layer
        /// </summary>
        public enum eEvents
        {
            Idle,
            Run
        }
    }
}
