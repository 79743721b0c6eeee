/*
 * Reads processor details and lists startup programs for display. The getCPUSPEC constructor runs
 * one WMI query over Win32_Processor and keeps the result, and the clock, cache and count getters
 * each pull one property from it through getValue. The CPU name comes from the registry instead,
 * and both registry readers pass their text through delSpace. serachRegistry lists subkey names
 * under HKEY_LOCAL_MACHINE. startupForm shows the startup entries supplied by its parent Form2 in
 * a grid and clears the parent's child reference when it closes.
 */
using System;
using System.Linq;
using System.Management;

namespace しすてむ解析くん
{
    public class getCPUSPEC
    {
        /// <summary>
        /// Filled once in the constructor and enumerated again by every getValue call, so all
        /// values reflect the moment the object was built.
        /// </summary>
        private ManagementObjectCollection queryCollection;
        private string strSearchString = "Select * From Win32_Processor";
        public getCPUSPEC()
        {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(strSearchString);
            queryCollection = searcher.Get();
            searcher.Dispose();                      
        }

        /// <summary>
        /// Returns the named property as text, or "" when the collection is empty, the property is
        /// null or reading it throws. The loop overwrites on each pass, so with several processor
        /// objects the last one enumerated wins.
        /// </summary>
        private string getValue(string strTmp)
        {
            string strReturn = "";
            try
            {
                if (queryCollection.Count < 1) return (strReturn);
                foreach (ManagementObject MO in queryCollection)
                {
                    strReturn = (MO[strTmp] == null ? "" : MO[strTmp].ToString());
                }
            }
            catch (Exception)
            {
                strReturn = "";
            }
            return (strReturn);
        }

        public string getCPUName()
        {
            // The name is read from the HARDWARE\DESCRIPTION registry path, not from WMI or the
            // ACPI search.
            return (getCPUName_fromRegistry2());

        }

        public string getCPUMaxClockSpeed()
        {
            string strReturn = getValue("MaxClockSpeed");
            return (strReturn == "" ? "0" : strReturn);

        }

        public string getCPUCurrentClockSpeed()
        {
            string strReturn = getValue("CurrentClockSpeed");
            return (strReturn == "" ? "0" : strReturn);
        }

        public string getCPUL2CacheSize()
        {
            string strReturn = getValue("L2CacheSize");
            strReturn = (strReturn == "" ? "0" : strReturn);
            // A missing or zero L2 size from WMI falls back to getCacheMemory, and its result is
            // turned into "0" again below if empty.
            if (strReturn=="0")
            {
                getCacheMemory gCM = new getCacheMemory();
                strReturn = gCM.getCPUL2CacheSize();
            }

            return (strReturn == "" ? "0" : strReturn);
        }

        public string getCPUL2CacheSpeed()
        {
            string strReturn = getValue("L2CacheSpeed");
            return (strReturn == "" ? "0" : strReturn);
        }

        public string getCPUL3CacheSize()
        {
            string strReturn = getValue("L3CacheSize");
            return (strReturn == "" ? "0" : strReturn);
        }

        public string getCPUL3CacheSpeed()
        {
            string strReturn = getValue("L3CacheSpeed");
            return (strReturn == "" ? "0" : strReturn);
        }

        public string getCPUNumberOfLogicalProcessors()
        {
            // Unlike the clock and cache getters, the two count getters return "" rather than "0"
            // when the value is unavailable.
            return (getValue("NumberOfLogicalProcessors"));
        }

        public string getCPUNumberOfCores()
        {
            return (getValue("NumberOfCores"));
        }
        public string getCPUName_fromRegistry()
        {
            string strSearchFolder = "HKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\Enum\\ACPI\\";
            string strRegistryFolder = "";
            string strSubFolder = "";
            string strTmp = "";
            string strKey = "FriendlyName";
            getRegistry gReg = null;
            serachRegistry gS = new serachRegistry();
            // The first ACPI enumeration subkey whose name contains "Genuine" is taken as the
            // processor device key, apart from the one exact name skipped below.
            string[] strValue = gS.getKeyList(strSearchFolder);
            if (strValue == null) return ("");
            foreach (string strSubKey in strValue)
            {
                //GenuineIntel_-_x86_Family_6_Model_15_-_Intel(R)_Xeon(R)_CPU___________X3220__@_2.40GHz
                if (strSubKey == "GenuineIntel_-_x86_Family_6_Model_15_-_Intel(R)_Xeon(R)_CPU___________X3220__@_2.40GHz")
                {
                    continue;
                }
                if (strSubKey.Contains("Genuine"))
                {
                    strRegistryFolder = strSearchFolder + strSubKey + "\\";
                    break;
                }
            }
            if (string.IsNullOrEmpty(strRegistryFolder)) return ("");
            string[] strValue2 = gS.getKeyList(strRegistryFolder);
            // Takes the first subkey named "_0" or "_1" in enumeration order; FriendlyName is then
            // read from that subkey.
            foreach (string strSubKey in strValue2)
            {
                if (strSubKey == "_0")
                {
                    strSubFolder = strRegistryFolder + "_0";
                    break;
                }
                else if (strSubKey == "_1")
                {
                    strSubFolder = strRegistryFolder + "_1";
                    break;
                }
            }
            gReg = new getRegistry(strSubFolder);
            strTmp = gReg.getRegKey_OnlyValue(strKey);
            strTmp = delSpace(strTmp);

            return (strTmp);
        }

        public string getCPUName_fromRegistry2()
        {
            string strReturn = "";
            // Only processor 0 is read, so one name is reported even when several processors are
            // present.
            string strSearchFolder = "HKEY_LOCAL_MACHINE\\HARDWARE\\DESCRIPTION\\System\\CentralProcessor\\0";
            string strKey = "ProcessorNameString";
            getRegistry GR = new getRegistry(strSearchFolder);
            strReturn = GR.getRegKey_OnlyValue(strKey);
            //余分なスペースの削除
            strReturn = delSpace(strReturn);

            return (strReturn);
        }

        /// <summary>
        /// Returns "" for null. After trimming, full-width spaces and tabs become ordinary spaces,
        /// then double spaces are halved until none remain: four spaces become two, then one.
        /// </summary>
        private string delSpace(string strTmp)
        {
            if (strTmp == null) return ("");
            strTmp = strTmp.Trim();
            strTmp = strTmp.Replace("　", " ");
            strTmp = strTmp.Replace("	", " ");
            while (strTmp.Contains("  "))
            {
                strTmp = strTmp.Replace("  ", " ");
            }
            return (strTmp);
        }

        
    }
    

    class serachRegistry
    {
        public serachRegistry()
        {
        }

        public string[] getKeyList(string KeyFolder)
        {
            // The key is opened under LocalMachine, so only the part after the hive name is passed
            // to OpenSubKey.
            string Key = getKey(KeyFolder);
            Microsoft.Win32.RegistryKey objRegistryKey =
                Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Key);
            string[] strArray = objRegistryKey.GetSubKeyNames();
            objRegistryKey.Close();
            return (strArray);
        }
        /// <summary>
        /// Drops everything up to and including the first backslash: "HKEY_LOCAL_MACHINE\SYSTEM\X"
        /// becomes "SYSTEM\X". With no backslash IndexOf gives -1, the start is 0 and the whole
        /// string is returned.
        /// </summary>
        private string getKey(string KEY_WIN)
        {
            int intKeyStartPos = KEY_WIN.IndexOf("\\")+1;
            return (KEY_WIN.Substring(intKeyStartPos, KEY_WIN.Length - intKeyStartPos));
        }

    }

    public class startupForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Set only by the Form2 constructor; Load and FormClosed both read it.
        /// </summary>
        private Form2 fm;

        public startupForm()
        {
            InitializeComponent();
        }

        public startupForm(Form2 f)
        {
            InitializeComponent();
            fm = f;
        }

        private void startupForm_Load(object sender, EventArgs e)
        {
            // The regKey array is bound directly, so the grid generates its columns from the
            // array's public properties. The two header texts assume the program name comes first
            // and the file location second.
            regKey[] st = fm.GSU.getStartup_regkey();
            fm.setSubInitial(this.dataGridView1);
            this.dataGridView1.DataSource = st;
            this.dataGridView1.Columns[0].HeaderText = "プログラム名";
            this.dataGridView1.Columns[1].HeaderText = "実行ファイル場所";
            this.dataGridView1.EnableHeadersVisualStyles = false;
            // Set after DataSource, so it does not remove the columns the binding has already
            // created.
            this.dataGridView1.AutoGenerateColumns = false;

            //データグリッドビューの列サイズをセルのサイズへ
            this.dataGridView1.Columns[0].AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
        }

        private void startupForm_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            // Clears the parent's childform reference to this window, then forces a garbage
            // collection.
            fm.childform = null;
            GC.Collect();
        }


        #region コードエディタで生成された部分

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Location = new System.Drawing.Point(13, 40);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowTemplate.Height = 21;
            this.dataGridView1.Size = new System.Drawing.Size(599, 389);
            this.dataGridView1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("メイリオ", 14.25F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label1.ForeColor = System.Drawing.Color.Navy;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(240, 28);
            this.label1.TabIndex = 3;
            this.label1.Text = "起動時実行プログラム一覧";
            // 
            // startupForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(624, 441);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.dataGridView1);
            this.Name = "startupForm";
            this.Text = "起動時実行プログラム情報";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.startupForm_FormClosed);
            this.Load += new System.EventHandler(this.startupForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        
        #endregion

        #region フィールド

        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.Label label1;

        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion
    }
}
