using System;
using System.Diagnostics;

namespace com.torvinex.servertime
{
    public class BasicServerTime : ServerTime
    {
        protected override long ReferenceMs()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }

    // A monotonic stopwatch, immune to device clock changes, runs from the last server time.
    public class MonotonicServerTime : ServerTime
    {
        readonly Stopwatch watch = Stopwatch.StartNew();

        public MonotonicServerTime()
        {
            SetServerTimeMs(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
        }

        protected override long ReferenceMs()
        {
            return watch.ElapsedMilliseconds;
        }
    }
}
