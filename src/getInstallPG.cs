/*
 * Gathers installed programs from the Uninstall keys of HKEY_LOCAL_MACHINE and HKEY_CURRENT_USER.
 * The constructor reads both hives once through getRegistryList, which lists each Uninstall subkey
 * via serachRegistry and reads its values through getRegistry. Only subkeys with a non-empty
 * DisplayName count as programs. The two lists are joined with machine entries first, and
 * getInstallPG_regkey hands out that stored array after sorting it by name.
 */
using System;
using Microsoft.Win32;

namespace しすてむ解析くん {
    public struct InstPG {
        string _PGName;
        string _InstallLocation;
        string _InstallSource;
        string _InstallDate;

        public string PGName { get => _PGName; set => _PGName = value; }
        public string InstallLocation { get => _InstallLocation; set => _InstallLocation = value; }
        public string InstallSource { get => _InstallSource; set => _InstallSource = value; }
        public string InstallDate { get => _InstallDate; set => _InstallDate = value; }
    }

    public class getInstallPG {

        /// <summary>
        /// Filled once by the constructor. Later calls only re-sort this same array in place.
        /// </summary>
        InstPG[] InstallPG_regKey = null;

        public getInstallPG() {
            InstallPG_regKey = getInstallPG_registry_regkey();
        }


        public InstPG[] getInstallPG_regkey() {
            // Sorts in place, so the returned array is the stored one and every caller sees the
            // same ordering.
            Array.Sort(InstallPG_regKey, CompareByName);
            return InstallPG_regKey;
        }

        /// <summary>
        /// Three-way comparison of PGName with CompareTo, giving -1, 0 or 1 for Array.Sort.
        /// </summary>
        private int CompareByName(InstPG x, InstPG y) {
            int comp = -1;
            if (x.PGName.CompareTo(y.PGName) == 0) {
                comp = 0;
            }
            if (x.PGName.CompareTo(y.PGName) > 0) {
                comp = 1;
            }
            return comp;
        }

        private InstPG[] getInstallPG_registry_regkey() {
            InstPG[] HKLM_PGdata, HKCU_PGdata;
            HKLM_PGdata = HKCU_PGdata = null;
            int HKLM_cnt, HKCU_cnt;
            HKLM_cnt = HKCU_cnt = 0;
            InstPG[] PGdata = null;

            // HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall
            HKLM_PGdata = getRegistryList(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\");
            // A null list from getRegistryList counts as zero entries, so the merge below still
            // works when a hive yields nothing.
            HKLM_cnt = HKLM_PGdata == null ? 0 : HKLM_PGdata.Length;

            // HKEY_CURRENT_USER\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall
            HKCU_PGdata = getRegistryList(@"HKEY_CURRENT_USER\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\");
            HKCU_cnt = HKCU_PGdata == null ? 0 : HKCU_PGdata.Length;

            // Duplicates between the hives are kept. For example, 40 machine entries and 3 user
            // entries give 43 slots, with the user entries at indexes 40 to 42.
            PGdata = new InstPG[HKLM_cnt + HKCU_cnt];
            if (HKLM_cnt > 0) Array.Copy(HKLM_PGdata, PGdata, HKLM_cnt);
            if (HKCU_cnt > 0) Array.Copy(HKCU_PGdata, 0, PGdata, HKLM_cnt, HKCU_cnt);

            return PGdata;
        }

        private regKey[] getRegistry(string KEY_WIN) {
            getRegistry gr = new getRegistry(KEY_WIN);
            return gr.getRegKey_regKey();
        }

        private InstPG[] getRegistryList(string KEY_WIN) {
            InstPG[] PGdata = null;
            string strWin;
            string strPara = "DisplayName";
            serachRegistry sr = new serachRegistry();
            string[] strKeyList = sr.getKeyList(KEY_WIN);
            string strDP, strIL, strIS, strID;
            strDP = strIL = strIS = strID = "";
            int PGcnt = 0;

            // This first pass only counts qualifying subkeys so the array can be sized exactly.
            // After the loop, PGdata has PGcnt slots; if strKeyList is empty, PGdata stays null.
            foreach (string strGUID in strKeyList) {
                strWin = KEY_WIN + strGUID + @"\";

                getRegistry gr = new getRegistry(strWin);
                if (gr.getRegKey_OnlyValue(strPara) != "") {
                    PGcnt++;
                }
                PGdata = new InstPG[PGcnt];

            }

            PGcnt = 0;

            // The second pass re-reads each subkey and fills slots in the same order. It must see
            // the same DisplayName results as the first pass, or PGcnt would not match the array
            // length.
            foreach (string strGUID in strKeyList) {
                strWin = KEY_WIN + strGUID + @"\";
                getRegistry gr = new getRegistry(strWin);

                if (gr.getRegKey_OnlyValue(strPara) != "") {
                    strDP = gr.getRegKey_OnlyValue("DisplayName");
                    strIL = gr.getRegKey_OnlyValue("InstallLocation");
                    strIS = gr.getRegKey_OnlyValue("InstallSource");
                    strID = gr.getRegKey_OnlyValue("InstallDate");
                    // Missing values become "", so CompareByName never meets a null name.
                    PGdata[PGcnt].PGName = strDP == null ? "" : strDP;
                    PGdata[PGcnt].InstallLocation = strIL == null ? "" : strIL;
                    PGdata[PGcnt].InstallSource = strIS == null ? "" : strIS;
                    PGdata[PGcnt].InstallDate = strID == null ? "" : strID;
                    PGcnt++;
                }
            }


            return PGdata;
        }
    }
}
