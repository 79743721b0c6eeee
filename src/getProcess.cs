using System;
using System.Management;

namespace しすてむ解析くん {
    /// <summary>
    /// One running process; times and memory are stored already scaled by 1024.
    /// </summary>
    public struct execProgram {
        string _Name;
        string _ProcessId;
        string _useTime;
        string _WorkingSet;
        string _ExecutablePath;

        public string Name { get => _Name; set => _Name = value; }
        public string ProcessId { get => _ProcessId; set => _ProcessId = value; }
        public string useTime { get => _useTime; set => _useTime = value; }
        public string WorkingSet { get => _WorkingSet; set => _WorkingSet = value; }
        public string ExecutablePath { get => _ExecutablePath; set => _ExecutablePath = value; }
    }

    public class getProcess {
        execProgram[] execPG;

        ManagementObjectCollection queryCollection;
        int intDriveCount;
        string strSearchString = "Select * From Win32_Process";

        public getProcess() {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(strSearchString);
            queryCollection = searcher.Get();
            searcher.Dispose();

            intDriveCount = queryCollection.Count;
            execProgram[] Pgdata = new execProgram[intDriveCount];

            string str1, str2, str3, str4, str5, str6;
            // Queried once here and reused for every process to avoid a WMI query per process.
            getProcess_RawData rawData = new getProcess_RawData();
            int intH = 0;

            foreach (ManagementObject m in queryCollection) {
                str1 = m["Name"] != null ? m["Name"].ToString() : "";
                str2 = m["ProcessId"] != null ? m["ProcessId"].ToString() : "";
                str3 = m["KernelModeTime"] != null ? m["KernelModeTime"].ToString() : "0";
                if (str3 == "") str3 = "0";
                str4 = m["UserModeTime"] != null ? m["UserModeTime"].ToString() : "0";
                if (str4 == "") str4 = "0";
                // Prefers the private working set and falls back to WorkingSetSize when no match
                // is found.
                str5 = rawData.getWorkingSetPrivate(str2);
                if (str5 == "") str5 = m["WorkingSetSize"] != null ? m["WorkingSetSize"].ToString() : "";
                if (str5 == "") str5 = "0";
                str6 = m["ExecutablePath"] != null ? m["ExecutablePath"].ToString() : "";

                Pgdata[intH].Name = str1;
                Pgdata[intH].ProcessId = str2;
                // KernelModeTime and UserModeTime are in 100 ns units; the sum divided by 1024 is
                // not seconds, e.g. 20480000 gives 20000.
                Pgdata[intH].useTime = ((Int64.Parse(str3) + Int64.Parse(str4)) / 1024).ToString();
                // Bytes to KB, e.g. 4194304 gives 4096.
                Pgdata[intH].WorkingSet = (Int64.Parse(str5) / 1024).ToString();
                Pgdata[intH].ExecutablePath = str6;
                intH++;
            }
            execPG = Pgdata;
        }

        public execProgram[] getProcessNow_execPro() {
            Array.Sort(execPG, CompareByName);
            return execPG;
        }

        /// <summary>
        /// Name is never null here because a missing name is stored as "".
        /// </summary>
        private int CompareByName(execProgram x, execProgram y) {
            int comp = -1;
            if (x.Name.CompareTo(y.Name) == 0) {
                comp = 0;
            }
            if (x.Name.CompareTo(y.Name) > 0) {
                comp = 1;
            }
            return comp;
        }
    }
}
