/*
 * Converts a DateTime to Unix milliseconds; ToUniversalTime treats an Unspecified kind as local
 * time.
 */
using System;

namespace com.torvinex.pangolin.time
{
    public static class DateUtils
    {
        public static long DateTimeToUnixMs(DateTime time)
        {
            return new DateTimeOffset(time.ToUniversalTime()).ToUnixTimeMilliseconds();
        }
    }
}
