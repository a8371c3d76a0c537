/*
 * Tag styles Standing, Running, Jogging and Absorb count from 0; None (-1) means no tag.
 */
namespace Game
{
    public enum eTagType
    {
        None = -1,
        Standing,
        Running,
        Jogging,
        Absorb
    }
}
