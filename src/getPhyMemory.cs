/*
 * Describes installed memory modules from a Win32_PhysicalMemory WMI query made once in the
 * constructor. getPhyMemory_PhyMemory turns each returned module into a record of strings, fills
 * blanks with "Unknown" or a fallback property, and maps the numeric memory type to a name. Each
 * call builds a new array from the same stored snapshot.
 */
using System.Management;

namespace しすてむ解析くん {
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
        /// <summary>
        /// Count of returned modules. Every module fills one slot, so the result has exactly this
        /// many entries.
        /// </summary>
        int intMemoryCount;
        string strSearchString = "Select * From Win32_PhysicalMemory";

        public getPhyMemory() {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(strSearchString);
            queryCollection = searcher.Get();
            searcher.Dispose();

            intMemoryCount = queryCollection.Count;
        }

        // BankLabel
        // Capacity
        // Speed
        // PartNumber
        // MemoryType
        // Manufacture

        public phyMemory[] getPhyMemory_PhyMemory() {
            phyMemory[] phyMemoryTable = new phyMemory[intMemoryCount];

            string strBank, strCapacity, strSpeed, strPartNumber, strMemoryType, strManufacturer;
            int i = 0;

            foreach (ManagementObject m in queryCollection) {
                strBank = m["BankLabel"] != null ? m["BankLabel"].ToString() : "";
                // A module with no BankLabel falls back to Tag. If both are absent, Bank stays "".
                if (strBank == "") strBank = m["Tag"] != null ? m["Tag"].ToString() : "";

                // Capacity and speed are passed on as WMI reports them, without conversion. Only a
                // missing value becomes "Unknown"; an empty string stays empty.
                strCapacity = m["Capacity"] != null ? m["Capacity"].ToString() : "Unknown";
                strSpeed = m["Speed"] != null ? m["Speed"].ToString() : "Unknown";
                strPartNumber = m["PartNumber"] != null ? m["PartNumber"].ToString() : "";
                // Unlike capacity, part number and manufacturer also turn an empty string into
                // "Unknown".
                if (strPartNumber == "") strPartNumber = "Unknown";
                strMemoryType = m["MemoryType"] != null ? m["MemoryType"].ToString() : "";
                strManufacturer = m["Manufacturer"] != null ? m["Manufacturer"].ToString() : "";
                if (strManufacturer == "") strManufacturer = "Unknown";

                phyMemoryTable[i].Bank = strBank;
                phyMemoryTable[i].Capacity = strCapacity;
                phyMemoryTable[i].Speed = strSpeed;
                phyMemoryTable[i].PartNumber = strPartNumber;
                phyMemoryTable[i].MemoryType = getMemoryTypeName(strMemoryType);
                phyMemoryTable[i].Manufacture = strManufacturer;

                i++;
            }

            return phyMemoryTable;
        }

        /// <summary>
        /// Maps four type codes to names. An empty, null or unlisted code, such as "0", gives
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
