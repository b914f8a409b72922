// Stand-in for the Bacchus message dispatch server: makes messages, queues posted ones and "sends" them as files in an outbox folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using OblaVo.Bacchus.Messaging.ServerInterface;

namespace OblaVo.Bacchus.Messaging.Dispatch.Server {
    public class MessageDispatchServerProxy : MessageDispatchServerInterface, IMessagingDisposable {
        private readonly string mOutbox = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Messaging", "Outbox");
        private readonly Queue<Tuple<ConnectionInfo, Message>> mQueue = new Queue<Tuple<ConnectionInfo, Message>>();

        public override Message NewMessage() {
            Message message = new Message();
            message.ID = Guid.NewGuid();
            return message;
        }

        public override void PostMessage(ConnectionInfo connectionInfo, Message message) {
            lock (mQueue) {
                mQueue.Enqueue(Tuple.Create(connectionInfo, message));
            }
            ThreadPool.QueueUserWorkItem(delegate { Flush(); });
        }

        public override void SendMessage(ConnectionInfo connInfo, Message message) {
            Directory.CreateDirectory(mOutbox);
            File.WriteAllText(Path.Combine(mOutbox, message.ID + ".txt"),
                string.Format("Connection: {0}\nTo: {1}\nSubject: {2}\n\n{3}\n", connInfo.Name, message.To, message.Subject, message.Body));
        }

        /// <summary>The dispatch settings: the outbox folder that sent messages are written to.</summary>
        public override object Settings() {
            return mOutbox;
        }

        /// <summary>Sends what is still queued.</summary>
        public void Dispose() {
            Flush();
        }

        private void Flush() {
            lock (mQueue) {
                while (mQueue.Count > 0) {
                    Tuple<ConnectionInfo, Message> posted = mQueue.Dequeue();
                    SendMessage(posted.Item1, posted.Item2);
                }
            }
        }
    }
}
