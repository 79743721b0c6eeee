/*
 * Collects programs that run at logon from four registry Run keys and from .lnk files in the
 * current user's Startup folder. It merges them into one regKey array sorted by Name and keeps
 * that array from construction onward. Registry keys are read through getRegistry and the folder
 * through getFiles. A null result from any source counts as zero entries. ArrayCopy places each
 * source at an offset equal to the summed lengths of the sources before it, and getStartup_regkey
 * returns the cached result.
 */
using System;
using Microsoft.Win32; // アセンブリ「Microsoft.Win32.Registry.dll」を参照設定
namespace しすてむ解析くん
{
    /// <summary>
    /// スタートアップとスタートアップファイルを含めたStartup情報を
    /// 取得する
    /// </summary>
    public class getStartup
    {
        /// <summary> registryの情報 </summary>
        regKey[] Startup_regKey = null;
        #region コンストラクタ

        /// <summary>
        /// スタートアップとスタートアップファイルを含めたStartup情報を
        /// 取得する
        /// </summary>
        public getStartup()
        {
            // Everything is read once here, so later calls see the state at construction time.
            this.Startup_regKey = this.getStartup_registry_regkey();
        }
        #endregion
        #region 【publicメソッド】regKey型の配列を返す
        /// <summary>
        /// 【publicメソッド】regKey型の配列を返す
        /// </summary>
        /// <returns></returns>
        public regKey[] getStartup_regkey()
        {
            return this.Startup_regKey;
        }
        #endregion
        #region 【内部メソッド】スタートアップのregKey型の配列を取得
        /// <summary>
        /// 【内部メソッド】スタートアップのregKey型の配列を取得
        /// </summary>
        /// <returns></returns>
        private regKey[] getStartup_registry_regkey()
        {
            regKey[] startupPG_HKLM_regKey;
            int startupPG_HKLM_length = 0;
            regKey[] startupPG_HKCU_regKey;
            int startupPG_HKCU_length = 0;
            regKey[] startupPG_HKLMRunOnce_regKey;
            int startupPG_HKLMRunOnce_length = 0;
            regKey[] startupPG_HKLMRunOnceEx_regKey;
            int startupPG_HKLMRunOnceEx_length = 0;
            regKey[] startupFiles_regKey;
            int startupFiles_length = 0;

            // Paths are full key names qualified by hive, with a trailing backslash, and are
            // passed unchanged to getRegistry.
            startupPG_HKLM_regKey = this.getRegistry("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run\\");
            startupPG_HKLM_length = startupPG_HKLM_regKey != null ? startupPG_HKLM_regKey.Length : 0;
            startupPG_HKCU_regKey = this.getRegistry("HKEY_CURRENT_USER\\Software\\Microsoft\\Windows\\CurrentVersion\\Run\\");
            startupPG_HKCU_length = startupPG_HKCU_regKey != null ? startupPG_HKCU_regKey.Length : 0;
            startupPG_HKLMRunOnce_regKey = this.getRegistry("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\RunOnce\\");
            startupPG_HKLMRunOnce_length = startupPG_HKLMRunOnce_regKey != null ? startupPG_HKLMRunOnce_regKey.Length : 0;
            startupPG_HKLMRunOnceEx_regKey = this.getRegistry("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\RunOnceEx\\");
            startupPG_HKLMRunOnceEx_length = startupPG_HKLMRunOnceEx_regKey != null ? startupPG_HKLMRunOnceEx_regKey.Length : 0;
            startupFiles_regKey = this.getStartupFiles();
            startupFiles_length=startupFiles_regKey != null ? startupFiles_regKey.Length : 0;

            // Sized to the sum of all five sources. With 3 HKLM entries, 2 HKCU, no RunOnce, no
            // RunOnceEx and 4 shortcuts, the array holds 9: HKCU lands at index 3 and the
            // shortcuts at 5.
            regKey[] getStartupRegKey = new regKey[startupPG_HKLM_length + startupPG_HKCU_length + startupPG_HKLMRunOnce_length+ startupPG_HKLMRunOnceEx_length+startupFiles_length];
            // Each call returns a fresh copy with the source written in. The result must be
            // reassigned for the sources copied earlier to be kept.
            if (startupPG_HKLM_length > 0) getStartupRegKey = this.ArrayCopy(startupPG_HKLM_regKey, getStartupRegKey, 0, startupPG_HKLM_length);
            if (startupPG_HKCU_length > 0) getStartupRegKey = this.ArrayCopy(startupPG_HKCU_regKey, getStartupRegKey, startupPG_HKLM_length, startupPG_HKCU_length);
            if (startupPG_HKLMRunOnce_length > 0) getStartupRegKey = this.ArrayCopy(startupPG_HKLMRunOnce_regKey, getStartupRegKey, startupPG_HKLM_length + startupPG_HKCU_length, startupPG_HKLMRunOnce_length);
            if (startupPG_HKLMRunOnceEx_length > 0) getStartupRegKey = this.ArrayCopy(startupPG_HKLMRunOnceEx_regKey, getStartupRegKey, startupPG_HKLM_length + startupPG_HKCU_length + startupPG_HKLMRunOnce_length, startupPG_HKLMRunOnceEx_length);
            if (startupFiles_length > 0) getStartupRegKey = this.ArrayCopy(startupFiles_regKey, getStartupRegKey, startupPG_HKLM_length + startupPG_HKCU_length + startupPG_HKLMRunOnce_length + startupPG_HKLMRunOnceEx_length, startupFiles_length);

            // Sorting by Name discards the source order, so entries from different keys and from
            // the folder interleave alphabetically.
            Array.Sort(getStartupRegKey, CompareByName);

            return getStartupRegKey;
        }
        #endregion
        /// <summary>
        /// 【内部メソッド】regKeyの配列でName要素をBy名でソートする
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private int CompareByName(regKey a, regKey b)
        {
            // Starts at -1 and is raised to 0 or 1 from string.CompareTo, which compares by
            // culture. Any negative comparison result is left as -1.
            int Flg = -1;   // 値が小さい時

            // 【a.Name】と【b.Name】が同じ場合
            if (a.Name.CompareTo(b.Name) == 0)
            {
                // ０
                Flg = 0;
            }
            // 【a.Name】が【b.Name】より大きい場合
            if (a.Name.CompareTo(b.Name) > 0)
            {
                // 1
                Flg = 1;
            }
            return Flg;
        }
        #region 【内部メソッド】レジストリからスタートアップ情報を取得
        /// <summary>
        /// 【内部メソッド】レジストリからスタートアップ情報を取得
        /// </summary>
        /// <param name="KEY_WIN">レジストリキー</param>
        /// <returns>スタートアップが登録されている情報</returns>
        private regKey[] getRegistry(string KEY_WIN)
        {
            // Each key is read through its own getRegistry instance.
            getRegistry gr = new getRegistry(KEY_WIN);
            return gr.getRegKey_regKey();
        }
        #endregion
        #region 【内部メソッド】スタートアップファイルからスタートアップファイルを取得
        /// <summary>
        /// 【内部メソッド】スタートアップファイルからスタートアップファイルを取得
        /// </summary>
        /// <returns>スタートアップファイルが登録されているスタートアップフォルダ内情報</returns>
        private regKey[] getStartupFiles()
        {
            regKey[] getGroupFiles;
            getFiles gf;

            // This is the per-user Startup folder; the all-users Startup folder is not read here.
            string strPath = Environment.GetFolderPath(Environment.SpecialFolder.Startup);

            // Only .lnk shortcut files are collected.
            gf = new getFiles(strPath,"*.lnk");
            getGroupFiles = gf.getFiles_regkey();
            return getGroupFiles;
        }
        #endregion
        #region 【内部メソッド】配列をマージする
        /// <summary>
        /// 配列をマージする
        /// </summary>
        /// <param name="arrSource">追加する配列</param>
        /// <param name="arrDestination">もとの配列</param>
        /// <param name="intStartPtr">追加する開始位置</param>
        /// <param name="intCopyNum">加える配列数</param>
        /// <returns>追加した配列</returns>
        private regKey[] ArrayCopy(regKey[] arrSource, regKey[] arrDestination, int intStartPtr, int intCopyNum)
        {
            // The destination is copied first so the caller's array stays unchanged and every
            // source placed earlier carries over.
            regKey[] arrStr = new regKey[arrDestination.Length];
            Array.Copy(arrDestination, arrStr, arrDestination.Length);
            if (arrSource != null)
            {
                // A source whose first entry has no name at all is skipped as a whole; the
                // default value's empty name is copied like any other.
                if (arrSource[0].Name != null)
                {
                    // intCopyNum is the source's own length as passed by the caller, so the whole
                    // source is written starting at intStartPtr.
                    Array.Copy(arrSource, 0, arrStr, intStartPtr, intCopyNum);
                }
            }
            return arrStr;
        }
        #endregion
    }
}
