/*
 * Switches the example between remote and local messaging by rewriting two app settings. It then
 * makes one call on each of the admin, dispatch and trigger clients against a connection named
 * Example, and releases all three through DisposeInstance at the end. The settings are saved and
 * reloaded before any client is first obtained.
 */
using System;
using System.Configuration;
using System.Security.Principal;

using OblaVo.Bacchus.Messaging.ServerInterface;
using OblaVo.Bacchus.Messaging.ServiceClient;

namespace Messaging {
    /// <summary>
    /// Refreshes a connection's settings, sends a message and a trigger work unit through the three clients.
    /// With "remote" or "local", first writes UseMessageService and UseDispatchAsService (true or false) to Messaging.exe.config.
    /// </summary>
    public static class Program {
        public static void Main(string[] args) {
            if (args.Length > 0) {
                Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                // Only the exact argument remote writes true; local, Remote or anything else
                // writes false. bool.ToString gives True or False, so ToLower stores true or
                // false. Both keys must already exist in the config, since the settings indexer
                // gives null for a missing key.
                config.AppSettings.Settings["UseMessageService"].Value = (args[0] == "remote").ToString().ToLower();
                config.AppSettings.Settings["UseDispatchAsService"].Value = (args[0] == "remote").ToString().ToLower();
                config.Save();
                // Without this refresh, ConfigurationManager.AppSettings would keep serving the
                // values cached before the save. The line below and later reads in this process
                // would then show the old flags.
                ConfigurationManager.RefreshSection("appSettings");
            }
            Console.WriteLine("UseMessageService=" + ConfigurationManager.AppSettings["UseMessageService"]
                + ", UseDispatchAsService=" + ConfigurationManager.AppSettings["UseDispatchAsService"]);
            ConnectionInfo connection = new ConnectionInfo { Name = "Example" };

            MessageAdminClient.Instance().RefreshMessageSettings(connection);
            Console.WriteLine("Refreshed the settings of connection " + connection.Name);

            Message message = MessageDispatchClient.Instance().NewMessage();
            message.To = "auditor@example.org";
            message.Subject = "Audit closed";
            message.Body = "Audit 42 was closed.";
            MessageDispatchClient.Instance().SendMessage(connection, message);
            Console.WriteLine("Sent message " + message.ID + " to the outbox " + MessageDispatchClient.Instance().Settings());

            // A principal for the current OS user with no roles; its name is what the output
            // reports.
            IPrincipal principal = new GenericPrincipal(new GenericIdentity(Environment.UserName), new string[0]);
            MessageTriggerClient.Instance().ProcessUnitOfWork(principal, connection, "Audit 42 closed");
            Console.WriteLine("Sent a trigger work unit for " + principal.Identity.Name);

            MessageAdminClient.DisposeInstance();
            MessageDispatchClient.DisposeInstance();
            MessageTriggerClient.DisposeInstance();
        }
    }
}
