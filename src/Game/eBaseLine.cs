/*
 * None is -1, so FirstBase is 0 and ThirdBase is 1.
 */
namespace Game
{
    public enum eBaseLine
    {
        None = -1,
        FirstBase,
        ThirdBase
    }
}
