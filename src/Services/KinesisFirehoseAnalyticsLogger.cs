/*
 * Holds the settings for one logger and sends each analytics event to the stream named by AppId,
 * after the mapper serializes it. Init must run before Log, because Log reads both stored
 * references.
 */
using System;
using System.Collections.Generic;
using AnalyticsStreamStub;

public class KinesisFirehoseAnalyticsLoggerSettings
{
    public enum KinesisImplementation
    {
        Records
    }

    public string AppId;
    public Amazon.RegionEndpoint RegionEndpoint;
    public string IdentityPoolId;
    public bool SendEventDispatchTimes;
    public KinesisImplementation implementation;
}

// Puts each event as one record on the settings' delivery stream.
public class KinesisFirehoseAnalyticsLogger
{
    KinesisFirehoseAnalyticsLoggerSettings settings;
    PangolinObjectSchemaMapper mapper;

    public void Init(KinesisFirehoseAnalyticsLoggerSettings settings, PangolinObjectSchemaMapper mapper)
    {
        this.settings = settings;
        this.mapper = mapper;
    }

    public void Log(string eventName, Dictionary<string, object> fields)
    {
        // One timestamp serves as both the dispatch field and the record's event time.
        DateTime now = DateTime.UtcNow;
        if (settings.SendEventDispatchTimes)
        {
            // This writes into the caller's dictionary, so later loggers for the same event see
            // the key too. The "o" format gives a round-trip ISO 8601 timestamp.
            fields["dispatch_time"] = now.ToString("o");
        }
        FirehoseStream.PutRecord(settings.AppId, mapper.Map(eventName, now, fields));
    }
}
