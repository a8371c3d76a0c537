namespace Game
{
    /// <summary>
    /// One throw button of a control scheme: its input name, the base it throws to, and its
    /// state this frame (held, pressed this frame, time held).
    /// </summary>
    public class ThrowControl
    {
        public ThrowControl(string inputStr, eThrowLocation location)
        {
            InputStr = inputStr;
            Location = location;
        }

        public string InputStr { get; private set; }

        public eThrowLocation Location { get; private set; }

        public bool GetButton { get; set; }

        public bool GetButtonDown { get; set; }

        public float PressTime { get; set; }
    }
}
