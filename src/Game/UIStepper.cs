namespace Game
{
    /// <summary>
    /// What steppers share: the step asked for and the change notification.
    /// </summary>
    public static class UIStepper
    {
        public enum StepperEvent
        {
            ePrev,
            eNext
        }

        public delegate void ValueChanged();
    }
}
