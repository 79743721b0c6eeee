using System;

namespace しすてむ解析くん
{
    /// <summary>
    /// 送信データ作成中の進捗を表示する画面
    /// </summary>
    public class bustagForm : System.Windows.Forms.Form
    {
        public bustagForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The report is built on the UI thread, so the label is repainted at once.
        /// </summary>
        public void setMessage(string strMessage)
        {
            this.label1.Text = strMessage;
            this.label1.Refresh();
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
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(0, 12);
            this.label1.TabIndex = 0;
            // 
            // bustagForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(360, 60);
            this.Controls.Add(this.label1);
            this.Name = "bustagForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "送信データ作成中";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region フィールド

        private System.Windows.Forms.Label label1;

        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion
    }
}
