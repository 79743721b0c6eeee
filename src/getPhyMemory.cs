using System.Management;

namespace しすてむ解析くん {
    /// <summary>
    /// One memory module as read from Win32_PhysicalMemory; missing values become "Unknown" or "".
    /// </summary>
    public struct phyMemory {
        string _Bank;
        string _Capacity;
        string _Speed;
        string _PartNumber;
        string _MemoryType;
        string _Manufacture;

        public string Bank { get => _Bank; set => _Bank = value; }
        public string Capacity { get => _Capacity; set => _Capacity = value; }
        public string Speed { get => _Speed; set => _Speed = value; }
        public string PartNumber { get => _PartNumber; set => _PartNumber = value; }
        public string MemoryType { get => _MemoryType; set => _MemoryType = value; }
        public string Manufacture { get => _Manufacture; set => _Manufacture = value; }
    }

    public class getPhyMemory {
        ManagementObjectCollection queryCollection;
        int intDriveCount;
        string strSearchString = "Select * From Win32_PhysicalMemory";

        public getPhyMemory() {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(strSearchString);
            queryCollection = searcher.Get();
            searcher.Dispose();

            intDriveCount = queryCollection.Count;
        }

        // BankLabel
        // Capacity
        // Speed
        // PartNumber
        // MemoryType
        // Manufacture

        public phyMemory[] getPhyMemory_PhyMemory() {
            // One slot per returned module; every object is written, so no trimming is needed.
            phyMemory[] HDDtable = new phyMemory[intDriveCount];

            string str1, str2, str3, str4, str5, str6;
            int intH = 0;

            foreach (ManagementObject m in queryCollection) {
                str1 = m["BankLabel"] != null ? m["BankLabel"].ToString() : "";
                // Falls back to Tag when BankLabel is empty so each row still has an identifier.
                if (str1 == "") str1 = m["Tag"] != null ? m["Tag"].ToString() : "";

                // Capacity is kept as the raw byte count string; "Unknown" appears when WMI gives
                // no value.
                str2 = m["Capacity"] != null ? m["Capacity"].ToString() : "Unknown";
                str3 = m["Speed"] != null ? m["Speed"].ToString() : "Unknown";
                str4 = m["PartNumber"] != null ? m["PartNumber"].ToString() : "";
                if (str4 == "") str4 = "Unknown";
                str5 = m["MemoryType"] != null ? m["MemoryType"].ToString() : "";
                str6 = m["Manufacturer"] != null ? m["Manufacturer"].ToString() : "";
                if (str6 == "") str6 = "Unknown";

                HDDtable[intH].Bank = str1;
                HDDtable[intH].Capacity = str2;
                HDDtable[intH].Speed = str3;
                HDDtable[intH].PartNumber = str4;
                HDDtable[intH].MemoryType = getMemoryTypeName(str5);
                HDDtable[intH].Manufacture = str6;

                intH++;
            }

            return HDDtable;
        }

        /// <summary>
        /// Maps the numeric MemoryType code to a name; codes not listed here, including 0, show as
        /// "Unknown".
        /// </summary>
        private string getMemoryTypeName(string MemoryType) {
            string strRet = "Unknown";
            if (MemoryType == "" || MemoryType == null) return strRet;

            switch (MemoryType) {
                case "17":
                    strRet = "SDRAM";
                    break;
                case "19":
                    strRet = "RDRAM";
                    break;
                case "20":
                    strRet = "DDR";
                    break;
                case "21":
                    strRet = "DDR2";
                    break;
                default:
                    break;

            }
            return strRet;

        }

    }
}
