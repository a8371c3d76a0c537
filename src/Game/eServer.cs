/*
 * Server choice between Internal (0) and AWSExternal (1).
 */
namespace Game
{
    public enum eServer
    {
        Internal,
        AWSExternal
    }
}
