/*
 * Queries Win32_BIOS once in the constructor and keeps the results, so getSerialNumber reads them
 * without querying again.
 */
using System;
using System.Management;

namespace しすてむ解析くん {
    /// <summary>
    /// Reads the serial number from Win32_BIOS, cached at construction.
    /// </summary>
    public class getBIOS {
        ManagementObjectCollection queryCollection;
        string strSearchString = "Select * From Win32_BIOS";
        public getBIOS() {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(strSearchString);
            queryCollection = searcher.Get();
            searcher.Dispose();
        }

        public string getSerialNumber() {
            string strRet = "";
            // With several instances the last one's value wins; with none, or a null SerialNumber,
            // the result is "".
            foreach (ManagementObject m in queryCollection) {
                strRet = m["SerialNumber"] == null ? "" : m["SerialNumber"].ToString();
            }
            return strRet;
        }
    }
}
