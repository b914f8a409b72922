/*
 * Returns LoginAvailabilityInfo.GetLoginAvailabilityInfo() unchanged as the database provider's
 * login availability.
 */
using OblaVo.Bacchus.BusinessObjects.Common;

namespace OfflineAudit.Server.WebServices.Adapters
{
    public class QPulseDatabaseProvider : IDatabaseProvider
    {
        public LoginAvailabilityInfo GetLoginAvailabilityInfo()
        {
            return LoginAvailabilityInfo.GetLoginAvailabilityInfo();
        }
    }
}
