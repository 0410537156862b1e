/*
 * Creates the shared log sender once and forwards named performance data to it with the prefix
 * "performance ". Init must run before sending.
 */
using System.Collections.Generic;
using com.torvinex.logger.logstash;

public static class LogSetup
{
    public static void Init()
    {
        LogstashLogger.Instance ??= new LogstashLogger();
    }

    public static void SendPerformanceData(string name, Dictionary<string, object> data)
    {
        LogstashLogger.Instance.SendWithStandardFields("performance " + name, data);
    }
}
