/*
 * Queues log records as dictionaries, each holding the message plus the time, the profile's clide
 * value (null without a profile), the device, the version and the platform. Records are posted as
 * JSON only when Service runs, so they wait in the list until it is called.
 */
using System;
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using LogCollectorStub;
using Newtonsoft.Json;
using UnityEngine;

namespace com.torvinex.logger.logstash
{
    public class LogstashLogger
    {
        public static LogstashLogger Instance { get; set; }

        readonly List<Dictionary<string, object>> pending = new List<Dictionary<string, object>>();

        public void SendWithStandardFields(string message, Dictionary<string, object> fields = null)
        {
            // The caller's fields are copied, so the dictionary passed in is not changed; standard
            // fields overwrite any keys of the same name.
            var record = fields != null ? new Dictionary<string, object>(fields) : new Dictionary<string, object>();
            record["message"] = message;
            record["timestamp"] = DateTime.UtcNow;
            record["clide"] = App.HasProfile ? App.Instance.Profile.GetServerOrLocalClide() : null;
            record["device"] = SystemInfo.deviceModel;
            record["version"] = AppConfig.Version;
            record["platform"] = Application.platform.ToString();
            pending.Add(record);
        }

        // Posts what was queued since the last call to the collector.
        public void Service()
        {
            foreach (var record in pending)
            {
                LogCollector.Post(JsonConvert.SerializeObject(record));
            }
            pending.Clear();
        }
    }
}
