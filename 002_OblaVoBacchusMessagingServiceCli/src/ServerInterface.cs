using System;
using System.Security.Principal;

namespace OblaVo.Bacchus.Messaging.ServerInterface {
    /// <summary>
    /// Reloads the messaging settings of a connection.
    /// </summary>
    public abstract class MessageAdminServerInterface : MarshalByRefObject {
        public abstract void RefreshMessageSettings(ConnectionInfo connectionInfo);
    }

    /// <summary>
    /// Makes messages, queues them (PostMessage) or sends them at once (SendMessage).
    /// </summary>
    public abstract class MessageDispatchServerInterface : MarshalByRefObject {
        public abstract void PostMessage(ConnectionInfo connectionInfo, Message message);
        public abstract void SendMessage(ConnectionInfo connInfo, Message message);
        public abstract Message NewMessage();
        public abstract object Settings();
    }

    /// <summary>
    /// Takes the work units that may trigger messages.
    /// </summary>
    public abstract class MessageTriggerServerInterface : MarshalByRefObject {
        public abstract void ProcessUnitOfWork(IPrincipal principal, ConnectionInfo connInfo, object unitOfWork);
    }

    /// <summary>
    /// An in-process server that holds resources; the clients dispose it with themselves.
    /// </summary>
    public interface IMessagingDisposable : IDisposable {
    }

    /// <summary>
    /// The database connection a request is for.
    /// </summary>
    [Serializable]
    public class ConnectionInfo {
        public string Name { get; set; }
    }

    [Serializable]
    public class Message {
        public Guid ID { get; set; }
        public string To { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
    }
}
