/*
 * Enumerates connection attempt outcomes. NoError is 0, so a zero-initialised value reads as
 * NoError, and Unknown comes last after every specific failure.
 */
namespace Game
{
    public enum ConnectionError
    {
        NoError,
        RSAPublicKeyMismatch,
        InvalidPassword,
        ConnectionFailed,
        TooManyConnectedPlayers,
        ConnectionBanned,
        AlreadyConnectedToServer,
        AlreadyConnectedToAnotherServer,
        CreateSocketOrThreadFailure,
        IncorrectParameters,
        EmptyConnectTarget,
        InternalDirectConnectFailed,
        NATTargetNotConnected,
        NATTargetConnectionLost,
        NATPunchthroughFailed,
        TimeoutOnJoin,
        Unknown
    }
}
