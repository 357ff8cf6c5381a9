// Stand-in for Mit_ServicesUtils: Unix time stamps.
using System;

namespace Mit_ServicesUtils
{
    public static class UnixTimeStampUtil
    {
        public static long ConvertToLongSeconds(DateTime date)
        {
            return (long)(date.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }
    }
}
