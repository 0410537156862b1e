using System;
using System.Diagnostics;

namespace com.torvinex.servertime
{
    public class BasicServerTime : ServerTime
    {
        static long Now => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        public override long GetCurrentTimeLongMs()
        {
            return Now + OffsetMs;
        }

        public override void SetServerTimeMs(long serverNowMs)
        {
            OffsetMs = serverNowMs - Now;
        }
    }

    // Immune to device clock changes: the last server time plus a monotonic stopwatch.
    public class MonotonicServerTime : ServerTime
    {
        readonly Stopwatch watch = Stopwatch.StartNew();

        public MonotonicServerTime()
        {
            OffsetMs = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        public override long GetCurrentTimeLongMs()
        {
            return OffsetMs + watch.ElapsedMilliseconds;
        }

        public override void SetServerTimeMs(long serverNowMs)
        {
            OffsetMs = serverNowMs;
            watch.Restart();
        }
    }
}
