/*
 * Answers the offline audit client's connectivity, login and password-change requests, each
 * through a new QPulseLoginAdapter that lives only for the call. GetConnectivityInfo reads
 * databases and licence state without signing in. LoginUser and ChangeUserPassword sign in, work
 * on the signed-in user, and follow every sign-in with Logout in a finally block. The lockout
 * check and the password change read Thread.CurrentPrincipal after adapter.Login, and the
 * permission check takes no user, so these steps must run before Logout.
 */
using System;
using System.Linq;
using System.Security;
using System.ServiceModel;
using System.Threading;
using AppAwareTransporter;
using OblaVo.Bacchus.BusinessObjects.Common;
using OfflineAudit.Contracts.ServiceContracts;
using OfflineAudit.DataContracts.AuthenticationService;
using OfflineAudit.Server.WebServices.Adapters;
using OfflineAudit.Server.WebServices.Exceptions;
using OfflineAudit.Server.WebServices.Helpers;

namespace OfflineAudit.Server.WebServices.Services
{
    [ErrorHandlerBehavior]
    [ServiceBehavior]
    public class AuthenticationService : IAuthenticationService
    {
        /// <summary>
        /// Databases are listed by connection ID in ascending order, so IDs Test and Live come back
        /// as Live, Test. The licensee name and number come from the adapter's out parameters.
        /// </summary>
        public ConnectivityInfoContract GetConnectivityInfo()
        {
            var adapter = new QPulseLoginAdapter();
            var connections = adapter.GetAvailableConnections();
            adapter.GetLicenceDetails(out var licenceeName, out var gNumber);
            return new ConnectivityInfoContract
            {
                Databases = connections.Select(c => c.ConnectionID).OrderBy(c => c).ToList(),
                LicenceExpired = adapter.LicenceExpired,
                OfflineAuditFeatureEnabled = adapter.OfflineAuditFeatureEnabled,
                LicenceeName = licenceeName,
                GNumber = gNumber
            };
        }

        /// <summary>
        /// Checks the request, then the licence (refused while it is expired or the offline audit
        /// feature is off, before any sign-in), then signs in and checks Audits module access.
        /// Only then is a token made.
        /// </summary>
        public LoginResponseContract LoginUser(LoginRequestContract request)
        {
            // One response object is filled through the whole method. Refuse stamps a code on it,
            // so a refusal keeps whatever fields were set before it.
            var response = new LoginResponseContract();
            var adapter = new QPulseLoginAdapter();
            // Null and empty usernames and database names are refused before the database lookup.
            if (string.IsNullOrEmpty(request.Username))
                return Refuse(response, LoginResponseCodeContract.UsernameNotSpecified);
            if (string.IsNullOrEmpty(request.DatabaseName))
                return Refuse(response, LoginResponseCodeContract.DatabaseNotSpecified);

            ConnectionInfo connection;
            try
            {
                // An InvalidOperationException from the lookup is taken as an unknown database
                // name; any other exception leaves the method.
                connection = adapter.GetDatabase(request.DatabaseName);
            }
            catch (InvalidOperationException)
            {
                return Refuse(response, LoginResponseCodeContract.DatabaseInvalid);
            }

            // A password-less login is allowed only where the host may sign the user in without one.
            if (string.IsNullOrEmpty(request.Password) && (request.UseQPulseAuthentication || connection.AuthenticationMode != AuthenticationMode.QPulseOrLdap))
                return Refuse(response, LoginResponseCodeContract.PasswordNotSpecified);

            // The licence flags are copied before the licence check, so a licence refusal returns
            // them with Successful false and ResponseCode never set. Responses refused earlier
            // carry the flags' default values. The example client tells the licence case apart by
            // that unset code.
            response.LicenceExpired = adapter.LicenceExpired;
            response.OfflineAuditFeatureEnabled = adapter.OfflineAuditFeatureEnabled;
            if (adapter.LicenceExpired || !adapter.OfflineAuditFeatureEnabled)
                return response;

            // This try covers everything from the sign-in attempt on, so Logout runs on success,
            // on each refusal below and on an exception.
            try
            {
                try
                {
                    // A SecurityException is not itself a refusal: whether the login worked is
                    // read from IsAuthenticated afterwards. Any other exception is reported as a
                    // server error, and the finally still logs out.
                    adapter.Login(request.Username, request.Password, request.DatabaseName, request.UseQPulseAuthentication);
                }
                catch (SecurityException)
                {
                    // A refused login is told apart below, from the principal it leaves.
                }
                catch (Exception)
                {
                    return Refuse(response, LoginResponseCodeContract.QPulseServerError);
                }

                // Lockout is reported only when the failed login left a BacchusPrincipal on the
                // thread and the adapter flags the account. Every other failure, such as a wrong
                // password, gets UsernameOrPasswordIncorrect, which does not say which part was
                // wrong.
                if (!adapter.IsAuthenticated)
                    return Refuse(response, Thread.CurrentPrincipal is BacchusPrincipal && adapter.IsLockedOut ? LoginResponseCodeContract.UserIsLockedOut : LoginResponseCodeContract.UsernameOrPasswordIncorrect);
                // Checked against the user just signed in, before the Logout in the finally.
                if (!IdentityHelper.UserHasPermission(SecurableCommandID.AuditsModuleAccess))
                    return Refuse(response, LoginResponseCodeContract.NoAccessToAuditModule);

                response.Successful = true;
                // The only module ever granted is Audits, with no other fields set.
                response.Modules = new[] { new ModuleLevelContract { Name = "Audits" } };
                // The token is built from the request's own credentials, password included, rather
                // than from the adapter's session.
                response.AuthenticationToken = AuthenticationTokenTranslator.GetTokenFromAuthenticationInfo(request.Username, request.Password, request.DatabaseName, request.UseQPulseAuthentication);
                return response;
            }
            finally
            {
                adapter.Logout();
            }
        }

        /// <summary>
        /// Signs in with the old password, then changes it to the new one.
        /// </summary>
        public PasswordChangeResponseContract ChangeUserPassword(PasswordChangeRequestContract request)
        {
            // Signs in with QPulse authentication whatever the user's usual mode, then changes the
            // password on the identity Login leaves on the thread.
            var adapter = new QPulseLoginAdapter();
            try
            {
                adapter.Login(request.Username, request.OldPassword, request.DatabaseName, true);
                ((BacchusIdentity)Thread.CurrentPrincipal.Identity).ChangePassword(request.OldPassword, request.NewPassword);
                return new PasswordChangeResponseContract { Successful = true };
            }
            catch (SecurityException exception)
            {
                // A SecurityException thrown by the sign-in or by ChangePassword becomes an
                // unsuccessful response carrying its message. Other exceptions leave the method
                // after Logout.
                return new PasswordChangeResponseContract { Successful = false, Message = exception.Message };
            }
            finally
            {
                adapter.Logout();
            }
        }

        /// <summary>
        /// Sets the refusal code and returns the same object, so each check can end with return
        /// Refuse(...). Successful stays false because it is only set on the success path.
        /// </summary>
        private static LoginResponseContract Refuse(LoginResponseContract response, LoginResponseCodeContract code)
        {
            response.ResponseCode = code;
            return response;
        }
    }
}
