/*
 * Declares a provider that returns login availability information.
 */
using OblaVo.Bacchus.BusinessObjects.Common;

namespace OfflineAudit.Server.WebServices.Adapters
{
    public interface IDatabaseProvider
    {
        LoginAvailabilityInfo GetLoginAvailabilityInfo();
    }
}
