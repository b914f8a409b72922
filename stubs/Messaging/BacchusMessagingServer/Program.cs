// Stand-in for the Bacchus messaging server host: publishes the admin, trigger and dispatch servers over .NET Remoting.
using System;
using System.Collections;
using System.Configuration;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;

using OblaVo.Bacchus.Messaging.Dispatch.Server;

namespace OblaVo.Bacchus.Messaging.Server {
    /// <summary>
    /// Reads the port from app settings, publishes three singleton remoting services on a
    /// loopback-only TCP channel, then sleeps forever so the process keeps serving.
    /// </summary>
    public static class Program {
        public static void Main() {
            int port = int.Parse(ConfigurationManager.AppSettings["MessagingServerPort"]);
            Publish(port);
            Console.WriteLine("Messaging server listening on tcp://127.0.0.1:" + port);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Publishes the three servers on a TcpChannel bound to 127.0.0.1 at the port.</summary>
        public static void Publish(int port) {
            Hashtable properties = new Hashtable();
            properties["port"] = port;
            properties["bindTo"] = "127.0.0.1";
            ChannelServices.RegisterChannel(new TcpChannel(properties, null, null), false);
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(MessageAdminServerProxy), "MessageAdminServer.rem", WellKnownObjectMode.Singleton);
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(MessageTriggerServerProxy), "MessageTriggerServer.rem", WellKnownObjectMode.Singleton);
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(MessageDispatchServerProxy), "MessageDispatchServer.rem", WellKnownObjectMode.Singleton);
        }
    }
}
