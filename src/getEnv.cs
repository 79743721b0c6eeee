using System;
using System.Collections;

namespace しすてむ解析くん {
    /// <summary>
    /// One environment variable as a name and its value.
    /// </summary>
    public struct EnvValue {
        string _EnvName;
        string _Data;

        public string EnvName { get => _EnvName; set => _EnvName = value; }
        public string Data { get => _Data; set => _Data = value; }
    }

    public class getEnv {

        public EnvValue[] getENVList() {
            IDictionary envs = Environment.GetEnvironmentVariables();
            EnvValue[] envValues = new EnvValue[envs.Count];
            int i = 0;
            foreach (DictionaryEntry env in envs) {
                envValues[i].EnvName = env.Key.ToString();
                envValues[i].Data = env.Value == null ? "" : env.Value.ToString();
                i++;
            }
            return envValues;
        }

        /// <summary>
        /// An unset variable gives "".
        /// </summary>
        public string getEnvironment(string strName) {
            string strRet = Environment.GetEnvironmentVariable(strName);
            return strRet == null ? "" : strRet;
        }

        /// <summary>
        /// The drive letter of the Windows folder without its colon, e.g. "C" for "C:\Windows";
        /// "" when windir is unset or has no drive.
        /// </summary>
        public string getDriveNameFromPath() {
            string strPath = getEnvironment("windir");
            return (strPath.Length > 1 && strPath[1] == ':') ? strPath.Substring(0, 1) : "";
        }
    }
}
