using AppAwareTransporter;
using System;

namespace OfflineAudit.Server.WebServices.Helpers
{
    /// <summary>
    /// Login happens in the constructor and logout in Dispose, so create this in a using block; if
    /// Login throws, the constructor fails and no Dispose runs.
    /// </summary>
    public class AuthenticatedServiceSession : IDisposable
    {
        private readonly OfflineAudit.Server.WebServices.Adapters.QPulseLoginAdapter mAuthenticationAdapter;

        // Method to create 'AuthenticatedServiceSession' an authenticates
        public AuthenticatedServiceSession(string token)
        {
            mAuthenticationAdapter = new Adapters.QPulseLoginAdapter();

            var auth = AuthenticationTokenTranslator.GetAuthenticationInfoFromToken(token);
            mAuthenticationAdapter.Login(auth.Username, auth.Password, auth.DatabaseName, auth.UseQPulseAuthentication);
        }

        // Return this session's user in the form of a UserID
        public int UserID => OblaVo.Bacchus.BusinessObjects.Common.IdentityUtils.GetCurrentUserID();

        // Dispose of this session
        public void Dispose()
        {
            // Ends the login made in the constructor, so the session must not be used after this.
            mAuthenticationAdapter.Logout();
        }
    }
}
