/*
 * UI and report tests that seed WMI instances with Wmi and registry values with Reg before
 * building the forms under test. Grids are checked by their header texts and by cell values read
 * column by column. The report is parsed back with XElement, so a value written without escaping
 * makes the parse throw. Each test sees only the registry keys it writes itself, because the
 * Machine constructor clears the registry first.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Win32;
using Xunit;

namespace しすてむ解析くん.Tests {
    public class WindowTests : Machine {
        static string[] Headers(DataGridView grid) {
            return grid.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText).ToArray();
        }

        /// <summary>
        /// Gives cell i of every row, in the grid's row order. This lets one assertion check both
        /// the contents and the order of a column.
        /// </summary>
        static object[] Column(DataGridView grid, int i) {
            return grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[i].Value).ToArray();
        }

        [Fact]
        public void MainWindowListsUpdatesAndOpensOneStartupWindow() {
            // Two update instances in file order. The grid is expected to keep that order, with
            // HotFixID in the first column and Caption in the second.
            Wmi("[Win32_QuickFixEngineering]", "HotFixID=KB5005565", "Caption=Security Update",
                "[Win32_QuickFixEngineering]", "HotFixID=KB5006670", "Caption=Update");
            using (Form2 fm = new Form2()) {
                fm.Show();
                DataGridView grid = fm.Controls.OfType<DataGridView>().Single();
                Assert.Equal(new[] { "KB番号", "説明" }, Headers(grid));
                Assert.Equal(new object[] { "KB5005565", "KB5006670" }, Column(grid, 0));
                Assert.Equal(new object[] { "Security Update", "Update" }, Column(grid, 1));

                Button button = fm.Controls.OfType<Button>().Single(b => b.Text == "起動時実行プログラム");
                // Clicking twice must not open a second window. The same childform instance stays,
                // and only one startupForm is open.
                button.PerformClick();
                Form child = fm.childform;
                Assert.IsType<startupForm>(child);
                button.PerformClick();
                Assert.Same(child, fm.childform);
                Assert.Single(Application.OpenForms.OfType<startupForm>());
                // Closing the child is expected to clear childform, so a later click would open a
                // fresh window.
                child.Close();
                Assert.Null(fm.childform);
            }
        }

        [Fact]
        public void StartupWindowShowsEveryRunKeySortedByName() {
            // With no lines the WMI data file is empty, so no WMI instances reach the forms.
            Wmi();
            // An empty name writes the key's default value. The expected rows put it first, ahead
            // of every named entry.
            Reg(Registry.LocalMachine, Run, "", @"C:\default.exe");
            Reg(Registry.LocalMachine, Run, "b-machine", @"C:\b.exe");
            Reg(Registry.CurrentUser, @"Software\Microsoft\Windows\CurrentVersion\Run", "a-user", @"C:\a.exe");
            Reg(Registry.LocalMachine, Run + "Once", "d-once", @"C:\d.exe");
            Reg(Registry.LocalMachine, Run + "OnceEx", "c-onceex", @"C:\c.exe");
            using (Form2 fm = new Form2())
            using (startupForm sf = new startupForm(fm)) {
                sf.Show();
                DataGridView grid = sf.Controls.OfType<DataGridView>().Single();
                Assert.Equal(new[] { "プログラム名", "実行ファイル場所" }, Headers(grid));
                // Entries come from HKLM Run, HKCU Run, RunOnce and RunOnceEx, merged and sorted
                // by name regardless of which key they came from.
                Assert.Equal(new object[] { "", "a-user", "b-machine", "c-onceex", "d-once" }, Column(grid, 0));
                Assert.Equal(new object[] { @"C:\default.exe", @"C:\a.exe", @"C:\b.exe", @"C:\c.exe", @"C:\d.exe" }, Column(grid, 1));
            }
        }

        [Fact]
        public void ReportIsWellFormedXmlWithEverySectionAndEscapedValues() {
            Wmi("[Win32_OperatingSystem]", "Caption=Windows 10", "TotalVisibleMemorySize=8192", "FreePhysicalMemory=2048",
                "[Win32_ComputerSystem]", "Model=A&B <1>",
                "[Win32_LogicalDisk]", "DeviceID=C:", "VolumeName=System", "Size=3145728", "FreeSpace=1048576", "VolumeSerialNumber=1A2B");
            // SystemDrive is expected to be "C", taken from this windir value.
            Environment.SetEnvironmentVariable("windir", @"C:\Windows");
            Reg(Registry.LocalMachine, Uninstall + "p", "DisplayName", "Tom & Jerry <2>");
            using (Form2 fm = new Form2())
            using (bustagForm bfm = new bustagForm()) {
                XElement data = XElement.Parse(new getXMLData().getXMLData_string(fm, bfm));
                Assert.Equal("data", data.Name.LocalName);
                Assert.Equal(new[] { "OSname", "OSSP", "OSBit", "OSLanguage", "OSBuild", "OSVersion", "SerialNumber",
                    "Manufacturer", "ModelName", "CPUName", "CPUCurrentClock", "CPUMaxClock", "CPUL2Cache", "CPUL3Cache",
                    "CPUCore", "CPUThread", "EnvironmentValueList", "RAMall", "RAMava", "RAMuse", "phyMemoryList",
                    "MiniDumpList", "SystemDrive", "VolumeSerialNo", "HDDall", "HDDava", "HDDuse", "HDDList", "SMARTList",
                    "DriveList", "DeviceList", "InstPGList", "startupPGList", "execPGList", "appLogList", "sysLogList" },
                    data.Elements().Select(e => e.Name.LocalName));
                Assert.Equal("Windows 10", (string)data.Element("OSname"));
                // Values containing & and < must come back unchanged after parsing, which proves
                // they were escaped in the XML.
                Assert.Equal("A&B <1>", (string)data.Element("ModelName"));
                Assert.Equal("Tom & Jerry <2>", (string)data.Element("InstPGList").Element("PGName"));
                // 6144 = TotalVisibleMemorySize 8192 − FreePhysicalMemory 2048.
                Assert.Equal("6144", (string)data.Element("RAMuse"));
                Assert.Equal("C", (string)data.Element("SystemDrive"));
                Assert.Equal("1A2B", (string)data.Element("VolumeSerialNo"));
                // 2097152 = Size 3145728 − FreeSpace 1048576. DriveList's Used of "2" equals
                // 2097152 / 1048576.
                Assert.Equal("2097152", (string)data.Element("HDDuse"));
                Assert.Equal("2", (string)data.Element("DriveList").Element("Used"));
            }
        }
    }
}
