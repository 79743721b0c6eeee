using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

// The tests share the process's WMI_DATA, windir and registry, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace しすてむ解析くん.Tests {
    /// <summary>
    /// Each test starts from an empty registry (the test command points Mono's at a fresh folder)
    /// and gives WMI its own instances through Wmi().
    /// </summary>
    public abstract class Machine {
        protected const string Uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
        protected const string Run = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";

        protected Machine() {
            foreach (string key in new[] { "SOFTWARE", "HARDWARE", "SYSTEM" }) {
                Registry.LocalMachine.DeleteSubKeyTree(key, false);
            }
            Registry.CurrentUser.DeleteSubKeyTree("Software", false);
            // getInstallPG reads this key, which Windows always has.
            Registry.LocalMachine.CreateSubKey(Uninstall).Close();
        }

        /// <summary>
        /// Lines of the stand-in's file: "[ClassName]" starts an instance, "Property=Value" follow.
        /// </summary>
        protected static void Wmi(params string[] lines) {
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, lines);
            Environment.SetEnvironmentVariable("WMI_DATA", path);
        }

        protected static void Reg(RegistryKey root, string key, string name, string value) {
            using (RegistryKey regkey = root.CreateSubKey(key)) {
                regkey.SetValue(name, value);
            }
        }
    }
}
