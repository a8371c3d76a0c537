/*
 * Translates Unity's NetworkConnectionError into the game's own ConnectionError through the
 * AsGameConnectionError extension method, so a caller writes error.AsGameConnectionError(). Each
 * listed member maps to the ConnectionError member of the same name.
 */
using UnityEngine;

namespace Game
{
    public static class NetworkConnectionErrorExt
    {
        /// <summary>
        /// A pure mapping with no side effects; for example,
        /// NetworkConnectionError.NATPunchthroughFailed returns
        /// ConnectionError.NATPunchthroughFailed.
        /// </summary>
        public static ConnectionError AsGameConnectionError(this NetworkConnectionError error)
        {
            switch (error)
            {
                case NetworkConnectionError.ConnectionFailed:
                    return ConnectionError.ConnectionFailed;
                case NetworkConnectionError.TooManyConnectedPlayers:
                    return ConnectionError.TooManyConnectedPlayers;
                case NetworkConnectionError.RSAPublicKeyMismatch:
                    return ConnectionError.RSAPublicKeyMismatch;
                case NetworkConnectionError.ConnectionBanned:
                    return ConnectionError.ConnectionBanned;
                case NetworkConnectionError.InvalidPassword:
                    return ConnectionError.InvalidPassword;
                case NetworkConnectionError.InternalDirectConnectFailed:
                    return ConnectionError.InternalDirectConnectFailed;
                case NetworkConnectionError.NATTargetNotConnected:
                    return ConnectionError.NATTargetNotConnected;
                case NetworkConnectionError.NATTargetConnectionLost:
                    return ConnectionError.NATTargetConnectionLost;
                case NetworkConnectionError.NATPunchthroughFailed:
                    return ConnectionError.NATPunchthroughFailed;
                case NetworkConnectionError.EmptyConnectTarget:
                    return ConnectionError.EmptyConnectTarget;
                case NetworkConnectionError.IncorrectParameters:
                    return ConnectionError.IncorrectParameters;
                case NetworkConnectionError.CreateSocketOrThreadFailure:
                    return ConnectionError.CreateSocketOrThreadFailure;
                case NetworkConnectionError.AlreadyConnectedToAnotherServer:
                    return ConnectionError.AlreadyConnectedToAnotherServer;
                case NetworkConnectionError.NoError:
                    return ConnectionError.NoError;
                case NetworkConnectionError.AlreadyConnectedToServer:
                    return ConnectionError.AlreadyConnectedToServer;
                // Any value without its own case, including an integer cast to
                // NetworkConnectionError, becomes ConnectionError.Unknown instead of throwing.
                default:
                    return ConnectionError.Unknown;
            }
        }
    }
}
