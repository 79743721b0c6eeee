/*
 * Snapshots running processes from a Win32_Process WMI query and builds all the process records in
 * the constructor. For each process it asks getProcess_RawData, which runs its own
 * performance-counter query once, for the private working set by process ID. If that is empty it
 * falls back to WorkingSetSize, then to "0". CPU time and memory are divided by 1024 before being
 * stored as strings, and getProcessNow_execPro sorts the stored array in place by name.
 */
using System;
using System.Management;

namespace しすてむ解析くん {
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
        int intProcessCount;
        string strSearchString = "Select * From Win32_Process";

        public getProcess() {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(strSearchString);
            queryCollection = searcher.Get();
            searcher.Dispose();

            intProcessCount = queryCollection.Count;
            execProgram[] Pgdata = new execProgram[intProcessCount];

            string strName, strProcessId, strKernelModeTime, strUserModeTime, strWorkingSet, strExecutablePath;
            // Created once so its query runs once. Each lookup then scans its whole result, one
            // scan per process.
            getProcess_RawData rawData = new getProcess_RawData();
            int i = 0;

            foreach (ManagementObject m in queryCollection) {
                strName = m["Name"] != null ? m["Name"].ToString() : "";
                strProcessId = m["ProcessId"] != null ? m["ProcessId"].ToString() : "";
                // Missing or empty times become "0", so Int64.Parse below always gets a number.
                strKernelModeTime = m["KernelModeTime"] != null ? m["KernelModeTime"].ToString() : "0";
                if (strKernelModeTime == "") strKernelModeTime = "0";
                strUserModeTime = m["UserModeTime"] != null ? m["UserModeTime"].ToString() : "0";
                if (strUserModeTime == "") strUserModeTime = "0";
                strWorkingSet = rawData.getWorkingSetPrivate(strProcessId);
                if (strWorkingSet == "") strWorkingSet = m["WorkingSetSize"] != null ? m["WorkingSetSize"].ToString() : "";
                if (strWorkingSet == "") strWorkingSet = "0";
                strExecutablePath = m["ExecutablePath"] != null ? m["ExecutablePath"].ToString() : "";

                Pgdata[i].Name = strName;
                Pgdata[i].ProcessId = strProcessId;
                // Kernel and user time are summed, divided by 1024 and truncated. For example,
                // 2048 + 1024 gives 3072, stored as "3".
                Pgdata[i].useTime = ((Int64.Parse(strKernelModeTime) + Int64.Parse(strUserModeTime)) / 1024).ToString();
                // Working-set bytes divided by 1024; for example, 8192000 gives "8000". A
                // non-numeric value makes Parse throw, which aborts the constructor.
                Pgdata[i].WorkingSet = (Int64.Parse(strWorkingSet) / 1024).ToString();
                Pgdata[i].ExecutablePath = strExecutablePath;
                i++;
            }
            execPG = Pgdata;
        }

        public execProgram[] getProcessNow_execPro() {
            // Sorts in place, so the stored array and every earlier return share the new order.
            Array.Sort(execPG, CompareByName);
            return execPG;
        }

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
