/*
 * Main window of the app: the constructor builds every getter once, and the getters that read
 * their data when constructed, such as getBIOS and getEventLog, fix those figures at startup. On
 * Load the grid shows getKB's update list. button1 passes this form to startupForm and keeps a
 * single such window. button2 passes this form and a progress window to getXMLData, then saves the
 * returned XML as senddata.xml beside the executable.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace しすてむ解析くん
{
    /// <summary>
    /// メイン画面: 各情報の取得クラスを保持し、更新プログラム一覧と各ボタンを表示する
    /// </summary>
    public class Form2 : System.Windows.Forms.Form
    {
        public getOSSPEC GOS;
        public getBIOS GBI;
        public getModel GMO;
        public getCPUSPEC GCS;
        public getEnv GEV;
        public getMemory GME;
        public getPhyMemory GPM;
        public getStarge GST;
        public getHDDstatus GHS;
        public getSMART GSM;
        public getPNPEntry GPNP;
        public getInstallPG GIP;
        public getStartup GSU;
        public getProcess GPR;
        public getEventLog GELA;
        public getEventLog GELS;
        public getKB GKB;
        /// <summary> 開いている子画面(起動時実行プログラム一覧) </summary>
        public System.Windows.Forms.Form childform;

        /// <summary>
        /// getBIOS does not catch errors from its WMI query, so a query failure there ends
        /// construction of this form, while getEventLog turns its own failures into null.
        /// </summary>
        public Form2()
        {
            InitializeComponent();
            GOS = new getOSSPEC();
            GBI = new getBIOS();
            GMO = new getModel();
            GCS = new getCPUSPEC();
            GEV = new getEnv();
            GME = new getMemory();
            GPM = new getPhyMemory();
            GST = new getStarge();
            GHS = new getHDDstatus();
            GSM = new getSMART();
            GPNP = new getPNPEntry();
            GIP = new getInstallPG();
            GSU = new getStartup();
            GPR = new getProcess();
            // One getEventLog reads the Application log and the other the System log, each holding
            // its own copy of the entries.
            GELA = new getEventLog("Application");
            GELS = new getEventLog("System");
            GKB = new getKB();
        }

        /// <summary>
        /// 一覧表示用データグリッドビューの共通設定
        /// </summary>
        public void setSubInitial(DataGridView dgv)
        {
            dgv.ReadOnly = true;
            // Without this the grid shows an extra blank row for adding entries, which a read-only
            // list does not need.
            dgv.AllowUserToAddRows = false;
            dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        }

        private void Form2_Load(object sender, EventArgs e)
        {
            setSubInitial(this.dataGridView1);
            // getKB gives null when WMI fails; an empty list still makes the two columns.
            this.dataGridView1.DataSource = GKB.getKB_KBList() ?? new KBList[0];
            // Columns are addressed by position, so the first two columns made from KBList's data
            // become the KB number and the description.
            this.dataGridView1.Columns[0].HeaderText = "KB番号";
            this.dataGridView1.Columns[1].HeaderText = "説明";
            // With header visual styles off, header settings made on the grid are used instead of
            // the system theme.
            this.dataGridView1.EnableHeadersVisualStyles = false;
            // Fill gives the description column whatever width the KB column leaves, so long
            // descriptions use the grid's full width.
            this.dataGridView1.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // 開いている時は前面に出す
            if (childform != null)
            {
                childform.Activate();
                return;
            }
            childform = new startupForm(this);
            childform.Show();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            bustagForm bfm = new bustagForm();
            // The progress window is shown before the long getXMLData call, which receives it so
            // it can post messages while the report is built.
            bfm.Show();
            string xml = new getXMLData().getXMLData_string(this, bfm);
            string path = Path.Combine(Application.StartupPath, "senddata.xml");
            // WriteAllText replaces any earlier senddata.xml, and Encoding.UTF8 writes a byte
            // order mark before the XML.
            File.WriteAllText(path, xml, Encoding.UTF8);
            bfm.Close();
            MessageBox.Show(path, "送信データ作成");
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
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Location = new System.Drawing.Point(13, 40);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowTemplate.Height = 21;
            this.dataGridView1.Size = new System.Drawing.Size(599, 340);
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
            this.label1.Text = "更新プログラム一覧";
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(13, 392);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(180, 32);
            this.button1.TabIndex = 1;
            this.button1.Text = "起動時実行プログラム";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(432, 392);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(180, 32);
            this.button2.TabIndex = 2;
            this.button2.Text = "送信データ作成";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // Form2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(624, 441);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.dataGridView1);
            this.Name = "Form2";
            this.Text = "システム情報";
            this.Load += new System.EventHandler(this.Form2_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region フィールド

        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;

        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion
    }
}
