/*
 * Reports memory figures from one Win32_OperatingSystem WMI query made in the constructor,
 * treating the reported sizes as kilobytes. Total and free memory are read as strings. The MB and
 * used-memory variants parse those strings, then divide or subtract.
 */
using System;
using System.Management;

namespace しすてむ解析くん {
    public class getMemory {
        ManagementObjectCollection queryCollection;
        string strSearchString = "Select * From Win32_OperatingSystem";
        public getMemory() {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(strSearchString);
            queryCollection = searcher.Get();
            searcher.Dispose();
        }
        /// <summary>
        /// Walks every returned object and keeps the last one's value. A missing property gives "".
        /// </summary>
        private string getValue(string strTmp) {
            string strRet = "";
            foreach (ManagementObject m in queryCollection) {
                strRet = m[strTmp] == null ? "" : m[strTmp].ToString();
            }
            return strRet;
        }

        public string getPhy_Memory_KB() {
            return getValue("TotalVisibleMemorySize");
        }
        public string getPhy_Memory_MB() {
            // Integer division truncates, so 16777215 KB becomes 16383 MB.
            return (Int32.Parse(getValue("TotalVisibleMemorySize")) / 1024).ToString();
        }

        public string getAva_Memory_KB() {
            return getValue("FreePhysicalMemory");
        }
        public string getAva_Memory_MB() {
            return (Int64.Parse(getAva_Memory_KB()) / 1024).ToString();
        }

        public string getUse_Memory_KB() {
            return (Int64.Parse(getPhy_Memory_KB()) - Int64.Parse(getAva_Memory_KB())).ToString();
        }
        public string getUse_Memory_MB() {
            // Subtracts values already truncated to MB, so the result can differ from the KB
            // figure divided by 1024. For example, total 2048 KB and free 1023 KB give 2 MB here,
            // but 1025 KB used, which is 1 MB. Parse throws if a value is empty.
            return (Int64.Parse(getPhy_Memory_MB()) - Int64.Parse(getAva_Memory_MB())).ToString();
        }

    }
}
