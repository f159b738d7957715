/*
 * Writes a message as an entry in one of two named Windows event logs, each with its own source.
 * Each method first checks that its log exists and returns without writing when it does not. Each
 * call opens and disposes its own EventLog handle.
 */
using System.Diagnostics;

namespace WinformTPStatus
{
    class DebugLog
    {
        public static void WriteDbgLog2Outlog(string log)
        {
            // When the log is missing, the message is dropped without any error or notice.
            if (!EventLog.Exists("OutLog"))
            {
                return;
            }
            using (EventLog ent = new EventLog
            {
                Source = "PowerBIOSServer_Out",
                Log = "OutLog"
            })
            {
                ent.WriteEntry(log);
            }
        }

        public static void WriteDbgLog2Inlog(string log)
        {
            if (!EventLog.Exists("PowerBiosServerLog"))
            {
                return;
            }
            using (EventLog ent = new EventLog
            {
                Source = "PowerBiosServerSource",
                Log = "PowerBiosServerLog"
            })
            {
                ent.WriteEntry(log);
            }
        }
    }
}
