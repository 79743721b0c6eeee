/*
 * Checks each getter against fixed machine data: Wmi lines in the "[Class]" and "Property=Value"
 * form that ManagementObjectSearcher.Get parses, Reg registry values, environment variables, temp
 * files and test event log entries. Each getter is built after its data is set, and a later Wmi
 * call followed by a new getter checks a second case. The expected strings pin down formats: MiB
 * figures that truncate, "" or "Unknown" for missing properties, and sort orders.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Xunit;

namespace しすてむ解析くん.Tests {
    public class GetterTests : Machine {
        [Fact]
        public void OSGivesItsFiguresAndLanguageName() {
            Wmi("[Win32_OperatingSystem]", "Caption=Microsoft Windows 10 Pro", "Version=10.0.19045", "ServicePackMajorVersion=0",
                "OSArchitecture=64-bit", @"BootDevice=\Device\HarddiskVolume1", "BuildNumber=19045", "OSLanguage=1041");
            getOSSPEC os = new getOSSPEC();
            Assert.Equal(new[] { "Microsoft Windows 10 Pro", "10.0.19045", "0", "64-bit", @"\Device\HarddiskVolume1", "19045", "日本" },
                new[] { os.getOSName(), os.getOSVersion(), os.getOSSP(), os.getOSArch(), os.getOSBootDevice(), os.getOSBuildNumber(), os.getOSLanguage() });
            // A language code other than 1041, here 1031, gives "" on a new getOSSPEC built after
            // the data is replaced.
            Wmi("[Win32_OperatingSystem]", "OSLanguage=1031");
            Assert.Equal("", new getOSSPEC().getOSLanguage());
        }

        [Fact]
        public void ModelAndBIOSGiveMakerModelAndSerial() {
            Wmi("[Win32_ComputerSystem]", "Manufacturer=Sample Computers", "Model=SC-1000", "[Win32_BIOS]", "SerialNumber=SN-0001");
            Assert.Equal("Sample Computers", new getModel().getManufacturerName());
            Assert.Equal("SC-1000", new getModel().getModelName());
            Assert.Equal("SN-0001", new getBIOS().getSerialNumber());
        }

        [Fact]
        public void CPUNameComesFromTheRegistryAndL2FromCacheMemoryWhenTheProcessorGivesNone() {
            Reg(Registry.LocalMachine, @"HARDWARE\DESCRIPTION\System\CentralProcessor\0", "ProcessorNameString", " Intel(R)\t Core(TM)　 i5   CPU ");
            // The processor reports L2CacheSize=0, so the L2 size falls back to the Level 4
            // Win32_CacheMemory entry, 1024. Missing properties read "0" for the current clock and
            // L2 speed, but "" for the logical processor count.
            Wmi("[Win32_Processor]", "MaxClockSpeed=3400", "L2CacheSize=0", "L3CacheSize=6144", "NumberOfCores=4",
                "[Win32_CacheMemory]", "Level=3", "InstalledSize=256", "[Win32_CacheMemory]", "Level=4", "InstalledSize=1024");
            getCPUSPEC cpu = new getCPUSPEC();
            Assert.Equal("Intel(R) Core(TM) i5 CPU", cpu.getCPUName());
            Assert.Equal(new[] { "3400", "0", "1024", "0", "6144", "4", "" },
                new[] { cpu.getCPUMaxClockSpeed(), cpu.getCPUCurrentClockSpeed(), cpu.getCPUL2CacheSize(), cpu.getCPUL2CacheSpeed(),
                    cpu.getCPUL3CacheSize(), cpu.getCPUNumberOfCores(), cpu.getCPUNumberOfLogicalProcessors() });
            // A nonzero processor L2 size, 512, is used instead of the cache-memory entry.
            Wmi("[Win32_Processor]", "L2CacheSize=512", "[Win32_CacheMemory]", "Level=4", "InstalledSize=1024");
            Assert.Equal("512", new getCPUSPEC().getCPUL2CacheSize());
            // With no Level 4 entry, the processor's own "0" is kept rather than the Level 3 size
            // or "".
            Wmi("[Win32_Processor]", "L2CacheSize=0", "[Win32_CacheMemory]", "Level=3", "InstalledSize=256");
            Assert.Equal("0", new getCPUSPEC().getCPUL2CacheSize());
        }

        static string AcpiFolder {
            // The folder where Mono's registry keeps the ACPI enum key on disk, below
            // MONO_REGISTRY_PATH, with the lower-case names it folds keys to.
            get { return Path.Combine(Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH"), "LocalMachine", "system", "currentcontrolset", "enum", "acpi"); }
        }

        /// <summary>
        /// Mono's registry folds key names to lower case; a folder named with Windows' case beside
        /// the key lets GetSubKeyNames give that name, as Windows does.
        /// </summary>
        static void AcpiKey(string name, string subkey, string friendlyName) {
            // The FriendlyName set here is what getCPUName_fromRegistry is expected to return once
            // its runs of spaces are collapsed.
            Reg(Registry.LocalMachine, @"SYSTEM\CurrentControlSet\Enum\ACPI\" + name + @"\" + subkey, "FriendlyName", friendlyName);
            Directory.CreateDirectory(Path.Combine(AcpiFolder, name));
        }

        [Fact]
        public void CPUNameFromACPISkipsTheListedXeonAndTakesAGenuineKey() {
            // Called with no lines, so no WMI class has instances during this test.
            Wmi();
            try {
                AcpiKey("GenuineIntel_-_x86_Family_6_Model_15_-_Intel(R)_Xeon(R)_CPU___________X3220__@_2.40GHz", "_0", "Xeon");
                AcpiKey("PNP0A08", "_0", "PCI Bus");
                // Neither the listed Xeon key nor the non-processor PNP0A08 key yields a name, so
                // the result is "".
                Assert.Equal("", new getCPUSPEC().getCPUName_fromRegistry());
                // A GenuineIntel key not on the list is used even though its FriendlyName sits
                // under "_1" rather than "_0".
                AcpiKey("GenuineIntel_-_x86_Family_6_Model_158", "_1", "Intel(R)   Core(TM) i7");
                Assert.Equal("Intel(R) Core(TM) i7", new getCPUSPEC().getCPUName_fromRegistry());
            } finally {
                // Mono can neither open nor delete the folders named with capitals.
                foreach (string dir in Directory.GetDirectories(AcpiFolder).Where(d => Path.GetFileName(d).Any(char.IsUpper))) {
                    Directory.Delete(dir);
                }
            }
        }

        [Fact]
        public void EnvironmentListsVariablesAndGivesTheSystemDriveLetter() {
            // These calls change the test process's own environment, which getEnv reads directly.
            Environment.SetEnvironmentVariable("SI_TEST", "x & y");
            Environment.SetEnvironmentVariable("windir", @"D:\Windows");
            getEnv env = new getEnv();
            Assert.Contains(env.getENVList(), e => e.EnvName == "SI_TEST" && e.Data == "x & y");
            Assert.Equal("D", env.getDriveNameFromPath());
            // "\Windows" has no colon at index 1, and a null windir is unset; both give "" and
            // neither throws.
            Environment.SetEnvironmentVariable("windir", @"\Windows");
            Assert.Equal("", env.getDriveNameFromPath());
            Environment.SetEnvironmentVariable("windir", null);
            Assert.Equal("", env.getDriveNameFromPath());
            Assert.Equal("", env.getEnvironment("windir"));
        }

        [Fact]
        public void MemoryGivesKBAndTruncatedMB() {
            // 8388000 KB / 1024 = 8191.4 gives "8191", and 1000 KB gives "0". Used KB is 8388000 -
            // 1000 = 8387000, yet used MB is "8191", not 8190: it is total MB minus free MB, 8191
            // - 0.
            Wmi("[Win32_OperatingSystem]", "TotalVisibleMemorySize=8388000", "FreePhysicalMemory=1000");
            getMemory mem = new getMemory();
            Assert.Equal(new[] { "8388000", "8191", "1000", "0", "8387000", "8191" },
                new[] { mem.getPhy_Memory_KB(), mem.getPhy_Memory_MB(), mem.getAva_Memory_KB(), mem.getAva_Memory_MB(),
                    mem.getUse_Memory_KB(), mem.getUse_Memory_MB() });
        }

        [Fact]
        public void MemoryModulesFallBackToTagAndNameTheirType() {
            // The first module fills every field, and MemoryType 20 names "DDR". The second has an
            // empty BankLabel, so Bank falls back to its Tag; its empty or absent properties and
            // type 0 all read "Unknown".
            Wmi("[Win32_PhysicalMemory]", "BankLabel=BANK 0", "Tag=Physical Memory 0", "Capacity=4294967296", "Speed=2400",
                "PartNumber=SM-4G", "MemoryType=20", "Manufacturer=Sample",
                "[Win32_PhysicalMemory]", "BankLabel=", "Tag=Physical Memory 1", "PartNumber=", "MemoryType=0");
            phyMemory[] mods = new getPhyMemory().getPhyMemory_PhyMemory();
            Assert.Equal(new[] { "BANK 0", "4294967296", "2400", "SM-4G", "DDR", "Sample" },
                new[] { mods[0].Bank, mods[0].Capacity, mods[0].Speed, mods[0].PartNumber, mods[0].MemoryType, mods[0].Manufacture });
            Assert.Equal(new[] { "Physical Memory 1", "Unknown", "Unknown", "Unknown", "Unknown", "Unknown" },
                new[] { mods[1].Bank, mods[1].Capacity, mods[1].Speed, mods[1].PartNumber, mods[1].MemoryType, mods[1].Manufacture });
        }

        [Fact]
        public void CrashDumpListGivesTheDumpFilesOfAFolder() {
            // A fresh, randomly named folder keeps other files out of the listing.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            foreach (string name in new[] { "a.dmp", "b.dmp", "c.txt" }) File.WriteAllText(Path.Combine(dir, name), "");
            // The result is sorted because directory listings have no fixed order. Only *.dmp
            // files come back, with Name set to the file name and Data to the full path.
            regKey[] files = new getFiles(dir, "*.dmp").getFiles_regkey().OrderBy(f => f.Name).ToArray();
            Assert.Equal(new[] { "a.dmp", "b.dmp" }, files.Select(f => f.Name));
            Assert.Equal(new[] { Path.Combine(dir, "a.dmp"), Path.Combine(dir, "b.dmp") }, files.Select(f => f.Data));
            // A folder that does not exist gives null, not an empty array.
            Assert.Null(new getFiles(Path.Combine(dir, "missing"), "*.dmp").getFiles_regkey());
        }

        [Fact]
        public void LogicalDrivesGiveMiBFiguresBytesAndSerial() {
            // Size 500107862016 bytes / 1048576 = 476940.02 gives "476940" MiB, FreeSpace
            // 1073741824 is exactly 1024 MiB, and used is 476940 - 1024 = 475916.
            Wmi("[Win32_LogicalDisk]", "DeviceID=C:", "VolumeName=System", "Description=Local Fixed Disk", "FileSystem=NTFS",
                "Size=500107862016", "FreeSpace=1073741824", "VolumeSerialNumber=1A2B3C4D",
                "[Win32_LogicalDisk]", "DeviceID=E:", "VolumeName=Disc", "Description=CD-ROM Disc");
            getStarge st = new getStarge();
            driveData[] drives = st.getDriveData_driveData();
            Assert.Equal(new[] { "C:", "System", "Local Fixed Disk", "NTFS", "476940", "1024", "475916" },
                new[] { drives[0].Drive, drives[0].Name, drives[0].Type, drives[0].Format, drives[0].Total, drives[0].Ava, drives[0].Used });
            // E: has no Size or FreeSpace, so its figures are "" rather than "0".
            Assert.Equal(new[] { "E:", "Disc", "", "", "" }, new[] { drives[1].Drive, drives[1].Name, drives[1].Total, drives[1].Ava, drives[1].Used });
            // The byte arrays hold one raw string per drive in query order, with "" for E:.
            Assert.Equal(new[] { "500107862016", "" }, st.getDrive_Total_byte());
            Assert.Equal(new[] { "1073741824", "" }, st.getDrive_Free_byte());
            // The _C_ methods give drive C:'s MiB figures.
            Assert.Equal(new[] { "476940", "1024", "475916" }, new[] { st.getDrive_C_Total_MB(), st.getDrive_C_Free_MB(), st.getDrive_C_Use_MB() });
            Assert.Equal("1A2B3C4D", st.getDrive_VolumeSerialNo("C:"));
        }

        [Fact]
        public void PhysicalDisksAreTheDiskMediaSortedByDeviceID() {
            // Only "Fixed hard disk media" drives are kept, ordered by DeviceID, so PHYSICALDRIVE0
            // comes first although it is listed last. Connect comes from InterfaceType and
            // Partition from Partitions.
            Wmi("[Win32_DiskDrive]", @"DeviceID=\\.\PHYSICALDRIVE1", "MediaType=Fixed hard disk media", "Model=B",
                "[Win32_DiskDrive]", @"DeviceID=\\.\PHYSICALDRIVE2", "MediaType=Removable Media", "Model=USB",
                "[Win32_DiskDrive]", @"DeviceID=\\.\PHYSICALDRIVE0", "MediaType=Fixed hard disk media", "Model=A",
                "InterfaceType=IDE", "Partitions=2", "Size=256052966400");
            HDDdata[] disks = new getHDDstatus().getDriveData_driveData();
            Assert.Equal(new[] { @"\\.\PHYSICALDRIVE0", @"\\.\PHYSICALDRIVE1" }, disks.Select(d => d.DeviceID));
            Assert.Equal(new[] { "A", "IDE", "2", "256052966400" }, new[] { disks[0].Model, disks[0].Connect, disks[0].Partition, disks[0].Size });
            // With no fixed disk the result is null rather than an empty array.
            Wmi("[Win32_DiskDrive]", "MediaType=Removable Media");
            Assert.Null(new getHDDstatus().getDriveData_driveData());
        }

        /// <summary>
        /// Builds a VendorSpecific line of 512 bytes: the first byte is set to 16, and each 12-byte
        /// entry is copied in from offset 2 onward (the second at 14, the third at 26). The rest
        /// stays zero.
        /// </summary>
        static string Table(params byte[][] entries) {
            byte[] table = new byte[512];
            table[0] = 16;
            for (int i = 0; i < entries.Length; i++) entries[i].CopyTo(table, 2 + 12 * i);
            return "VendorSpecific={" + string.Join(" ", table) + "}";
        }

        [Fact]
        public void SMARTReadsEachDrivesAttributeTable() {
            byte[] read = { 1, 15, 0, 100, 99, 7, 0, 0, 0, 0, 0, 0 };
            // The zeroed slots of each table give no rows, and NoData, which has no
            // VendorSpecific, gives none either.
            Wmi("[MSStorageDriver_FailurePredictData]", "InstanceName=Disk0",
                Table(read, new byte[] { 194, 34, 0, 64, 52, 36, 0, 18, 0, 45, 0, 0 }, new byte[] { 230, 0, 0, 90, 90, 0, 0, 0, 0, 0, 0, 0 }),
                "[MSStorageDriver_FailurePredictData]", "InstanceName=NoData",
                "[MSStorageDriver_FailurePredictData]", "InstanceName=Disk1", Table(read));
            SMARTData[] smart = new getSMART().getData_SMARTData();
            // Rows keep table order, and Disk1's read entry follows Disk0's three.
            Assert.Equal(new[] { "1", "194", "230", "1" }, smart.Select(s => s.Id));
            // Names come from the id, with "" for 230, which has no name.
            Assert.Equal(new[] { "Raw Read Error Rate", "Temperature", "", "Raw Read Error Rate" }, smart.Select(s => s.Name));
            // Value is the byte at index 3 of each entry, except for 194, whose "36" is the byte
            // at index 5 of { 194, 34, 0, 64, 52, 36, ... }.
            Assert.Equal(new[] { "100", "36", "90", "100" }, smart.Select(s => s.Value));
            // RawValue is the entry's eleven bytes after the id, each preceded by a space.
            Assert.Equal(" 15 0 100 99 7 0 0 0 0 0 0", smart[0].RawValue);
            Assert.Equal(new[] { "Disk0", "Disk0", "Disk0", "Disk1" }, smart.Select(s => s.StrageName));
        }

        [Fact]
        public void DevicesAreTheWorkingOnesSortedByCaption() {
            // Network's ConfigManagerErrorCode 28 keeps it out of the device list, and Display has
            // neither DeviceID nor ClassGuid.
            Wmi("[Win32_PnPEntity]", "Caption=Keyboard", "ConfigManagerErrorCode=0", "ClassGuid={k}", @"DeviceID=HID\1",
                "[Win32_PnPEntity]", "Caption=Network", "ConfigManagerErrorCode=28", "ClassGuid={n}", @"DeviceID=PCI\2",
                "[Win32_PnPEntity]", "Caption=Display", "ConfigManagerErrorCode=0");
            getPNPEntry pnp = new getPNPEntry();
            PNPEntry[] devices = pnp.getPNP_PNPEntry();
            // Only code-0 devices remain, sorted by Caption, so Display comes before Keyboard.
            Assert.Equal(new[] { "Display", "Keyboard" }, devices.Select(d => d.Caption));
            Assert.Equal(new[] { "OK", "OK" }, devices.Select(d => d.Err));
            // A missing DeviceID reads as "Unknown".
            Assert.Equal(new[] { "Unknown", @"HID\1" }, devices.Select(d => d.DeviceID));
            // The ClassGuid list still includes Network's "{n}", with "Unknown" for Display's
            // missing value.
            Assert.Equal(new[] { "{k}", "{n}", "Unknown" }, pnp.getPNP_LiS());
            // getPNP_STB holds the same values, each followed by a newline, so the text ends with
            // one.
            Assert.Equal(string.Join(Environment.NewLine, "{k}", "{n}", "Unknown", ""), pnp.getPNP_STB().ToString());
        }

        [Fact]
        public void InstalledProgramsAreTheSubkeysWithADisplayNameSorted() {
            // Key "x" has no DisplayName and is skipped, and the rest sort by DisplayName even
            // though "b" is written before "a".
            Reg(Registry.LocalMachine, Uninstall + "b", "DisplayName", "Beta");
            Reg(Registry.LocalMachine, Uninstall + "b", "InstallLocation", @"C:\Beta\");
            Reg(Registry.LocalMachine, Uninstall + "x", "ParentKeyName", "OperatingSystem");
            Reg(Registry.LocalMachine, Uninstall + "a", "DisplayName", "Alpha");
            InstPG[] programs = new getInstallPG().getInstallPG_regkey();
            Assert.Equal(new[] { "Alpha", "Beta" }, programs.Select(p => p.PGName));
            // A missing InstallLocation reads as "".
            Assert.Equal(new[] { "", @"C:\Beta\" }, programs.Select(p => p.InstallLocation));
        }

        [Fact]
        public void ProcessesPreferThePrivateWorkingSet() {
            // useTime is (KernelModeTime + UserModeTime) / 1024: a.exe gives 10240 + empty = 10,
            // and b.exe gives 3072000 / 1024 = 3000. Rows sort by Name.
            Wmi("[Win32_Process]", "Name=b.exe", "ProcessId=2", "KernelModeTime=1024000", "UserModeTime=2048000",
                "WorkingSetSize=104857600", @"ExecutablePath=C:\b.exe",
                "[Win32_Process]", "Name=a.exe", "ProcessId=1", "KernelModeTime=10240", "UserModeTime=", "WorkingSetSize=20971520",
                "[Win32_PerfRawData_PerfProc_Process]", "IDProcess=2", "WorkingSetPrivate=41943040");
            execProgram[] procs = new getProcess().getProcessNow_execPro();
            Assert.Equal(new[] { "a.exe", "1", "10", "20480", "" },
                new[] { procs[0].Name, procs[0].ProcessId, procs[0].useTime, procs[0].WorkingSet, procs[0].ExecutablePath });
            Assert.Equal(new[] { "b.exe", "2", "3000", "40960", @"C:\b.exe" },
                new[] { procs[1].Name, procs[1].ProcessId, procs[1].useTime, procs[1].WorkingSet, procs[1].ExecutablePath });
        }

        [Fact]
        public void EventLogsGiveTheirEntriesNewestFirst() {
            // These assertions expect the Application and System logs to hold only the entries
            // this test writes.
            EventLog.CreateEventSource("SITestApp", "Application");
            EventLog.CreateEventSource("SITestSys", "System");
            // Event IDs 1, 2 and 3 come back as InstanceId strings.
            EventLog.WriteEntry("SITestApp", "first", EventLogEntryType.Information, 1);
            EventLog.WriteEntry("SITestApp", "second", EventLogEntryType.Error, 2);
            EventLog.WriteEntry("SITestSys", "disk", EventLogEntryType.Warning, 3);
            eveLog[] app = new getEventLog("Application").getLog_eveLog();
            // "second" was written last, so it comes first.
            Assert.Equal(new[] { "second", "first" }, app.Select(e => e.Message));
            Assert.Equal(new[] { "Error", "2", "SITestApp" }, new[] { app[0].EntryType, app[0].InstanceId, app[0].Source });
            // Time comes back as text; parsed again, it must lie within five minutes of now.
            Assert.True(DateTime.Now - DateTime.Parse(app[0].Time) < TimeSpan.FromMinutes(5));
            eveLog sys = new getEventLog("System").getLog_eveLog().Single();
            Assert.Equal(new[] { "disk", "Warning", "SITestSys" }, new[] { sys.Message, sys.EntryType, sys.Source });
            // An unknown log name gives null.
            Assert.Null(new getEventLog("NoSuchLog").getLog_eveLog());
        }
    }
}
