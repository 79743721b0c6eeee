/*
 * Collects Plug and Play devices from a Win32_PNPEntity WMI query made in the constructor. The
 * constructor keeps only devices whose ConfigManagerErrorCode is "0", copying caption, class GUID
 * and device ID into an array. getPNP_PNPEntry sorts that array in place by caption and returns
 * it. The two list methods instead enumerate the stored collection again and return the ClassGuid
 * of every device.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Management;

namespace しすてむ解析くん {
    public struct PNPEntry {
        string _Caption;
        string _Err;
        string _ClassGuid;
        string _DeviceID;
        public string Caption { get => _Caption; set => _Caption = value; }
        public string Err { get => _Err; set => _Err = value; }
        public string ClassGuid { get => _ClassGuid; set => _ClassGuid = value; }
        public string DeviceID { get => _DeviceID; set => _DeviceID = value; }
    }

    public class getPNPEntry {

        /// <summary>
        /// Holds only devices with error code "0". A missing code reads as "" and so excludes the
        /// device.
        /// </summary>
        PNPEntry[] PNPEntry;

        ManagementObjectCollection queryCollection;
        string strSearchString = "Select * From Win32_PNPEntity";
        /// <summary>
        /// Property read by getPNP_STB and getPNP_LiS.
        /// </summary>
        string strPara = "ClassGuid";
        public getPNPEntry() {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(strSearchString);
            queryCollection = searcher.Get();
            searcher.Dispose();

            int i = 0;
            // This counting pass sizes the array exactly. The filling pass below must meet the
            // same devices in the same order to stay within bounds.
            foreach (ManagementObject m in queryCollection) {
                string strTmp = m["ConfigManagerErrorCode"] == null ? "" : m["ConfigManagerErrorCode"].ToString();
                if (strTmp == "0") i++;
            }

            this.PNPEntry = new PNPEntry[i];

            i = 0;
            foreach (ManagementObject m in queryCollection) {
                string strTmp = m["ConfigManagerErrorCode"] == null ? "" : m["ConfigManagerErrorCode"].ToString();
                if (strTmp == "0") {
                    this.PNPEntry[i].Caption = m["Caption"] == null ? "Unknown" : m["Caption"].ToString();
                    this.PNPEntry[i].ClassGuid = m["ClassGuid"] == null ? "Unknown" : m["ClassGuid"].ToString();
                    this.PNPEntry[i].DeviceID = m["DeviceID"] == null ? "Unknown" : m["DeviceID"].ToString();

                    this.PNPEntry[i].Err = m["ConfigManagerErrorCode"] == null ? "" : m["ConfigManagerErrorCode"].ToString();
                    // Only error code "0" reaches here, so every stored entry's Err ends up "OK".
                    if (this.PNPEntry[i].Err == "0") this.PNPEntry[i].Err = "OK";
                    i++;
                }
            }
        }

        public PNPEntry[] getPNP_PNPEntry() {
            // Sorting mutates the stored array, so all callers share one order.
            Array.Sort(this.PNPEntry, CompareByCaption);
            return this.PNPEntry;
        }

        /// <summary>
        /// Returns -1, 0 or 1 from Caption.CompareTo. Missing captions, stored as "Unknown", sort
        /// among the real ones.
        /// </summary>
        private int CompareByCaption(PNPEntry x, PNPEntry y) {
            int comp = -1;
            if (x.Caption.CompareTo(y.Caption) == 0) {
                comp = 0;
            }
            if (x.Caption.CompareTo(y.Caption) > 0) {
                comp = 1;
            }
            return comp;
        }

        /// <summary>
        /// Iterates every device, not only working ones; a device with no ClassGuid gives "Unknown".
        /// </summary>
        public StringBuilder getPNP_STB() {
            StringBuilder strRet = new StringBuilder();
            foreach (ManagementObject m in queryCollection) {
                strRet.AppendLine(m[strPara] == null ? "Unknown" : m[strPara].ToString());
            }
            return strRet;
        }

        /// <summary>
        /// Same contents as getPNP_STB, one ClassGuid per element, including devices with errors.
        /// </summary>
        public List<string> getPNP_LiS() {
            List<string> retList = new List<string>();
            foreach (ManagementObject m in queryCollection) {
                retList.Add(m[strPara] == null ? "Unknown" : m[strPara].ToString());
            }
            return retList;
        }

        private string getValue(string strTmp) {
            string strRet = "";
            foreach (ManagementObject m in queryCollection) {
                strRet = m[strTmp] == null ? "" : m[strTmp].ToString();
            }
            return strRet;
        }
    }
}
