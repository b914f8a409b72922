/*
 * Wraps message dispatch behind a lazily created shared client that forwards posting, sending,
 * message creation and settings lookups to either a remote TCP object or a locally loaded proxy.
 * The MessageDispatchEnabled setting is checked first, and the remote-or-local choice is read only
 * when that setting is true. Every forwarding method checks Enabled, so a disabled client drops
 * posts and sends and returns null from NewMessage and Settings. Dispose releases a local server
 * and clears the shared instance.
 */
using System;
using System.Configuration;
using System.Reflection;

using OblaVo.Bacchus.Messaging.ServerInterface;

namespace OblaVo.Bacchus.Messaging.ServiceClient {
    public class MessageDispatchClient : MessageDispatchServerInterface {
        private static MessageDispatchClient mSInstance;
        private MessageDispatchServerInterface mServer;
        private bool mEnabled = false;
        private bool mUseService = false;

        public static MessageDispatchClient Instance() {
            if (mSInstance == null) {
                mSInstance = new MessageDispatchClient();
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

        private MessageDispatchServerInterface Server {
            get { return mServer; }
        }

        public MessageDispatchClient() {
            // Parsed with Boolean.Parse, so a missing or non-boolean value throws; when the value
            // is false, mServer stays null and no other dispatch setting is read.
            Enabled = Boolean.Parse(ConfigurationManager.AppSettings["MessageDispatchEnabled"]);
            if (Enabled) {
                mUseService = Boolean.Parse(ConfigurationManager.AppSettings["UseDispatchAsService"]);
                if (mUseService) {
                    string url = "tcp://" + ConfigurationManager.AppSettings["MessageDispatchServiceEndPoint"] + "/MessageDispatchServer.rem";
                    mServer = (MessageDispatchServerInterface)Activator.GetObject(typeof(MessageDispatchServerInterface), url);
                    if (mServer == null) {
                        mEnabled = false;
                        // The exception escapes the constructor, so Instance stores nothing and a
                        // later call tries to connect again.
                        throw new System.Net.WebException("Could not connect " + GetType().Name + " to server: " + url);
                    }
                } else {
                    try {
                        Assembly assembly = Assembly.Load("Bacchus.Messaging.Dispatch.Server");
                        Type serverType = assembly.GetType("OblaVo.Bacchus.Messaging.Dispatch.Server.MessageDispatchServerProxy");
                        mServer = Activator.CreateInstance(serverType) as MessageDispatchServerInterface;
                    } catch {
                        mEnabled = false;
                    }
                }
            }
        }

        public override void PostMessage(ConnectionInfo connectionInfo, Message message) {
            if (Enabled) {
                Server.PostMessage(connectionInfo, message);
            }
        }

        public override void SendMessage(ConnectionInfo connInfo, Message message) {
            if (Enabled) {
                Server.SendMessage(connInfo, message);
            }
        }

        /// <summary>
        /// Callers must handle null, which is returned whenever dispatch is disabled.
        /// </summary>
        public override Message NewMessage() {
            if (Enabled) {
                return Server.NewMessage();
            } else {
                return null;
            }
        }

        public override object Settings() {
            if (Enabled) {
                return Server.Settings();
            } else {
                return null;
            }
        }

        public void Dispose() {
            // Disposal checks for IMessagingDisposable rather than IDisposable, and it applies
            // only to a local in-process server.
            if ((Enabled) && (!mUseService) && (mServer is IMessagingDisposable)) {
                (mServer as IMessagingDisposable).Dispose();
            }
            mServer = null;
            if (mSInstance != null) {
                mSInstance = null;
            }
        }
    }
}
