/*
 * Runs one WMI query on Win32_LogicalDisk in the constructor and keeps the result; every other
 * method enumerates that stored result again instead of querying anew. getDriveData_driveData
 * turns each disk record into a driveData struct of display strings, with sizes in megabytes, and
 * replaces an empty volume name with the label DriveInfo reports. The other public methods return
 * size, free space or serial number as raw byte strings, either for every disk in query order or
 * for one DeviceID such as "C:". The C: helpers convert those strings to megabytes. Every array is
 * sized by the record count taken at construction.
 */
using System;
using System.IO;
using System.Management;

namespace しすてむ解析くん
{
    /// <summary>
    /// DriveData構造体
    /// </summary>
    public struct driveData
    {
        /// <summary>
        /// ドライブレター
        /// </summary>
        string drive;
        /// <summary>
        /// ドライブ名称
        /// </summary>
        string name;
        /// <summary>
        /// ドライブ種類
        /// </summary>
        string type;
        /// <summary>
        /// ファイルシステム
        /// </summary>
        string format;
        /// <summary>
        /// トータル容量
        /// </summary>
        string total;
        /// <summary>
        /// 空き容量
        /// </summary>
        string ava;
        /// <summary>
        /// 使用済み容量
        /// </summary>
        string used;

        /// <summary>
        /// ドライブレター
        /// </summary>
        public string Drive { get => drive; set => drive = value; }
        /// <summary>
        /// ドライブ名称
        /// </summary>
        public string Name { get => name; set => name = value; }
        /// <summary>
        /// ドライブ種別
        /// </summary>
        public string Type { get => type; set => type = value; }
        /// <summary>
        /// ファイルシステム
        /// </summary>
        public string Format { get => format; set => format = value; }
        /// <summary>
        /// トータル容量
        /// </summary>
        public string Total { get => total; set => total = value; }
        /// <summary>
        /// 空き容量
        /// </summary>
        public string Ava { get => ava; set => ava = value; }
        /// <summary>
        /// 使用済み容量
        /// </summary>
        public string Used { get => used; set => used = value; }
    }

    /// <summary>
    /// WMIを使用し、Storege情報を取得する
    /// </summary>
    public class getStarge
    {
        #region プロパティ定義
        /// <summary>
        /// ドライブ情報を取得するクエリコレクション
        /// </summary>
        ManagementObjectCollection queryCollection;
        /// <summary>
        /// ドライブ数
        /// </summary>
        int intDriveCount;
        /// <summary>
        /// 検索用のクエリ文字列
        /// </summary>
        string strSearchString = "Select * From Win32_LogicalDisk";
        #endregion

        #region メソッド定義
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public getStarge()
        {
            // With no explicit scope, the searcher uses the default WMI namespace, which is where
            // Win32_LogicalDisk lives.
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(strSearchString);
            queryCollection = searcher.Get();
            searcher.Dispose();

            // The count is fixed here and sizes every array built later. Each method below writes
            // one slot per enumerated record.
            intDriveCount = queryCollection.Count;
        }
        /// <summary>
        /// Driveデータ配列を取得する
        /// </summary>
        /// <returns></returns>
        public driveData[] getDriveData_driveData()
        {
            // Slots start as default structs whose strings are null until filled. They are filled
            // in the order in which the query returned the disks.
            driveData[] arrDriveData = new driveData[intDriveCount];
            string strLetter, strName, strType, strFile, strSize, strFree, strUse;
            int i = 0;

            foreach(ManagementObject record in queryCollection)
            {
                strLetter = record["DeviceID"] != null ? record["DeviceID"].ToString() : "";
                strName = record["VolumeName"] != null ? record["VolumeName"].ToString() : "";
                strType = record["Description"] != null ? record["Description"].ToString() : "";
                strFile = record["FileSystem"] != null ? record["FileSystem"].ToString() : "";
                // Bytes become megabytes through two integer divisions that drop remainders:
                // 500107862016 bytes give 476940.
                strSize = record["Size"] != null ? (long.Parse(record["Size"].ToString()) / 1024 / 1024).ToString() : "";
                strFree = record["FreeSpace"] != null ? (long.Parse(record["FreeSpace"].ToString()) / 1024 / 1024).ToString() : "";
                // Used space is the difference of the already truncated megabyte strings, so it
                // can differ by one from a figure worked out in bytes. It stays empty when either
                // size is missing.
                strUse = ((record["Size"] != null) && (record["FreeSpace"] != null)) ? (long.Parse(strSize) - long.Parse(strFree)).ToString() : "";
                // An empty VolumeName falls back to DriveInfo, which yields an empty label for a
                // drive that is not ready.
                if (strName == "") strName = getVolumeLabel_DriveInfo(strLetter);

                arrDriveData[i].Drive = strLetter;
                arrDriveData[i].Name = strName;
                arrDriveData[i].Type = strType;
                arrDriveData[i].Format = strFile;
                arrDriveData[i].Total = strSize;
                arrDriveData[i].Ava = strFree;
                arrDriveData[i].Used = strUse;
                i++;
            }
            return arrDriveData;
        }
        /// <summary>
        /// すべてのドライブ名称の配列を返す
        /// </summary>
        /// <returns></returns>
        private string[] getDrive_Names()
        {
            string[] arrDrive = new string[intDriveCount];
            int i = 0;
            foreach (ManagementObject record in queryCollection)
            {
                // Returns DeviceIDs in query order, with an empty string wherever a record has
                // none.
                arrDrive[i++] = record["DeviceID"] == null ? "" : record["DeviceID"].ToString();
            }
            return arrDrive;
        }
        /// <summary>
        /// C:ドライブのtotal容量をバイト単位で取得
        /// </summary>
        /// <returns></returns>
        public string getDrive_C_Total_byte()
        {
            // Looks up only the logical disk whose DeviceID is exactly "C:". The result is empty
            // when there is no such disk or its Size is missing.
            return getDrive_Total_byte("C:");
        }
        /// <summary>
        /// すべてのドライブのバイト単位の容量をstring型で取得
        /// </summary>
        /// <returns></returns>
        public string[] getDrive_Total_byte()
        {
            string[] arrStr = new string[intDriveCount];
            int i = 0;
            foreach (ManagementObject disk in queryCollection)
            {
                // Values stay in bytes and in query order, so they line up by index with the other
                // per-disk arrays.
                arrStr[i++] = disk["Size"] == null ? "" : disk["Size"].ToString();
            }
            return arrStr;
        }
        /// <summary>
        /// そのドライブのバイト単位の容量をstring型で取得
        /// </summary>
        /// <returns></returns>
        public string getDrive_Total_byte(string strDrive)
        {
            string strStr = "";
            // Every record is checked and the loop never exits early, so if two records matched,
            // the last one would win. With no match, the result stays an empty string.
            foreach (ManagementObject disk in queryCollection)
            {
                if (disk["DeviceID"].ToString() == strDrive)
                {
                    strStr = disk["Size"] == null ? "" : disk["Size"].ToString();
                }
            }
            return strStr;
        }
        /// <summary>
        /// C:ドライブのtotal容量をメガバイト単位で取得
        /// </summary>
        /// <returns></returns>
        public string getDrive_C_Total_MB()
        {
            // An empty byte string from the lookup makes long.Parse throw FormatException. This
            // method therefore relies on C: existing and reporting a size.
            return (long.Parse(getDrive_C_Total_byte()) / 1024 / 1024).ToString();
        }
        /// <summary>
        /// C:ドライブの空き容量をバイト単位で取得
        /// </summary>
        /// <returns></returns>
        public string getDrive_C_Free_byte()
        {
            return getDrive_Free_byte("C:");
        }
        /// <summary>
        /// すべてのドライブのバイト単位の空き容量をstring型で取得
        /// </summary>
        /// <returns></returns>
        public string[] getDrive_Free_byte()
        {
            string[] arrStr = new string[intDriveCount];
            int i = 0;
            foreach (ManagementObject disk in queryCollection)
            {
                arrStr[i++] = disk["FreeSpace"] == null ? "" : disk["FreeSpace"].ToString();
            }
            return arrStr;
        }
        /// <summary>
        /// そのドライブのバイト単位の空き容量をstring型で取得
        /// </summary>
        /// <returns></returns>
        public string getDrive_Free_byte(string strDrive)
        {
            string strStr = "";
            foreach (ManagementObject disk in queryCollection)
            {
                if (disk["DeviceID"].ToString() == strDrive)
                {
                    strStr = disk["FreeSpace"] == null ? "" : disk["FreeSpace"].ToString();
                }
            }
            return strStr;
        }
        /// <summary>
        /// C:ドライブの空き容量をメガバイト単位で取得
        /// </summary>
        /// <returns></returns>
        public string getDrive_C_Free_MB()
        {
            // Follows the same path as the total: the byte string is parsed and divided twice by
            // 1024, and an empty result throws FormatException.
            return (long.Parse(getDrive_C_Free_byte()) / 1024 / 1024).ToString();
        }
        /// <summary>
        /// C:ドライブの使用済み容量をメガバイト単位で取得
        /// </summary>
        /// <returns></returns>
        public string getDrive_C_Use_MB()
        {
            // Subtracts megabyte values that were each truncated on their own: a total of 476940
            // and 200000 free give 276940.
            return (long.Parse(getDrive_C_Total_MB()) - long.Parse(getDrive_C_Free_MB())).ToString();
        }
        /// <summary>
        /// ボリュームシリアル番号を取得する
        /// </summary>
        /// <returns></returns>
        public string getDrive_VolumeSerialNo(string strDrive)
        {
            string strStr = "";
            foreach (ManagementObject disk in queryCollection)
            {
                if (disk["DeviceID"].ToString() == strDrive)
                {
                    // Returns the serial as WMI's text, or an empty string when the disk is not
                    // found or has no serial.
                    strStr = disk["VolumeSerialNumber"] == null ? "" : disk["VolumeSerialNumber"].ToString();
                }
            }
            return strStr;
        }
        /// <summary>
        /// ドライブのボリュームラベルを取得
        /// </summary>
        /// <returns></returns>
        private string getVolumeLabel_DriveInfo(string strDrive)
        {
            string strStr = "";
            // The colon is stripped, turning "D:" into "D", a form DriveInfo accepts as a drive
            // name.
            strDrive = strDrive.Replace(":", "");

            DriveInfo dInfo = new DriveInfo(strDrive);
            // Reading the label of a drive that is not ready throws an exception, so readiness is
            // checked first. A drive that is not ready leaves the label empty.
            if (dInfo.IsReady)
            {
                if (dInfo.VolumeLabel != null) strStr = dInfo.VolumeLabel.Trim();
            }
            return strStr;
        }
        #endregion
    }
}
