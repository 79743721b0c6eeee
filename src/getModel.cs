/*
 * Reads the computer's manufacturer and model name from a Win32_ComputerSystem WMI query made once
 * in the constructor.
 */
using System;
using System.Linq;
using System.Management;

namespace しすてむ解析くん {
    public class getModel {
        ManagementObjectCollection queryCollection;
        string strSearchString = "Select * From Win32_ComputerSystem";
        public getModel() {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(strSearchString);
            queryCollection = searcher.Get();
            searcher.Dispose();
        }

        /// <summary>
        /// Returns the last returned object's property. It gives "" when nothing came back, the
        /// property is missing, or reading it throws.
        /// </summary>
        private string getValue(string strTmp) {
            string strRet = "";
            try {
                if (queryCollection.Count < 1) return strRet;
                foreach (ManagementObject m in queryCollection) {
                    strRet = m[strTmp] == null ? "" : m[strTmp].ToString();
                }
            } catch (Exception) {
                strRet = "";
            }
            return strRet;
        }

        public string getManufacturerName() {
            return getValue("Manufacturer");
        }
        public string getModelName() {
            return getValue("Model");
        }
    }
}
