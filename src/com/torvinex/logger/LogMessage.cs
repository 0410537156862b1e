/*
 * Writes channel-tagged messages to the Unity console; InfoCh logs in exactly the same way as
 * LogCh.
 */
using UnityEngine;

namespace com.torvinex.logger
{
    public static class LogMessage
    {
        public static void LogCh(string channel, params object[] parts)
        {
            Debug.Log("[" + channel + "] " + string.Join(" ", parts));
        }

        public static void InfoCh(string channel, params object[] parts)
        {
            LogCh(channel, parts);
        }

        // Errors also go to the log collector.
        public static void ErrorCh(string channel, int code, params object[] parts)
        {
            // For example, ErrorCh("net", 5, "timeout", 3) gives "[net] timeout 3 (code 5)".
            string message = "[" + channel + "] " + string.Join(" ", parts) + " (code " + code + ")";
            Debug.LogError(message);
            // Skipped while no collector instance is set.
            logstash.LogstashLogger.Instance?.SendWithStandardFields(message);
        }

        public static void Info(string message)
        {
            Debug.Log(message);
        }
    }
}
