/*
 * Reads the WMI class MSStorageDriver_FailurePredictData from root\WMI once, in the constructor,
 * and unpacks each drive's VendorSpecific byte array into one flat SMARTData array that
 * getData_SMARTData hands back. The constructor first sizes that array with CountSMARTDataAll. It
 * then walks the same query result again, finds each drive's first entry with getStartSMARTpoint
 * and reads fixed 12-byte entries one after another. For each entry, Id2Name, getValue and
 * getRawValue turn the bytes into strings. A ManagementException leaves the array null.
 */
using System.Management;


namespace しすてむ解析くん
{
    /// <summary>
    /// SMARTから取得してSMARTDataに入れるクラス
    /// </summary>
    public class getSMART
    {
        #region プロパティの宣言
        /// <summary> WMIから取得したSMARTの情報集合 </summary>
        private ManagementObjectCollection queryCollection;
        /// <summary> WMIから取得し、SMARTDataに格納した情報集合 </summary>
        private SMARTData[] SMARTdata = null;
        /// <summary> 生データを扱うときのデータ集合 </summary>
        private int SMARTBYTE = 12;
        /// <summary> 数値情報の開始位置特定用の定数 </summary>
        private string STARTPOINTDATA = "1";
        #endregion

        #region メソッドの宣言
        #region【コンストラクタクラス】
        /// <summary>
        /// SMARTから取得してSMARTDataに入れるクラス
        /// </summary>
        public getSMART()
        {
            // SMART情報の取得

            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(@"root\WMI", "SELECT * FROM MSStorageDriver_FailurePredictData");
                queryCollection = searcher.Get();
                searcher.Dispose();
                // ptr is the byte offset into the current drive's array. loop is the next free
                // slot in SMARTdata and is not reset between drives, so the entries of all drives
                // sit back to back in one array.
                int ptr = 0;
                int loop = 0;
                // This is the sizing pass. The total over every drive must be known before the
                // array is created, because the fill loop below writes entries by index.
                int SmartCount = CountSMARTDataAll(queryCollection);
                SMARTdata = new SMARTData[SmartCount];

                foreach (ManagementObject rec in queryCollection)
                {
                    byte[] rawData = (byte[])rec["VendorSpecific"];
                    if (rawData == null)
                    {
                        // A drive without data adds no entries, as CountSMARTDataAll left it out.
                        continue;
                    }
                    else
                    {
                        // info.Dataに入れた数値の数を数えて入力回数を確定
                        SmartCount = loop + CountSMARTData(rawData);

                        // 数値入力開始位置の取得
                        ptr = getStartSMARTpoint(rawData);
                        // SmartCount now marks the end index for this drive. If the first drive
                        // has 3 entries and the second has 4, the first pass fills slots 0 to 2,
                        // and the second starts with loop at 3 and fills slots 3 to 6.
                        for (; loop <= SmartCount - 1; loop++)
                        {
                            // The id is the first byte of the 12-byte entry, kept as decimal text
                            // such as "194". Id2Name and getValue both switch on this text form.
                            SMARTdata[loop].Id = rawData[ptr].ToString();
                            SMARTdata[loop].Name = Id2Name(rawData[ptr].ToString());
                            SMARTdata[loop].Value = getValue(ptr, rawData);
                            SMARTdata[loop].RawValue = getRawValue(ptr, rawData);
                            // Every entry of one drive carries the same instance name, or an empty
                            // string when WMI supplies none.
                            SMARTdata[loop].StrageName = rec["InstanceName"] == null ? "" : rec["InstanceName"].ToString();
                            // Entries are read as consecutive 12-byte blocks from the start point.
                            // CountSMARTData uses the same stride, so both passes agree on where
                            // each entry begins.
                            ptr += SMARTBYTE;
                        }
                    }
                }
            }
            catch (ManagementException)
            {

                // On a WMI failure the whole array is dropped, so callers receive null rather than
                // a partial list. getXMLData then writes an empty SMARTList element.
                SMARTdata = null;
            }
        }
        #endregion

        #region【データ取得クラス】
        /// <summary>
        /// 確定したSMARTDataのデータを返すクラス
        /// </summary>
        /// <returns></returns>
        public SMARTData[] getData_SMARTData()
        {
            // Returns the array built by the constructor, or null after a WMI failure; no new
            // query is made.
            return SMARTdata;
        }
        #endregion

        #region【すべてのSTARTデータの数を数えるクラス】
        /// <summary>
        /// すべてのSTARTデータの数を数えるクラス
        /// </summary>
        /// <param name="queryCollection">ManagementObjectのコレクション</param>
        /// <returns></returns>
        private int CountSMARTDataAll(ManagementObjectCollection queryCollection)
        {
            int SmartCountAll = 0;

            // Drives without VendorSpecific data add nothing, just as the constructor skips them,
            // so the total matches the number of slots the fill pass writes.
            foreach (ManagementObject rec in queryCollection)
            {
                byte[] rawData = (byte[])rec["VendorSpecific"];
                if (rawData != null)
                {
                    SmartCountAll += CountSMARTData(rawData);
                }
            }
            return SmartCountAll;
        }
        #endregion

        #region【数値入力回数を数えるメソッドを宣言】
        /// <summary>
        /// SMARTDataの数値入力回数を返すクラス
        /// </summary>
        /// <param name="rawData">ハードの生データ</param>
        /// <returns></returns>
        private int CountSMARTData(byte[] rawData)
        {
            int SmartCount = 0;
            // Counting starts at the first byte equal to 1. When no such byte exists, the start
            // equals rawData.Length, the loop never runs and the count is 0.
            int ptr = getStartSMARTpoint(rawData);
            int pre = 0;
            while (ptr < rawData.Length)
            {

                // An entry counts only if its id byte is greater than the largest id seen so far,
                // so zero-filled or lower-numbered blocks are passed over: ids 1, 3, 5, 0, 0 give
                // a count of 3.
                if (rawData[ptr] > pre)
                {
                    SmartCount++;
                    pre = rawData[ptr];
                }

                ptr += SMARTBYTE;
            }
            return SmartCount;
        }
        #endregion

        #region【数値入力開始位置を返すクラス】
        /// <summary>
        /// 数値入力開始位置を返すクラス
        /// </summary>
        /// <param name="rawData"></param>
        /// <returns></returns>
        private int getStartSMARTpoint(byte[] rawData)
        {
            int ptr = 0;
            // Scans for the first byte whose value is 1. The loop variable is declared outside the
            // loop so its final value is kept, which is rawData.Length when nothing matches.
            for (ptr = 0; ptr < rawData.Length; ptr++)
            {
                if (rawData[ptr].ToString() == STARTPOINTDATA)
                {
                    break;
                }
            }
            return ptr;
        }
        #endregion

        #region【数値データの数値情報以外の数値の集合を取得するクラス】
        /// <summary>
        /// 数値データの数値情報以外の数値の集合を取得するクラス
        /// </summary>
        /// <param name="ptr">スタート位置</param>
        /// <param name="arr">ハードの生データ</param>
        /// <returns></returns>
        private string getRawValue(int ptr, byte[] arr)
        {
            string rawValue = "";
            // Joins the 11 bytes that follow the id byte, each as decimal text with a space in
            // front. Bytes 16, 0, 100 and so on therefore give " 16 0 100 ...", with a leading
            // space.
            for (int i = 1; i < SMARTBYTE; i++)
            {
                rawValue = rawValue + " " + arr[ptr + i];
            }
            return rawValue;
        }
        #endregion

        #region【数値のIdを名称に変換するクラス】
        /// <summary>
        /// 数値のIdを名称に変換するクラス
        /// </summary>
        /// <param name="Id">数値Id</param>
        /// <returns></returns>
        private string Id2Name(string Id)
        {
            string Name = "";
            // Maps id text to a display name. Ids that are not listed, such as 6 or 11, fall
            // through to the default case and return an empty string.
            switch (Id)
            {
                case "1":
                    Name = "Raw Read Error Rate";
                    break;
                case "2":
                    Name = "Throughput Performance";
                    break;
                case "3":
                    Name = "Spin Up Time";
                    break;
                case "4":
                    Name = "Start/Stop Count";
                    break;
                case "5":
                    Name = "Reallocated Sectors Count";
                    break;
                case "7":
                    Name = "Seek Error Rate";
                    break;
                case "8":
                    Name = "Seek Time Performance";
                    break;
                case "9":
                    Name = "Power On Hours Count";
                    break;
                case "10":
                    Name = "Spin Retry Count";
                    break;
                case "12":
                    Name = "Device Power Cycle Count";
                    break;
                case "13":
                    Name = "Soft Read Error Rate";
                    break;
                case "193":
                    Name = "Load/Unload Cycle Count";
                    break;
                case "194":
                    Name = "Temperature";
                    break;
                case "195":
                    Name = "Hardware ECC recovered";
                    break;
                case "196":
                    Name = "Reallocation Event Count";
                    break;
                case "197":
                    Name = "Current Pending Sector Count";
                    break;
                case "198":
                    Name = "Off-Line Scan Uncorrectable Sector Count";
                    break;
                case "199":
                    Name = "UltraDMA CRC Error Count";
                    break;
                case "220":
                    Name = "Disk Shift";
                    break;
                case "240":
                    Name = "Head Flying Hours";
                    break;
                default:
                    break;
            }
            return Name;
        }

        #endregion

        #region【数値データの数値情報を取得するクラス】
        /// <summary>
        /// 数値データの数値情報を取得するクラス
        /// </summary>
        /// <param name="ptr">スタート位置</param>
        /// <param name="arr">ハードの生データ</param>
        /// <returns></returns>
        private string getValue(int ptr, byte[] arr)
        {
            string Id = arr[ptr].ToString();
            // The value byte sits a fixed distance after the id byte: 5 places for id 194 and 3
            // for every other id. Id 1 is listed separately but uses the same offset of 3.
            int plus = 3;
            switch (Id)
            {
                case "1":
                    plus = 3;
                    break;
                case "194":
                    plus = 5;
                    break;
                default:
                    plus = 3;
                    break;
            }
            
            // The byte is returned as decimal text in the range 0 to 255.
            return arr[ptr + plus].ToString();
        }
        #endregion

        #endregion
    }
}
