/*
 * Sends analytics events to every registered stream logger. Each event's fields are the
 * application's common fields plus at most one extra key and value. StartSession and EndSession
 * bracket a session: a second start or a second end is ignored, and the end event carries the
 * elapsed seconds. The common-field builder reads SessionId and UserId back from here, so they
 * must be set before any event that should carry them.
 */
using System;
using System.Collections.Generic;

public static class Analytics
{
    static readonly List<KinesisFirehoseAnalyticsLogger> loggers = new List<KinesisFirehoseAnalyticsLogger>();
    static DateTime? sessionStart;

    public static PangolinApplicationAnalytics ApplicationAnalytics { get; set; }
    public static string SessionId { get; private set; }
    public static string UserId { get; private set; }

    public static void AddLogger<TLogger, TSettings>(TSettings settings, PangolinObjectSchemaMapper mapper)
        where TLogger : KinesisFirehoseAnalyticsLogger, new()
        where TSettings : KinesisFirehoseAnalyticsLoggerSettings
    {
        var logger = new TLogger();
        logger.Init(settings, mapper);
        loggers.Add(logger);
    }

    public static void StartSession()
    {
        if (sessionStart == null)
        {
            sessionStart = DateTime.UtcNow;
            SessionId = Guid.NewGuid().ToString("N");
            Track("session_start");
        }
    }

    public static void EndSession()
    {
        if (sessionStart != null)
        {
            // For example, a session started at 10:00:00 and ended at 10:02:30 sends duration_s
            // 150.
            Track("session_end", "duration_s", (DateTime.UtcNow - sessionStart.Value).TotalSeconds);
            sessionStart = null;
        }
    }

    public static void OnLoggedIn(string userId)
    {
        UserId = userId;
        Track("login");
    }

    public static void Track(string eventName, string key = null, object value = null)
    {
        // Each event gets its own dictionary. Without ApplicationAnalytics, the event carries only
        // the extra key, if one is given.
        var fields = ApplicationAnalytics != null ? ApplicationAnalytics.CommonFields() : new Dictionary<string, object>();
        if (key != null)
        {
            // This uses indexer assignment, so a key equal to a common field, such as "user",
            // overwrites that field.
            fields[key] = value;
        }
        // Every logger receives the same dictionary instance, so a field that one logger adds is
        // seen by the loggers after it.
        foreach (var logger in loggers)
        {
            logger.Log(eventName, fields);
        }
    }
}
