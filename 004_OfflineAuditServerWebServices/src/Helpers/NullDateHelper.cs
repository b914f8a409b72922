using System;

namespace OfflineAudit.Server.WebServices.Helpers
{
    public static class NullDateHelper
    {
        /// <summary>
        /// DateTime.MinValue is the business objects' "no date" and becomes null.
        /// </summary>
        public static DateTime? DateTimeToNullableDateTime(this DateTime value)
        {
            return value == DateTime.MinValue ? (DateTime?)null : value;
        }
    }
}
