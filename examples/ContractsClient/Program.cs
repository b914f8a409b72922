/*
 * Calls the authentication service over a WCF channel whose address comes from the
 * AuthenticationServiceAddress app setting. It prints the licence details before attempting the
 * login, then one line classifying the login's outcome.
 */
using System;
using System.Configuration;
using System.ServiceModel;

using OfflineAudit.Contracts.ServiceContracts;
using OfflineAudit.DataContracts.AuthenticationService;

namespace ContractsClient {
    /// <summary>
    /// Calls the running program's AuthenticationService through the 003 contracts: its connectivity information,
    /// then a login (user, password and database from the arguments, default alice / alice-pw / the first database).
    /// </summary>
    public static class Program {
        public static void Main(string[] args) {
            EndpointAddress address = new EndpointAddress(ConfigurationManager.AppSettings["AuthenticationServiceAddress"]);
            // BasicHttpBinding with default settings, so the service must be exposed on a
            // compatible endpoint at that address.
            ChannelFactory<IAuthenticationService> factory = new ChannelFactory<IAuthenticationService>(new BasicHttpBinding(), address);
            IAuthenticationService service = factory.CreateChannel();

            ConnectivityInfoContract info = service.GetConnectivityInfo();
            Console.WriteLine("Databases: " + string.Join(", ", info.Databases));
            Console.WriteLine("Licensee: " + info.LicenceeName + " (" + info.GNumber + "), licence expired: " + info.LicenceExpired
                + ", offline audit feature enabled: " + info.OfflineAuditFeatureEnabled);

            LoginRequestContract request = new LoginRequestContract {
                Username = args.Length > 0 ? args[0] : "alice",
                Password = args.Length > 1 ? args[1] : "alice-pw",
                DatabaseName = args.Length > 2 ? args[2] : info.Databases[0]
            };
            LoginResponseContract login = service.LoginUser(request);
            // A null ResponseCode on an unsuccessful login arises only on the service's licence
            // path, which returns without setting a code.
            Console.WriteLine("Login of " + request.Username + " to " + request.DatabaseName + ": " + (login.Successful ? "signed in"
                : login.ResponseCode != null ? "refused, " + login.ResponseCode
                : "refused by the licence (expired: " + login.LicenceExpired + ", offline audit feature enabled: " + login.OfflineAuditFeatureEnabled + ")"));

            factory.Close();
        }
    }
}
