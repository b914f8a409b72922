// Stand-in for the Bacchus messaging server's trigger part: records each work unit it is given.
using System;
using System.IO;
using System.Security.Principal;

using OblaVo.Bacchus.Messaging.ServerInterface;

namespace OblaVo.Bacchus.Messaging.Server {
    public class MessageTriggerServerProxy : MessageTriggerServerInterface, IMessagingDisposable {
        /// <summary>Writes the user, connection and work unit to a new file in Messaging/Triggers.</summary>
        public override void ProcessUnitOfWork(IPrincipal principal, ConnectionInfo connInfo, object unitOfWork) {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Messaging", "Triggers");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, Guid.NewGuid() + ".txt"),
                string.Format("User: {0}\nConnection: {1}\nWork: {2}\n", principal.Identity.Name, connInfo.Name, unitOfWork));
        }

        /// <summary>Holds nothing open.</summary>
        public void Dispose() {
        }
    }
}
