/*
 * Holds eFocusStatus, whose only value is eFocusStatus_Invalid.
 */
namespace GameFramework
{
    public static class Focus
    {
        public enum eFocusStatus
        {
            eFocusStatus_Invalid,
        }
    }
}
