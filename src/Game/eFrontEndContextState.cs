/*
 * Enum backed by uint; its one member, RATE_MY_APP_POPUP, is 0.
 */
namespace Game
{
    public enum eFrontEndContextState : uint
    {
        RATE_MY_APP_POPUP
    }
}
