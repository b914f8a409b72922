/*
 * Logs a user into a named connection, using the authentication method set by that connection's
 * mode. It keeps the resulting thread principal for IsAuthenticated and Logout. Looking up
 * connections also refreshes LicenceExpired and OfflineAuditFeatureEnabled, so those reflect the
 * last GetAvailableConnections, GetDatabase or Login call. Licence details are split from the
 * licencee string with two regular expressions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using OblaVo.Bacchus.BusinessObjects.Common;
using OblaVo.Bacchus.Security.Common;
using OblaVo.Bacchus.ServiceClient;
using OfflineAudit.Server.WebServices.Helpers;

namespace OfflineAudit.Server.WebServices.Adapters
{
    public class QPulseLoginAdapter
    {
        private const ClientType OfflineAuditClientType = ClientType.WebServices;
        private const string GNumberRegex = @"(?<=-\s)[Gg]\d{4,5}(?=\s#)";
        private const string LicenceeNameRegex = @"^.+(?=\s-\s[Gg]\d{4,5})";
        private BacchusPrincipal mPrincipal;

        public QPulseLoginAdapter()
        {
            // A fresh principal means IsAuthenticated reads an unauthenticated identity before
            // login instead of a null reference.
            mPrincipal = new BacchusPrincipal();
        }

        public virtual bool IsAuthenticated
        {
            get { return mPrincipal != null && mPrincipal.Identity.IsAuthenticated; }
        }

        public bool IsLockedOut
        {
            // Reads Thread.CurrentPrincipal rather than the stored principal. The cast throws
            // InvalidCastException if that principal is not a BacchusPrincipal.
            get { return IsUserLockedOut((BacchusPrincipal)Thread.CurrentPrincipal); }
        }

        public bool LicenceExpired { get; private set; }

        public bool OfflineAuditFeatureEnabled { get; private set;}

        public virtual void Login(string userName, string password, string databaseName)
        {
            Login(userName, password, databaseName, false);
        }

        public virtual void Login(string userName, string password, string databaseName, bool alwaysUseQPulseAuthentication)
        {
            var connInfo = GetDatabase(databaseName);
            // Passing true forces the QPulse login whatever mode the connection is configured
            // with.
            switch (alwaysUseQPulseAuthentication ? AuthenticationMode.QPulse : connInfo.AuthenticationMode)
            {
                case AuthenticationMode.QPulse: 
                    BacchusPrincipal.Login(userName, password, connInfo.ConnectionID, OfflineAuditClientType);
                    break;
                case AuthenticationMode.Ldap: 
                    BacchusPrincipal.LoginLdap(userName, password, connInfo.ConnectionID, OfflineAuditClientType);
                    break;
                case AuthenticationMode.QPulseOrLdap:
                    // In QPulseOrLdap mode, an empty password selects the Login overload that
                    // takes no password, and any other password goes to LDAP.
                    if (String.IsNullOrEmpty(password))
                        BacchusPrincipal.Login(userName, connInfo.ConnectionID, OfflineAuditClientType);
                    else
                        BacchusPrincipal.LoginLdap(userName, password, connInfo.ConnectionID, OfflineAuditClientType);
                    break;
            }

            // The principal is taken from the thread after the login call, and is stored even when
            // the mode matched no case.
            mPrincipal = (BacchusPrincipal)Thread.CurrentPrincipal;
        }

        private static bool IsUserLockedOut(BacchusPrincipal principal)
        {
            var identity = principal.Identity as BacchusIdentity;
            // A non-Bacchus identity counts as not locked out. Zero or fewer remaining failures
            // counts as locked out.
            return (identity != null) && identity.LoginFailuresRemaining <= 0;
        }

        public OblaVo.Bacchus.BusinessObjects.Common.ConnectionInfo GetDatabase(string databaseName)
        {
            // Single throws if no connection, or more than one, has that ConnectionID.
            var connectionInfo = GetAvailableConnections().Single(p => p.ConnectionID == databaseName);
            return connectionInfo;
        }

        public List<ConnectionInfo> GetAvailableConnections()
        {
            var databaseProvider = ProviderFactory.GetInstance<IDatabaseProvider>();
            var response = databaseProvider.GetLoginAvailabilityInfo();
            LicenceExpired = response.LicenceExpired;

            OfflineAuditFeatureEnabled =
                ApplicationServerClientProxy.DefaultInstance().IsFeatureEnabled(OblaVo.Bacchus.BusinessObjects.Security.BooleanKeyType.OfflineAudit);

            // AvailableConnections is enumerated as DictionaryEntry items, and only their values
            // are kept as ConnectionInfo.
            return response.AvailableConnections.Cast<System.Collections.DictionaryEntry>()
                .Select(entry => (ConnectionInfo) entry.Value)
                .ToList();
        }

        public void GetLicenceDetails(out string licenceeName, out string gNumber)
        {
            var licenceDetails = ApplicationServerClientProxy.DefaultInstance().GetCurrentLicenceDetails();
            // A licencee of "Alpha - G1234 #2" yields gNumber "G1234" and licenceeName "Alpha". A
            // string with no match yields empty strings.
            gNumber = Regex.Match(licenceDetails.Licencee, GNumberRegex).Value;
            licenceeName = Regex.Match(licenceDetails.Licencee, LicenceeNameRegex).Value;
        }

        public void Logout()
        {
            // Any exception from logging out is discarded, so Logout never throws, even before a
            // login.
            try
            {
                var principal = mPrincipal;
                if (principal != null)
                {
                    var identity = (BacchusIdentity)principal.Identity;
                    identity.LogOut();
                }
            }
            catch
            {
            }
        }
    }
}
