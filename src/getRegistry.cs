/*
 * Reads values under a registry key given as one path string whose first segment names the hive,
 * for example "HKEY_LOCAL_MACHINE\SOFTWARE\X\". Each public call splits that path, opens the
 * subkey read-only under HKEY_LOCAL_MACHINE or HKEY_CURRENT_USER, reads, and closes the key again,
 * so nothing stays open between calls. getRegKey_regKey returns all name and data pairs, and
 * getRegKey_OnlyValue returns one value as a string.
 */
using System;
using Microsoft.Win32;

namespace しすてむ解析くん {
    public struct regKey {
        string _Name;
        string _Data;

        public string Name { get => _Name; set => _Name = value; }
        public string Data { get => _Data; set => _Data = value; }
    }

    public class getRegistry {
        /// <summary>
        /// Fixed at construction; every read parses it again.
        /// </summary>
        string strKEY_WIN;

        public getRegistry(string KEY_WIN) {
            strKEY_WIN = KEY_WIN;
        }

        private regKey[] getRegistryList() {
            regKey[] regdata = null;
            // Called outside the try, so a path without a backslash throws from here to the
            // caller.
            string type = getKeyType(strKEY_WIN);
            string key = getKey(strKEY_WIN);
            RegistryKey regkey = null;

            try {
                int i;
                string strName, strData;
                switch (type) {
                    case "HKEY_LOCAL_MACHINE":
                        regkey = Registry.LocalMachine.OpenSubKey(key, false);
                        break;
                    case "HKEY_CURRENT_USER":
                        regkey = Registry.CurrentUser.OpenSubKey(key, false);
                        break;
                    // Any other hive leaves regkey null, and the result ends up null.
                    default:
                        break;
                }
                i = 0;

                if (regkey != null) {
                    foreach (string name in regkey.GetValueNames()) {
                        strName = name == null ? "" : name;
                        strData = regkey.GetValue(name) == null ? "" : regkey.GetValue(name).ToString();
                        // A pair is kept when either its name or its data is non-blank. The
                        // default value, whose name is "", is therefore listed only when it has
                        // data.
                        if (strName.Trim().Length != 0 || strData.Trim().Length != 0)
                            i++;
                    }
                }

                // The second pass repeats the same test, so the filled count matches the first. No
                // qualifying value, a missing key or any exception gives null rather than an empty
                // array.
                if (i > 0) {
                    regdata = new regKey[i];
                    i = 0;

                    foreach (var name in regkey.GetValueNames()) {
                        strName = name == null ? "" : name;
                        strData = regkey.GetValue(name) == null ? "" : regkey.GetValue(name).ToString();
                        if (strName.Trim().Length != 0 || strData.Trim().Length != 0) {
                            regdata[i].Name = name == null ? "" : name;
                            regdata[i].Data = regkey.GetValue(name) == null ? "" : regkey.GetValue(name).ToString();
                            i++;
                        }
                    }
                } else {
                    regdata = null;
                }
                regkey.Close();
            } catch (Exception) {
                regdata = null;
            }

            return regdata;
        }

        private string getRegistryValue(string keyName) {
            string strRetValue = "";
            string type = getKeyType(strKEY_WIN);
            string key = getKey(strKEY_WIN);
            RegistryKey regkey = null;
            try {
                switch (type) {
                    case "HKEY_LOCAL_MACHINE":
                        regkey = Registry.LocalMachine.OpenSubKey(key, false);
                        break;
                    case "HKEY_CURRENT_USER":
                        regkey = Registry.CurrentUser.OpenSubKey(key, false);
                        break;
                    default:
                        break;
                }
                // Values of any registry type are converted with ToString. An absent value, a
                // missing key or an unknown hive ends as "".
                strRetValue = regkey.GetValue(keyName) == null ? "" : regkey.GetValue(keyName).ToString();
                regkey.Close();
            } catch (Exception) {
                strRetValue = "";
            }
            return strRetValue;
        }

        /// <summary>
        /// Returns the text before the first backslash; for example, "HKEY_CURRENT_USER\A\B" gives
        /// "HKEY_CURRENT_USER".
        /// </summary>
        private string getKeyType(string KEY_WIN) {
            int i = KEY_WIN.IndexOf(@"\");
            return KEY_WIN.Substring(0, i);
        }

        /// <summary>
        /// Returns everything after the first backslash, "A\B" for the same path. A trailing
        /// backslash is kept.
        /// </summary>
        private string getKey(string KEY_WIN) {
            int i = KEY_WIN.IndexOf(@"\") + 1;
            return KEY_WIN.Substring(i, KEY_WIN.Length - i);
        }

        public regKey[] getRegKey_regKey() {
            return getRegistryList();
        }

        public string getRegKey_OnlyValue(string keyValue) {
            return getRegistryValue(keyValue);
        }

    }
}
