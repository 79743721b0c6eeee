// Stand-in for WMI (System.Management), which Mono cannot query: it answers "Select * From <Class>"
// from the text file that the environment variable WMI_DATA names, read at each Get().
// The file holds instances, each a line "[ClassName]" followed by "Property=Value" lines; a value
// of numbers in braces, "{16 0 1 15}", comes back as byte[], any other value as string.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management {
    public class ManagementException : Exception {
        public ManagementException(string message) : base(message) {
        }
    }

    public class ManagementObject {
        Dictionary<string, object> properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal ManagementObject() {
        }

        internal void setValue(string strName, string strValue) {
            if (Regex.IsMatch(strValue, @"^\{[\d\s]*\}$")) {
                properties[strName] = strValue.Trim('{', '}').Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(strByte => byte.Parse(strByte)).ToArray();
            } else {
                properties[strName] = strValue;
            }
        }

        /// <summary>
        /// The property's value, or null where the instance lacks it.
        /// </summary>
        public object this[string propertyName] {
            get { return properties.TryGetValue(propertyName, out object objValue) ? objValue : null; }
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable {
        List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects) {
            this.objects = objects;
        }

        public int Count {
            get { return objects.Count; }
        }

        public IEnumerator GetEnumerator() {
            return objects.GetEnumerator();
        }

        public void Dispose() {
        }
    }

    public class ManagementObjectSearcher : IDisposable {
        string strQuery;

        public ManagementObjectSearcher(string queryString) {
            strQuery = queryString;
        }

        /// <summary>
        /// The scope (such as root\WMI) is ignored: every class comes from the one file.
        /// </summary>
        public ManagementObjectSearcher(string scope, string queryString) : this(queryString) {
        }

        public ManagementObjectCollection Get() {
            Match match = Regex.Match(strQuery, @"^\s*select\s+\*\s+from\s+(\w+)\s*$", RegexOptions.IgnoreCase);
            if (!match.Success) throw new ManagementException("Invalid query: " + strQuery);
            string strPath = Environment.GetEnvironmentVariable("WMI_DATA");
            if (string.IsNullOrEmpty(strPath) || !File.Exists(strPath)) throw new ManagementException("WMI_DATA names no file");

            List<ManagementObject> objects = new List<ManagementObject>();
            ManagementObject current = null;
            foreach (string strLine in File.ReadAllLines(strPath)) {
                string strTmp = strLine.Trim();
                if (strTmp.StartsWith("[") && strTmp.EndsWith("]")) {
                    // Class names match case-insensitively, as in WMI.
                    bool isWanted = string.Equals(strTmp.Substring(1, strTmp.Length - 2), match.Groups[1].Value, StringComparison.OrdinalIgnoreCase);
                    current = isWanted ? new ManagementObject() : null;
                    if (isWanted) objects.Add(current);
                } else if (current != null && strTmp.Contains("=")) {
                    int i = strTmp.IndexOf('=');
                    current.setValue(strTmp.Substring(0, i).Trim(), strTmp.Substring(i + 1).Trim());
                }
            }
            return new ManagementObjectCollection(objects);
        }

        public void Dispose() {
        }
    }
}
