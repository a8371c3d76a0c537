using System.Collections.Generic;

namespace GameFramework.debug
{
    /// <summary>
    /// Channel logging through UnityEngine.Debug. Every channel starts active; a message on an
    /// inactive channel is dropped. UI, MB and Bundles messages go through the Info channel.
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Only switched-off channels are stored, so a channel that was never set reports active.
        /// </summary>
        private static readonly HashSet<LogChannelType> _inactiveChannels = new HashSet<LogChannelType>();

        public static bool IsChannelActive(LogChannelType channel)
        {
            return !_inactiveChannels.Contains(channel);
        }

        public static void SetChannelActive(LogChannelType channel, bool active)
        {
            // Adding or removing a channel already in that state changes nothing, so repeated
            // calls have no further effect.
            if (active)
            {
                _inactiveChannels.Remove(channel);
            }
            else
            {
                _inactiveChannels.Add(channel);
            }
        }

        public static void Network(string message)
        {
            Write(LogChannelType.Network, "[Network] ", message);
        }

        public static void UI(string message)
        {
            // UI, MB and Bundles share the Info channel, so switching Info off silences all three;
            // only the prefix tells them apart.
            Write(LogChannelType.Info, "[UI] ", message);
        }

        public static void MB(string message)
        {
            Write(LogChannelType.Info, "[MB] ", message);
        }

        public static void Bundles(string message)
        {
            Write(LogChannelType.Info, "[Bundles] ", message);
        }

        private static void Write(LogChannelType channel, string prefix, string message)
        {
            if (IsChannelActive(channel))
            {
                UnityEngine.Debug.Log(prefix + message);
            }
        }
    }
}
