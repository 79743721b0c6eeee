/*
 * Reads a whole event log once, when the getEventLog is constructed, and keeps it as an array of
 * eveLog whose fields are all strings. getLog_eveLog returns that same array on every call, so all
 * callers share it. A log that can't be opened or read leaves the array null.
 */
using System;
using System.Diagnostics;

namespace しすてむ解析くん {
    /// <summary>
    /// One event log entry, all fields held as strings.
    /// </summary>
    public struct eveLog {
        string _Time;
        string _EntryType;
        string _Category;
        string _InstanceId;
        string _Source;
        string _Message;

        public string Time { get => _Time; set => _Time = value; }
        public string EntryType { get => _EntryType; set => _EntryType = value; }
        public string Category { get => _Category; set => _Category = value; }
        public string InstanceId { get => _InstanceId; set => _InstanceId = value; }
        public string Source { get => _Source; set => _Source = value; }
        public string Message { get => _Message; set => _Message = value; }
    }

    /// <summary>
    /// Reads one event log, such as "Application" or "System", once at construction.
    /// </summary>
    public class getEventLog {
        eveLog[] eveLogs = null;

        /// <summary>
        /// The log name is given by the caller, so each log needs its own instance, and new entries
        /// are seen only by a new instance.
        /// </summary>
        public getEventLog(string strLogName) {
            eveLogs = getLogFromEventLog(strLogName);
        }

        /// <summary>
        /// Entries come newest first; a log that can't be read gives null.
        /// </summary>
        private eveLog[] getLogFromEventLog(string strLogName) {
            eveLog[] logs = null;
            try {
                EventLog eventLog = new EventLog(strLogName);
                EventLogEntryCollection entries = eventLog.Entries;
                // The array is sized from Count before the loop, so each entry has exactly one
                // slot.
                logs = new eveLog[entries.Count];
                // Filling from the last index reverses the order: with three entries, the first
                // enumerated lands at index 2 and the last at index 0.
                int i = entries.Count - 1;

                foreach (EventLogEntry entry in entries) {
                    // The time is stored as text in the current culture's date format.
                    logs[i].Time = entry.TimeGenerated.ToString();
                    logs[i].EntryType = entry.EntryType.ToString();
                    logs[i].Category = entry.Category == null ? "" : entry.Category;
                    logs[i].InstanceId = entry.InstanceId.ToString();
                    logs[i].Source = entry.Source == null ? "" : entry.Source;
                    logs[i].Message = entry.Message == null ? "" : entry.Message;
                    i--;
                }
                eventLog.Close();
            } catch (Exception) {
                logs = null;
            }
            return logs;
        }

        public eveLog[] getLog_eveLog() {
            return eveLogs;
        }
    }
}
