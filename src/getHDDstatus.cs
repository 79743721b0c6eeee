/*
 * Lists the machine's disk drives through a WMI query on Win32_DiskDrive and turns them into a
 * sorted array of drive records. The query runs once, in the constructor, which stores the result
 * collection and its count. getDriveData_driveData walks that stored collection, keeps drives
 * whose media type mentions "disk", and sorts the kept drives by device ID. Repeated calls reuse
 * the same snapshot instead of querying again.
 */
using System;
using System.Linq;
using System.Management;

namespace しすてむ解析くん {
    public class getHDDstatus {
        ManagementObjectCollection queryCollection;
        /// <summary>
        /// Total of all drives returned, before filtering. It sizes the scratch array, so the
        /// filtered count can never exceed it.
        /// </summary>
        int intDriveCount;
        string strSearchString = "Select * From Win32_DiskDrive";

        public getHDDstatus() {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(strSearchString);
            queryCollection = searcher.Get();
            searcher.Dispose();

            intDriveCount = queryCollection.Count;

        }

        // DeviceID
        // Model
        // InterfaceType
        // Partition
        // Size
        public HDDdata[] getDriveData_driveData() {
            HDDdata[] HDDtable = new HDDdata[intDriveCount];

            string strMediaType, strModel, strDeviceID, strInterfaceType, strPartitions, strSize;
            int intH = 0;

            foreach (ManagementObject m in queryCollection) {
                strMediaType = m["MediaType"] != null ? m["MediaType"].ToString() : "";

                // Case-sensitive match on lowercase "disk". A drive with no MediaType becomes ""
                // and is skipped.
                if (strMediaType.Contains("disk")) {
                    strDeviceID = m["DeviceID"] != null ? m["DeviceID"].ToString() : "";
                    strModel = m["Model"] != null ? m["Model"].ToString() : "";
                    strInterfaceType = m["InterfaceType"] != null ? m["InterfaceType"].ToString() : "";
                    strPartitions = m["Partitions"] != null ? m["Partitions"].ToString() : "";
                    strSize = m["Size"] != null ? m["Size"].ToString() : "";

                    HDDtable[intH].DeviceID = strDeviceID;
                    HDDtable[intH].Model = strModel;
                    HDDtable[intH].Connect = strInterfaceType;
                    HDDtable[intH].Partition = strPartitions;
                    HDDtable[intH].Size = strSize;

                    intH++;
                }
            }
            // Only the first intH slots were filled, so they are copied into an exact-size array
            // before sorting. When no drive matched, the caller gets null, not an empty array.
            if (intH > 0) {
                HDDdata[] HDDtable2 = new HDDdata[intH];
                Array.Copy(HDDtable, HDDtable2, intH);
                Array.Sort(HDDtable2, CompareByDeviceID);
                return HDDtable2;
            } else {
                return null;
            }
        }

        /// <summary>
        /// Three-way comparison used by Array.Sort: it returns -1, 0 or 1 from the culture-aware
        /// DeviceID.CompareTo.
        /// </summary>
        private int CompareByDeviceID(HDDdata x, HDDdata y) {
            int comp = -1;
            if (x.DeviceID.CompareTo(y.DeviceID) == 0) {
                comp = 0;
            }
            if (x.DeviceID.CompareTo(y.DeviceID) > 0) {
                comp = 1;
            }
            return comp;
        }

    }
}
