/*
 * Describes the installed operating system using one Win32_OperatingSystem WMI query run in the
 * constructor. Each public getter reads one property of that snapshot as a string. The language
 * getter also turns the numeric OSLanguage code into a display name through a small fixed table.
 */
using System;
using System.Linq;
using System.Management;

namespace しすてむ解析くん {
    public class getOSSPEC {
        ManagementObjectCollection queryCollection;
        string strSearchString = "Select * From Win32_OperatingSystem";

        public getOSSPEC() {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(strSearchString);
            queryCollection = searcher.Get();
            searcher.Dispose();
        }
        /// <summary>
        /// The last returned object's value wins. An empty result, a missing property or an
        /// exception gives "".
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

        public string getOSName() {
            return getValue("Caption");
        }
        public string getOSVersion() {
            return getValue("Version");
        }

        public string getOSSP() {
            return getValue("ServicePackMajorVersion");
        }
        public string getOSArch() {
            return getValue("OSArchitecture");
        }
        public string getOSBootDevice() {
            return getValue("BootDevice");
        }
        public string getOSBuildNumber() {
            return getValue("BuildNumber");
        }

        public string getOSLanguage() {
            return getLanguageFromNo(getValue("OSLanguage"));
        }

        /// <summary>
        /// Only the five listed codes are named. Any other code, and an empty one, gives "", so
        /// callers cannot tell an unlisted language from a failed read.
        /// </summary>
        private string getLanguageFromNo(string strNo) {
            string strRet = "";

            if (strNo == "" || strNo == null) return strRet;

            switch (strNo) {
                case "1041":
                    strRet = "日本";
                    break;
                case "9":
                    strRet = "英語(English)";
                    break;
                case "1033":
                    strRet = "英語(US)";
                    break;
                case "4":
                    strRet = "中国";
                    break;
                case "1042":
                    strRet = "韓国";
                    break;
                default:
                    break;
            }
            return strRet;
        }
    }
}
