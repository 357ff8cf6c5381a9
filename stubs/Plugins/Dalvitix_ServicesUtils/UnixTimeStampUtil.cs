// Stand-in for Dalvitix_ServicesUtils (the Mit_ServicesUtils suite under another name): Unix time stamps.
using System;

namespace Dalvitix_ServicesUtils
{
    public static class UnixTimeStampUtil
    {
        public static long ConvertToLongSeconds(DateTime date)
        {
            return Mit_ServicesUtils.UnixTimeStampUtil.ConvertToLongSeconds(date);
        }
    }
}
