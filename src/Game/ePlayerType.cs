/*
 * Player is either human (eUser, 0) or computer (eCPU, 1).
 */
namespace Game
{
    public enum ePlayerType
    {
        eUser,
        eCPU
    }
}
