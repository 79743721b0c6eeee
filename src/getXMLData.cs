/*
 * Builds one XML text, rooted at <data>, from the collector objects held by a Form2, section by
 * section, while posting progress messages to a bustagForm. Scalar values go through addElement,
 * and arrays go through addElement_Array, which chooses the record type to cast to from the
 * element name. Both escape their text with SecurityElement.Escape. Apart from the form's
 * collectors, the only other reads are the Minidump folder listing and the system drive letter.
 * Application.DoEvents runs between most records so the window keeps processing messages during
 * long loops, and the finished text is returned as a string.
 */
using System;
using System.Security;
using System.Windows.Forms;
namespace しすてむ解析くん
{
    /// <summary>
    /// Holds no state; every method works only from its arguments.
    /// </summary>
    class getXMLData
    {
        public getXMLData()
        {
        }

        /// <summary>
        /// The order of the calls below fixes the layout of the output. The progress text changes
        /// before each group of sections.
        /// </summary>
        public string getXMLData_string(Form2 fm, bustagForm bfm)
        {
            string xml = "<data>";
            bfm.setMessage("基本情報送信データを作成中...");
            xml = xml + addElement(fm.GOS.getOSName(), "OSname");
            xml = xml + addElement(fm.GOS.getOSSP(), "OSSP");
            xml = xml + addElement(fm.GOS.getOSArch(), "OSBit");
            xml = xml + addElement(fm.GOS.getOSLanguage(), "OSLanguage");
            xml = xml + addElement(fm.GOS.getOSBuildNumber(), "OSBuild");
            xml = xml + addElement(fm.GOS.getOSVersion(), "OSVersion");
            xml = xml + addElement(fm.GBI.getSerialNumber(), "SerialNumber");
            xml = xml + addElement(fm.GMO.getManufacturerName(), "Manufacturer");
            xml = xml + addElement(fm.GMO.getModelName(), "ModelName");
            xml = xml + addElement(fm.GCS.getCPUName(), "CPUName");
            xml = xml + addElement(fm.GCS.getCPUCurrentClockSpeed(), "CPUCurrentClock");
            xml = xml + addElement(fm.GCS.getCPUMaxClockSpeed(), "CPUMaxClock");
            xml = xml + addElement(fm.GCS.getCPUL2CacheSize(), "CPUL2Cache");
            xml = xml + addElement(fm.GCS.getCPUL3CacheSize(), "CPUL3Cache");
            xml = xml + addElement(fm.GCS.getCPUNumberOfCores(), "CPUCore");
            xml = xml + addElement(fm.GCS.getCPUNumberOfLogicalProcessors(), "CPUThread");
            // Environment variables are written as Name and Data pairs by the EnvironmentValueList
            // case.
            xml = xml + addElement_Array(fm.GEV.getENVList(), "EnvironmentValueList");
            bfm.setMessage("メモリ情報送信データを作成中...");
            xml = xml + addElement(fm.GME.getPhy_Memory_KB(), "RAMall");
            xml = xml + addElement(fm.GME.getAva_Memory_KB(), "RAMava");
            xml = xml + addElement(fm.GME.getUse_Memory_KB(), "RAMuse");
            xml = xml + addElement_Array(fm.GPM.getPhyMemory_PhyMemory(), "phyMemoryList");
            // Minidumpの情報取得
            string pathAppData = fm.GEV.getEnvironment("windir") + @"\Minidump";
            // Lists the .dmp files under %windir%\Minidump. The listing comes back in the same
            // regKey shape as the startup entries.
            getFiles gf = new getFiles(pathAppData, "*.dmp");
            xml = xml + addElement_Array(gf.getFiles_regkey(), "MiniDumpList");
            bfm.setMessage("ハードディスク情報送信データを作成中...");
            // システムドライブのレター
            string strSysDrive = fm.GEV.getDriveNameFromPath();
            xml = xml + addElement(strSysDrive, "SystemDrive");
            // The drive letter gets a colon appended to match Win32_LogicalDisk DeviceIDs such as
            // "C:", which the getStarge lookups compare exactly.
            xml = xml + addElement(fm.GST.getDrive_VolumeSerialNo(strSysDrive + ":"), "VolumeSerialNo");
            xml = xml + addElement(fm.GST.getDrive_Total_byte(strSysDrive + ":"), "HDDall");
            xml = xml + addElement(fm.GST.getDrive_Free_byte(strSysDrive + ":"), "HDDava");
            // Used bytes are total minus free, both in bytes, without the megabyte truncation that
            // DriveList uses. An empty lookup result makes long.Parse throw FormatException, which
            // stops the whole build.
            xml = xml + addElement((long.Parse(fm.GST.getDrive_Total_byte(strSysDrive + ":")) - long.Parse(fm.GST.getDrive_Free_byte(strSysDrive + ":"))).ToString(), "HDDuse");
            xml = xml + addElement_Array(fm.GHS.getDriveData_driveData(), "HDDList");
            // A null SMART array from a WMI failure yields an empty <SMARTList></SMARTList>.
            xml = xml + addElement_Array(fm.GSM.getData_SMARTData(), "SMARTList");
            bfm.setMessage("デバイス情報送信データを作成中...");
            // DriveList comes from the same getStarge object, with sizes already in megabytes.
            xml = xml + addElement_Array(fm.GST.getDriveData_driveData(), "DriveList");
            xml = xml + addElement_Array(fm.GPNP.getPNP_PNPEntry(), "DeviceList");
            bfm.setMessage("インストール済プログラム情報送信データを作成中...");
            xml = xml + addElement_Array(fm.GIP.getInstallPG_regkey(), "InstPGList");
            bfm.setMessage("起動時実行プログラム情報送信データを作成中...");
            xml = xml + addElement_Array(fm.GSU.getStartup_regkey(), "startupPGList");
            bfm.setMessage("現在実行中プログラム情報送信データを作成中...");
            xml = xml + addElement_Array(fm.GPR.getProcessNow_execPro(), "execPGList");
            bfm.setMessage("アプリログ送信データを作成中...");
            xml = xml + addElement_Array(fm.GELA.getLog_eveLog(), "appLogList");
            bfm.setMessage("システムログ送信データを作成中...");
            xml = xml + addElement_Array(fm.GELS.getLog_eveLog(), "sysLogList");
            xml = xml + "</data>";

            return xml;

        }

        public string addElement(string strValue, string strElement)
        {
            // A null value becomes an empty element rather than being left out, so every scalar
            // tag appears exactly once.
            if (strValue == null) strValue = "";
            // Element names are written without escaping, so they must already be valid XML names;
            // only the value is escaped.
            return "<" + strElement + ">" + escapeText(strValue) + "</" + strElement + ">";
        }

        private static string escapeText(object objValue)
        {
            // Convert.ToString turns null into an empty string and numbers into text. Escape
            // replaces <, >, &, " and ' with entities, so "a<b" becomes "a&lt;b". The ?? fallback
            // covers a null result from Escape.
            return SecurityElement.Escape(Convert.ToString(objValue)) ?? "";
        }

        private string addElement_Array(Object objValue, string strElement)
        {
            string xml = "<" + strElement + ">";
            // A null array still produces the opening and closing tags, so the element is present
            // but empty.
            if (objValue == null)
            {
                xml = xml + "</" + strElement + ">";
                return (xml);
            }
            // The element name alone decides the cast. Passing an array of another type under a
            // listed name throws InvalidCastException, and a name that is not listed gives an
            // empty element.
            switch (strElement)
            {
                case "EnvironmentValueList":
                    // Each record adds its child elements directly under the list element, with no
                    // wrapper per record. Readers must group them by position, with each Name
                    // followed by its Data.
                    foreach (EnvValue envdata in (EnvValue[])objValue)
                    {
                        xml = xml + "<Name>" + escapeText(envdata.EnvName) + "</Name>";
                        xml = xml + "<Data>" + escapeText(envdata.Data) + "</Data>";
                        // Lets the message loop run between records so the progress form stays
                        // responsive during long lists.
                        Application.DoEvents();
                    }
                    break;
                case "phyMemoryList":
                    foreach (phyMemory phmem in (phyMemory[])objValue)
                    {
                        xml = xml + "<Bank>" + escapeText(phmem.Bank) + "</Bank>";
                        xml = xml + "<Capacity>" + escapeText(phmem.Capacity) + "</Capacity>";
                        xml = xml + "<Speed>" + escapeText(phmem.Speed) + "</Speed>";
                        xml = xml + "<PartNumber>" + escapeText(phmem.PartNumber) + "</PartNumber>";
                        xml = xml + "<MemoryType>" + escapeText(phmem.MemoryType) + "</MemoryType>";
                        xml = xml + "<Manufacture>" + escapeText(phmem.Manufacture) + "</Manufacture>";
                        Application.DoEvents();
                    }
                    break;
                case "MiniDumpList":
                    foreach (regKey reg in (regKey[])objValue)
                    {
                        xml = xml + "<Name>" + escapeText(reg.Name) + "</Name>";
                        xml = xml + "<Data>" + escapeText(reg.Data) + "</Data>";
                        Application.DoEvents();
                    }
                    break;
                case "HDDList":
                    foreach (HDDdata hdddata in (HDDdata[])objValue)
                    {
                        xml = xml + "<DeviceID>" + escapeText(hdddata.DeviceID) + "</DeviceID>";
                        xml = xml + "<Model>" + escapeText(hdddata.Model) + "</Model>";
                        xml = xml + "<Connect>" + escapeText(hdddata.Connect) + "</Connect>";
                        xml = xml + "<Partition>" + escapeText(hdddata.Partition) + "</Partition>";
                        xml = xml + "<Size>" + escapeText(hdddata.Size) + "</Size>";
                        Application.DoEvents();
                    }
                    break;
                case "SMARTList":
                    foreach (SMARTData smart in (SMARTData[])objValue)
                    {
                        xml = xml + "<Id>" + escapeText(smart.Id) + "</Id>";
                        xml = xml + "<Name>" + escapeText(smart.Name) + "</Name>";
                        xml = xml + "<Value>" + escapeText(smart.Value) + "</Value>";
                        xml = xml + "<RawValue>" + escapeText(smart.RawValue) + "</RawValue>";
                        xml = xml + "<StrageName>" + escapeText(smart.StrageName) + "</StrageName>";
                        Application.DoEvents();
                    }
                    break;
                case "DriveList":
                    // Fields arrive as strings already formatted by getStarge, with sizes in
                    // megabytes and empty strings for missing values.
                    foreach (driveData drivedata in (driveData[])objValue)
                    {
                        xml = xml + "<Drive>" + escapeText(drivedata.Drive) + "</Drive>";
                        xml = xml + "<Name>" + escapeText(drivedata.Name) + "</Name>";
                        xml = xml + "<Type>" + escapeText(drivedata.Type) + "</Type>";
                        xml = xml + "<Format>" + escapeText(drivedata.Format) + "</Format>";
                        xml = xml + "<Total>" + escapeText(drivedata.Total) + "</Total>";
                        xml = xml + "<Ava>" + escapeText(drivedata.Ava) + "</Ava>";
                        xml = xml + "<Used>" + escapeText(drivedata.Used) + "</Used>";
                    }
                    break;
                case "DeviceList":
                    foreach (PNPEntry pnpdata in (PNPEntry[])objValue)
                    {
                        xml = xml + "<Caption>" + escapeText(pnpdata.Caption) + "</Caption>";
                        xml = xml + "<Err>" + escapeText(pnpdata.Err) + "</Err>";
                        xml = xml + "<Guid>" + escapeText(pnpdata.ClassGuid) + "</Guid>";
                        xml = xml + "<DeviceID>" + escapeText(pnpdata.DeviceID) + "</DeviceID>";
                        Application.DoEvents();
                    }
                    break;
                case "InstPGList":
                    foreach (InstPG instdata in (InstPG[])objValue)
                    {
                        xml = xml + "<PGName>" + escapeText(instdata.PGName) + "</PGName>";
                        xml = xml + "<Location>" + escapeText(instdata.InstallLocation) + "</Location>";
                        xml = xml + "<Source>" + escapeText(instdata.InstallSource) + "</Source>";
                        xml = xml + "<Date>" + escapeText(instdata.InstallDate) + "</Date>";
                        Application.DoEvents();
                    }
                    break;
                case "startupPGList":
                    foreach (regKey reg in (regKey[])objValue)
                    {
                        xml = xml + "<Name>" + escapeText(reg.Name) + "</Name>";
                        xml = xml + "<Data>" + escapeText(reg.Data) + "</Data>";
                        Application.DoEvents();
                    }
                    break;
                case "execPGList":
                    foreach (execProgram expdata in (execProgram[])objValue)
                    {
                        xml = xml + "<Name>" + escapeText(expdata.Name) + "</Name>";
                        xml = xml + "<ProcessId>" + escapeText(expdata.ProcessId) + "</ProcessId>";
                        xml = xml + "<useTime>" + escapeText(expdata.useTime) + "</useTime>";
                        xml = xml + "<WorkingSet>" + escapeText(expdata.WorkingSet) + "</WorkingSet>";
                        xml = xml + "<ExePath>" + escapeText(expdata.ExecutablePath) + "</ExePath>";
                        Application.DoEvents();
                    }
                    break;
                case "appLogList":
                // Application and system logs share one layout and one record limit.
                case "sysLogList":
                    Int32 Num = 0;
                    foreach (eveLog evedata in (eveLog[])objValue)
                    {
                        xml = xml + "<Time>" + escapeText(evedata.Time) + "</Time>";
                        xml = xml + "<EType>" + escapeText(evedata.EntryType) + "</EType>";
                        xml = xml + "<Cat>" + escapeText(evedata.Category) + "</Cat>";
                        xml = xml + "<InId>" + escapeText(evedata.InstanceId) + "</InId>";
                        xml = xml + "<Src>" + escapeText(evedata.Source) + "</Src>";
                        // Messages longer than 256 characters are cut to their first 256; shorter
                        // ones pass through unchanged.
                        xml = xml + "<Mes>" + escapeText(evedata.Message.Length > 256 ? evedata.Message.Substring(0, 256) : evedata.Message) + "</Mes>";
                        Application.DoEvents();
                        // The counter is compared before it is incremented, and only after the
                        // record has been appended. Records 1 to 5001 see 0 to 5000, and record
                        // 5002 sees 5001, so at most 5002 records are written per log.
                        if (Num++ > 5000)
                        {
                            // Leaves only the foreach; the break that follows still ends the
                            // switch case.
                            break;
                        }
                    }
                    break;
                    
            }
            xml = xml + "</" + strElement + ">";
            return xml;
        }
    }
}
