using System;

public abstract class ServerTime
{
    public static ServerTime Instance { get; set; } = new com.torvinex.servertime.BasicServerTime();

    // Server time minus the local reference when the server last reported it.
    long offsetMs;

    protected abstract long ReferenceMs();

    public long GetCurrentTimeLongMs()
    {
        return ReferenceMs() + offsetMs;
    }

    public void SetServerTimeMs(long serverNowMs)
    {
        offsetMs = serverNowMs - ReferenceMs();
    }

    public DateTime GetCurrentTime()
    {
        return DateTimeOffset.FromUnixTimeMilliseconds(GetCurrentTimeLongMs()).UtcDateTime;
    }
}
