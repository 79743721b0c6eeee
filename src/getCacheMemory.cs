using System;
using System.Management;

namespace しすてむ解析くん {
    /// <summary>
    /// Cache sizes from Win32_CacheMemory, for processors whose Win32_Processor gives none.
    /// </summary>
    public class getCacheMemory {
        ManagementObjectCollection queryCollection;
        string strSearchString = "Select * From Win32_CacheMemory";
        public getCacheMemory() {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(strSearchString);
            queryCollection = searcher.Get();
            searcher.Dispose();
        }

        /// <summary>
        /// InstalledSize of the secondary cache (Level 4); "" when there is none.
        /// </summary>
        public string getCPUL2CacheSize() {
            string strRet = "";
            foreach (ManagementObject m in queryCollection) {
                if (m["Level"] != null && m["Level"].ToString() == "4") {
                    strRet = m["InstalledSize"] == null ? "" : m["InstalledSize"].ToString();
                }
            }
            return strRet;
        }
    }
}
