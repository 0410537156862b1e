using System.Collections.Generic;
using UnityEngine;

// The fields every analytics event of this app carries.
public class PangolinApplicationAnalytics
{
    public Dictionary<string, object> CommonFields()
    {
        return new Dictionary<string, object>
        {
            { "user", Analytics.UserId },
            { "session", Analytics.SessionId },
            { "platform", Application.platform.ToString() },
            { "device", SystemInfo.deviceModel },
        };
    }
}
