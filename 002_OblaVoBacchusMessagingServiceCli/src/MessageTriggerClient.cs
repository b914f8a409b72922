/*
 * Provides a lazily created shared client that hands units of work, with the caller's principal
 * and connection info, to a trigger server when MessageTriggersEnabled is true. The server is
 * either a remote TCP object or a proxy from a local assembly. It is picked by the same
 * UseMessageService and MessageServiceEndPoint settings that the admin client reads.
 * ProcessUnitOfWork forwards only while Enabled is true, and Dispose releases a local server and
 * clears the shared instance.
 */
using System;
using System.Configuration;
using System.Reflection;
using System.Security.Principal; 

using OblaVo.Bacchus.Messaging.ServerInterface; 

namespace OblaVo.Bacchus.Messaging.ServiceClient {

    public class MessageTriggerClient : MessageTriggerServerInterface {
        private static MessageTriggerClient mSInstance;
        private MessageTriggerServerInterface mServer;
        private bool mEnabled = false;
        private bool mUseService = false;

        public static MessageTriggerClient Instance() {
            if (mSInstance == null) {
                mSInstance = new MessageTriggerClient();
            }
            return mSInstance;
        }

        public static void DisposeInstance() {
            if (mSInstance != null) {
                mSInstance.Dispose();
            }
        }

        /// <summary>
        /// This property is public, so callers can switch triggers off at run time; while it is
        /// false, ProcessUnitOfWork does nothing.
        /// </summary>
        public bool Enabled {
            get { return mEnabled; }
            set { mEnabled = value; }
        }


        private MessageTriggerServerInterface Server {
            get { return mServer; }
        }

        public MessageTriggerClient() {
            // Boolean.Parse throws on a missing or non-boolean value; when the value is false, no
            // server is created.
            Enabled = Boolean.Parse(ConfigurationManager.AppSettings["MessageTriggersEnabled"]);
            if (Enabled) {
                mUseService = Boolean.Parse(ConfigurationManager.AppSettings["UseMessageService"]);
                if (mUseService) {
                    string url = "tcp://" + ConfigurationManager.AppSettings["MessageServiceEndPoint"] + "/MessageTriggerServer.rem";
                    mServer = (MessageTriggerServerInterface)Activator.GetObject(typeof(MessageTriggerServerInterface), url);
                    if (mServer == null) {
                        // The exception is thrown from the constructor, so Instance keeps no
                        // instance and tries again on the next call.
                        throw new System.Net.WebException("Could not connect " + GetType().Name + " to server: " + url);
                    }
                } else {
                    try {
                        Assembly assembly = Assembly.Load("BacchusMessagingServer");
                        Type serverType = assembly.GetType("OblaVo.Bacchus.Messaging.Server.MessageTriggerServerProxy");
                        mServer = Activator.CreateInstance(serverType) as MessageTriggerServerInterface;
                    } catch {
                        mEnabled = false;
                    }
                }
            }
        }

        public override void ProcessUnitOfWork(IPrincipal principal, ConnectionInfo connInfo, object unitOfWork) {
            if (Enabled) {
                Server.ProcessUnitOfWork( principal, connInfo, unitOfWork);
            }
        }

        public void Dispose() {
            // A remote proxy is left alone; only a local server that implements
            // IMessagingDisposable is disposed.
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
