// Stand-in for the Bacchus messaging server's admin part: keeps the refreshed messaging settings of each connection.
using System;
using System.Collections.Generic;
using System.IO;

using OblaVo.Bacchus.Messaging.ServerInterface;

namespace OblaVo.Bacchus.Messaging.Server {
    public class MessageAdminServerProxy : MessageAdminServerInterface, IMessagingDisposable {
        private readonly Dictionary<string, int> mRefreshes = new Dictionary<string, int>();

        /// <summary>Counts the refresh and writes the connection's settings to Messaging/Settings/NAME.txt.</summary>
        public override void RefreshMessageSettings(ConnectionInfo connectionInfo) {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Messaging", "Settings");
            lock (mRefreshes) {
                int count;
                mRefreshes.TryGetValue(connectionInfo.Name, out count);
                mRefreshes[connectionInfo.Name] = ++count;
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, connectionInfo.Name + ".txt"),
                    string.Format("Connection: {0}\nRefreshes: {1}\nRefreshed: {2:u}\n", connectionInfo.Name, count, DateTime.UtcNow));
            }
        }

        public void Dispose() {
            mRefreshes.Clear();
        }
    }
}
