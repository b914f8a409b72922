using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Principal;
using System.Threading;

using OblaVo.Bacchus.Messaging.ServerInterface;
using OblaVo.Bacchus.Messaging.ServiceClient;
using Xunit;

namespace BackEnd.Tests {
    /// <summary>
    /// Each test runs the clients in a new AppDomain whose config file holds the six settings: against the
    /// in-process servers, or (remote true) against the remoting server published in this domain on a free
    /// 127.0.0.1 port. The stand-ins write to the Messaging folder beside the test assembly.
    /// </summary>
    public class MessagingTests {
        /// <summary>
        /// Binding to port 0 lets the OS choose a free loopback port, which is released and then
        /// handed to Publish; Lazy runs this once in this domain, on the first remote case.
        /// </summary>
        private static readonly Lazy<int> ServerPort = new Lazy<int>(() => {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            OblaVo.Bacchus.Messaging.Server.Program.Publish(port);
            return port;
        });
        /// <summary>
        /// Statics are per domain, so in a test body this is the test domain's base plus Messaging,
        /// which Run makes the folder the remote server here also writes to.
        /// </summary>
        private static readonly string Store = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Messaging");

        /// <summary>Runs the test body in the new domain; xunit's exceptions don't serialize, so it passes on their text.</summary>
        [Serializable]
        private class Body {
            public CrossAppDomainDelegate Test;

            public void Run() {
                try {
                    Test();
                } catch (Exception e) {
                    // The thrown type is always plain Exception, with the original type, message
                    // and stack kept only as text.
                    throw new Exception(e.ToString());
                }
            }
        }

        private static void Run(bool remote, CrossAppDomainDelegate body, params string[] keysAndValues) {
            Run(AppDomain.CurrentDomain.BaseDirectory, remote, body, keysAndValues);
        }

        private static void Run(string applicationBase, bool remote, CrossAppDomainDelegate body, params string[] keysAndValues) {
            // In-process runs point both end points at loopback port 1, where nothing is
            // published; only remote runs read ServerPort and so start the server.
            string endPoint = remote ? "127.0.0.1:" + ServerPort.Value : "127.0.0.1:1";
            // Defaults come first and test pairs after, and the loop below lets a later key
            // overwrite an earlier one, so "MessageDispatchEnabled", "false" replaces the default
            // "true".
            string[] pairs = new[] { "UseMessageService", remote.ToString(), "UseDispatchAsService", remote.ToString(),
                "MessageServiceEndPoint", endPoint, "MessageDispatchServiceEndPoint", endPoint,
                "MessageDispatchEnabled", "true", "MessageTriggersEnabled", "true" }.Concat(keysAndValues).ToArray();
            Dictionary<string, string> settings = new Dictionary<string, string>();
            // Reads two entries per step; an odd number of strings throws IndexOutOfRangeException
            // at the last key.
            for (int i = 0; i < pairs.Length; i += 2) {
                settings[pairs[i]] = pairs[i + 1];
            }
            string config = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".config");
            // Null values are left out, so a test can remove a default key altogether, as the
            // malformed-setting test does with MessageDispatchEnabled.
            File.WriteAllText(config, "<configuration><appSettings>" + string.Concat(settings.Where(s => s.Value != null)
                .Select(s => string.Format("<add key=\"{0}\" value=\"{1}\" />", s.Key, s.Value))) + "</appSettings></configuration>");
            // ConfigurationFile makes the temp file the new domain's app config; ApplicationBase
            // decides where it looks for assemblies.
            AppDomain domain = AppDomain.CreateDomain("Messaging", null,
                new AppDomainSetup { ApplicationBase = applicationBase, ConfigurationFile = config });
            try {
                domain.DoCallBack(new Body { Test = body }.Run);
            } finally {
                AppDomain.Unload(domain);
                File.Delete(config);
            }
        }

        [Theory, InlineData(false), InlineData(true)]
        public void RefreshMessageSettingsKeepsTheConnectionsSettings(bool remote) {
            Run(remote, () => {
                // A new GUID name means the settings file cannot be left from an earlier run, so
                // File.Exists proves this refresh wrote it.
                ConnectionInfo connection = new ConnectionInfo { Name = Guid.NewGuid().ToString("N") };
                MessageAdminClient.Instance().RefreshMessageSettings(connection);
                Assert.True(File.Exists(Path.Combine(Store, "Settings", connection.Name + ".txt")));
            });
        }

        [Theory, InlineData(false), InlineData(true)]
        public void SendMessageWritesTheNewMessageToTheOutbox(bool remote) {
            Run(remote, () => {
                Message message = MessageDispatchClient.Instance().NewMessage();
                message.Subject = "Sent";
                MessageDispatchClient.Instance().SendMessage(new ConnectionInfo { Name = "Test" }, message);
                // Finds the outbox through Settings() instead of a fixed path; the file name is
                // the ID that NewMessage assigned.
                string file = Path.Combine((string)MessageDispatchClient.Instance().Settings(), message.ID + ".txt");
                Assert.Contains("Subject: Sent", File.ReadAllText(file));
            });
        }

        [Theory, InlineData(false), InlineData(true)]
        public void PostMessageQueuesAndSends(bool remote) {
            Run(remote, () => {
                Message message = MessageDispatchClient.Instance().NewMessage();
                MessageDispatchClient.Instance().PostMessage(new ConnectionInfo { Name = "Test" }, message);
                string file = Path.Combine((string)MessageDispatchClient.Instance().Settings(), message.ID + ".txt");
                // Posting only queues the message, so this polls up to 50 times 100 ms, about 5
                // seconds, before asserting.
                for (int i = 0; i < 50 && !File.Exists(file); i++) {
                    Thread.Sleep(100);
                }
                Assert.True(File.Exists(file));
            });
        }

        [Theory, InlineData(false), InlineData(true)]
        public void ProcessUnitOfWorkRecordsTheWorkUnit(bool remote) {
            Run(remote, () => {
                // A GUID work value lets the assert pick this run's file among any left in
                // Triggers by earlier runs.
                string work = Guid.NewGuid().ToString("N");
                IPrincipal principal = new GenericPrincipal(new GenericIdentity("tester"), new string[0]);
                MessageTriggerClient.Instance().ProcessUnitOfWork(principal, new ConnectionInfo { Name = "Test" }, work);
                Assert.Contains(Directory.GetFiles(Path.Combine(Store, "Triggers")), f => File.ReadAllText(f).Contains(work));
            });
        }

        [Fact]
        public void DisabledClientsIgnoreRequests() {
            Run(false, () => {
                MessageDispatchClient.Instance().SendMessage(new ConnectionInfo(), new Message());
                Assert.Null(MessageDispatchClient.Instance().NewMessage());
                Assert.Null(MessageDispatchClient.Instance().Settings());
                MessageTriggerClient.Instance().ProcessUnitOfWork(null, new ConnectionInfo(), "ignored");
                Assert.False(MessageTriggerClient.Instance().Enabled);
            }, "MessageDispatchEnabled", "false", "MessageTriggersEnabled", "false");
        }

        [Fact]
        public void ServerAssembliesThatCannotBeLoadedTurnTheClientsOff() {
            string bin = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(bin);
            // Copies only top-level files and skips every name starting with Bacchus, so the test
            // domain cannot load those assemblies.
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory).Where(f => !Path.GetFileName(f).StartsWith("Bacchus"))) {
                File.Copy(file, Path.Combine(bin, Path.GetFileName(file)));
            }
            try {
                Run(bin, false, () => {
                    Assert.Null(MessageDispatchClient.Instance().NewMessage());
                    Assert.False(MessageTriggerClient.Instance().Enabled);
                    MessageAdminClient.Instance().RefreshMessageSettings(new ConnectionInfo { Name = "Ignored" });
                });
            } finally {
                Directory.Delete(bin, true);
            }
        }

        [Fact]
        public void DisposeInstanceMakesInstanceBuildANewClient() {
            Run(false, () => {
                MessageDispatchClient first = MessageDispatchClient.Instance();
                // After DisposeInstance the next Instance() must build a different object, and the
                // new one must still make messages.
                MessageDispatchClient.DisposeInstance();
                Assert.NotSame(first, MessageDispatchClient.Instance());
                Assert.NotNull(MessageDispatchClient.Instance().NewMessage());
            });
        }

        [Fact]
        public void MissingOrMalformedBooleanSettingFailsConstruction() {
            Run(false, () => {
                // The expected types are those bool.Parse gives: "yes" and "1" throw
                // FormatException, and the dispatch setting, left out by passing null, reads as
                // null and throws ArgumentNullException.
                Assert.Throws<FormatException>(() => MessageAdminClient.Instance());
                Assert.Throws<ArgumentNullException>(() => MessageDispatchClient.Instance());
                Assert.Throws<FormatException>(() => MessageTriggerClient.Instance());
            }, "UseMessageService", "yes", "MessageDispatchEnabled", null, "MessageTriggersEnabled", "1");
        }
    }
}
