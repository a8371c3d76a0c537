namespace GameFramework
{
    /// <summary>
    /// Voice commands: onBack and onPlay are raised when the matching command is recognised.
    /// </summary>
    public static class GlobalSpeechHelper
    {
        public static event System.Action onBack = delegate { };
        public static event System.Action onPlay = delegate { };
    }
}
