// Stands in for the analytics delivery stream (Kinesis Firehose-like): records are appended to <persistentDataPath>/analytics_<stream>.log.
using System.IO;

namespace AnalyticsStreamStub
{
    public static class FirehoseStream
    {
        public static void PutRecord(string stream, string record)
        {
            File.AppendAllText(Path.Combine(UnityEngine.Application.persistentDataPath, "analytics_" + stream + ".log"), record + "\n");
        }
    }
}
