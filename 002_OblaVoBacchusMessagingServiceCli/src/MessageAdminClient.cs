/*
 * Provides a lazily created shared client for refreshing message settings. It is backed either by
 * a remote object over TCP or by a proxy class loaded from a local assembly, as the
 * UseMessageService app setting chooses. Instance builds the object on its first call, and
 * RefreshMessageSettings forwards only while the client is enabled. Dispose releases a local
 * server and clears the shared instance, so the next Instance call builds a new one.
 */
using System;
using System.Configuration;
using System.Reflection;

using OblaVo.Bacchus.Messaging.ServerInterface;

namespace OblaVo.Bacchus.Messaging.ServiceClient {
    public class MessageAdminClient : MessageAdminServerInterface {
        private static MessageAdminClient mSInstance;
        private MessageAdminServerInterface mServer;
        private bool mEnabled = false;
        private bool mUseService = false;

        public static MessageAdminClient Instance() {
            if (mSInstance == null) {
                mSInstance = new MessageAdminClient();
            }
            return mSInstance;
        }

        public static void DisposeInstance() {
            if (mSInstance != null) {
                mSInstance.Dispose();
            }
        }

        private bool Enabled {
            set { mEnabled = value; }
            get { return mEnabled; }
        }


        private MessageAdminServerInterface Server {
            get { return mServer; }
        }

        public MessageAdminClient() {
            // Boolean.Parse throws if the setting is missing or is not "true" or "false"
            // (case-insensitive), so a bad config makes construction fail instead of falling back
            // to a default.
            mUseService = Boolean.Parse(ConfigurationManager.AppSettings["UseMessageService"]);
            if (mUseService) {
                string url = "tcp://" + ConfigurationManager.AppSettings["MessageServiceEndPoint"] + "/MessageAdminServer.rem";
                mServer = (MessageAdminServerInterface)Activator.GetObject(typeof(MessageAdminServerInterface), url);
                mEnabled = true;
                if (mServer == null) {
                    throw new System.Net.WebException("Could not connect " + GetType().Name + " to server: " + url);
                }
            } else {
                try {
                    Assembly assembly = Assembly.Load("BacchusMessagingServer");
                    Type serverType = assembly.GetType("OblaVo.Bacchus.Messaging.Server.MessageAdminServerProxy");
                    mServer = Activator.CreateInstance(serverType) as MessageAdminServerInterface;
                    mEnabled = true;
                } catch {
                    mEnabled = false;
                }
            }
        }

        public override void RefreshMessageSettings(ConnectionInfo connectionInfo) {
            if (Enabled) {
                Server.RefreshMessageSettings(connectionInfo);
            }
        }

        public void Dispose() {
            // Only an in-process server is disposed; a remote proxy is just dropped.
            if ((Enabled) && (!mUseService) && (mServer is IDisposable)) {
                (mServer as IDisposable).Dispose();
            }
            mServer = null;
            if (mSInstance != null) {
                mSInstance = null;
            }
        }

    }
}
