using System;

public abstract class ServerTime
{
    public static ServerTime Instance { get; set; } = new com.torvinex.servertime.BasicServerTime();

    // Server clock minus the local reference, as the server last reported it.
    protected long OffsetMs;

    public abstract long GetCurrentTimeLongMs();

    public abstract void SetServerTimeMs(long serverNowMs);

    public DateTime GetCurrentTime()
    {
        return DateTimeOffset.FromUnixTimeMilliseconds(GetCurrentTimeLongMs()).UtcDateTime;
    }
}
