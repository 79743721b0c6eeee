/*
 * Reads installed Windows updates from WMI's Win32_QuickFixEngineering once, in the constructor,
 * keeping each update's HotFixID and Caption as strings. getKB_KBList returns that stored array
 * unchanged. If the query or the enumeration throws, the array is null rather than empty.
 */
using System;
using System.Management;

namespace しすてむ解析くん {
    public struct KBList {
        string _KBID;
        string _Caption;

        public string KBID { get => _KBID; set => _KBID = value; }
        public string Caption { get => _Caption; set => _Caption = value; }
    }

    public class getKB {
        /// <summary>
        /// Snapshot set by the constructor; it is null when the WMI read failed.
        /// </summary>
        KBList[] KBs = null;

        public getKB() {
            KBs = getKBfromWMI();
        }
        private KBList[] getKBfromWMI() {
            string strSearchString = "Select * From Win32_QuickFixEngineering";

            KBList[] KBs = null;
            try {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(strSearchString);
                ManagementObjectCollection queryCollection = searcher.Get();
                searcher.Dispose();

                // Sized from Count, and every enumerated object fills one slot, so no entry is
                // left unset.
                KBs = new KBList[queryCollection.Count];
                int i = 0;

                foreach (ManagementObject m in queryCollection) {
                    // Missing properties become "", so callers need not check individual fields
                    // for null.
                    KBs[i].KBID = m["HotFixID"] == null ? "" : m["HotFixID"].ToString();
                    KBs[i].Caption = m["Caption"] == null ? "" : m["Caption"].ToString();
                    i++;
                }
                queryCollection.Dispose();
            } catch (Exception) {
                KBs = null;
            }
            return KBs;
        }

        public KBList[] getKB_KBList() {
            return KBs;
        }

        private string getKBcaption(string strKB) {
            string strC = "";
            int intPos = strKB.IndexOf("KB");
            if (intPos == -1) {
                strC = "";
            } else {
                strC = strKB.Substring(0, intPos);
                strC = strC.Trim();
                if (strC.Length > 0 && strC.Substring(strC.Length - 1, 1) == "(") {
                    strC = strC.Substring(0, strC.Length - 1).Trim();
                }
            }
            return strC;
        }

        private string getKBID(string strKB) {
            string strID = "";
            int intPos = strKB.IndexOf("KB");
            if (intPos == -1) {
                strID = "";
            } else {
                strID = strKB.Substring(intPos, strKB.Length - intPos);
                strID = strID.Trim();
                if (strID.Substring(strID.Length - 1, 1) == ")") {
                    strID = strID.Substring(0, strID.Length - 1);
                }
            }
            return strID;
        }

    }
}
