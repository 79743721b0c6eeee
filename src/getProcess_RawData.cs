/*
 * Looks up a process's private working set in a Win32_PerfRawData_PerfProc_Process WMI query taken
 * once in the constructor.
 */
using System;
using System.Management;

namespace しすてむ解析くん {
    class getProcess_RawData {

        ManagementObjectCollection queryCollection;
        string strSearchString = "Select * From Win32_PerfRawData_PerfProc_Process";
        public getProcess_RawData() {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(strSearchString);
            queryCollection = searcher.Get();
            searcher.Dispose();
        }

        /// <summary>
        /// Scans for the first row whose IDProcess string equals strProcessID. No match, a missing
        /// value or an exception gives "", which getProcess treats as its cue to fall back. An
        /// empty ID matches a row that has no IDProcess.
        /// </summary>
        public string getWorkingSetPrivate(string strProcessID) {
            string strProID = "";
            string strRet = "";
            try {
                foreach (ManagementObject m in queryCollection) {
                    strProID = m["IDProcess"] != null ? m["IDProcess"].ToString() : "";
                    if (strProID == strProcessID) {
                        strRet = m["WorkingSetPrivate"] != null ? m["WorkingSetPrivate"].ToString() : "";
                        break;
                    }
                }
            } catch (Exception) {
                strRet = "";
            }
            return strRet;
        }

    }
}
