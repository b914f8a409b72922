using OblaVo.Bacchus.BusinessObjects.Common;
using OblaVo.Bacchus.BusinessObjects.People;
using OblaVo.Bacchus.Common.Security;

namespace OfflineAudit.Server.WebServices.Helpers
{
    /// <summary>
    /// The signed-in user of the current thread.
    /// </summary>
    public static class IdentityHelper
    {
        public static int UserID => IdentityUtils.GetCurrentUserID();

        /// <summary>
        /// Role-level right of the signed-in user; per-object rights are checked by the callers.
        /// </summary>
        public static bool UserHasPermission(SecurableCommandID command)
        {
            return AuthorisationManager.Instance.IsAllowed(command, null);
        }

        public static string UserFullName
        {
            get
            {
                var person = Person.GetPerson(UserID);
                return string.IsNullOrEmpty(person.MiddleName)
                    ? string.Format("{0} {1}", person.FirstName, person.LastName)
                    : string.Format("{0} {1} {2}", person.FirstName, person.MiddleName, person.LastName);
            }
        }
    }
}
