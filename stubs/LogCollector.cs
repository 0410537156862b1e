// Stands in for the log collector service (logstash-like): each record is appended to <persistentDataPath>/logstash.log.
using System.IO;

namespace LogCollectorStub
{
    public static class LogCollector
    {
        public static void Post(string record)
        {
            File.AppendAllText(Path.Combine(UnityEngine.Application.persistentDataPath, "logstash.log"), record + "\n");
        }
    }
}
