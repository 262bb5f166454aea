namespace TicketPrinter
{
    partial class FrmMain
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.CmdSetup = new System.Windows.Forms.Button();
            this.LblStatus = new System.Windows.Forms.Label();
            this.TxtPrinterStatus = new System.Windows.Forms.TextBox();
            this.LblFile = new System.Windows.Forms.Label();
            this.TxtFile = new System.Windows.Forms.TextBox();
            this.CmdBrowse = new System.Windows.Forms.Button();
            this.LblStartRecord = new System.Windows.Forms.Label();
            this.TxtStartRecord = new System.Windows.Forms.TextBox();
            this.LblStartSerial = new System.Windows.Forms.Label();
            this.TxtStartSerial = new System.Windows.Forms.TextBox();
            this.CmdOpen = new System.Windows.Forms.Button();
            this.LblFileInfo = new System.Windows.Forms.Label();
            this.CmdPrint = new System.Windows.Forms.Button();
            this.TxtLog = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // CmdSetup
            // 
            this.CmdSetup.Location = new System.Drawing.Point(12, 12);
            this.CmdSetup.Name = "CmdSetup";
            this.CmdSetup.Size = new System.Drawing.Size(140, 25);
            this.CmdSetup.TabIndex = 0;
            this.CmdSetup.Text = "Printer Setup";
            this.CmdSetup.UseVisualStyleBackColor = true;
            this.CmdSetup.Click += new System.EventHandler(this.CmdSetup_Click);
            // 
            // LblStatus
            // 
            this.LblStatus.AutoSize = true;
            this.LblStatus.Location = new System.Drawing.Point(170, 18);
            this.LblStatus.Name = "LblStatus";
            this.LblStatus.Size = new System.Drawing.Size(70, 13);
            this.LblStatus.TabIndex = 1;
            this.LblStatus.Text = "Printer Status";
            // 
            // TxtPrinterStatus
            // 
            this.TxtPrinterStatus.Location = new System.Drawing.Point(250, 14);
            this.TxtPrinterStatus.Name = "TxtPrinterStatus";
            this.TxtPrinterStatus.ReadOnly = true;
            this.TxtPrinterStatus.Size = new System.Drawing.Size(230, 20);
            this.TxtPrinterStatus.TabIndex = 2;
            // 
            // LblFile
            // 
            this.LblFile.AutoSize = true;
            this.LblFile.Location = new System.Drawing.Point(12, 54);
            this.LblFile.Name = "LblFile";
            this.LblFile.Size = new System.Drawing.Size(56, 13);
            this.LblFile.TabIndex = 3;
            this.LblFile.Text = "Ticket File";
            // 
            // TxtFile
            // 
            this.TxtFile.Location = new System.Drawing.Point(84, 50);
            this.TxtFile.Name = "TxtFile";
            this.TxtFile.Size = new System.Drawing.Size(360, 20);
            this.TxtFile.TabIndex = 4;
            // 
            // CmdBrowse
            // 
            this.CmdBrowse.Location = new System.Drawing.Point(450, 48);
            this.CmdBrowse.Name = "CmdBrowse";
            this.CmdBrowse.Size = new System.Drawing.Size(30, 23);
            this.CmdBrowse.TabIndex = 5;
            this.CmdBrowse.Text = "...";
            this.CmdBrowse.UseVisualStyleBackColor = true;
            this.CmdBrowse.Click += new System.EventHandler(this.CmdBrowse_Click);
            // 
            // LblStartRecord
            // 
            this.LblStartRecord.AutoSize = true;
            this.LblStartRecord.Location = new System.Drawing.Point(12, 82);
            this.LblStartRecord.Name = "LblStartRecord";
            this.LblStartRecord.Size = new System.Drawing.Size(67, 13);
            this.LblStartRecord.TabIndex = 6;
            this.LblStartRecord.Text = "Start Record";
            // 
            // TxtStartRecord
            // 
            this.TxtStartRecord.Location = new System.Drawing.Point(84, 78);
            this.TxtStartRecord.Name = "TxtStartRecord";
            this.TxtStartRecord.Size = new System.Drawing.Size(60, 20);
            this.TxtStartRecord.TabIndex = 7;
            this.TxtStartRecord.Text = "1";
            // 
            // LblStartSerial
            // 
            this.LblStartSerial.AutoSize = true;
            this.LblStartSerial.Location = new System.Drawing.Point(156, 82);
            this.LblStartSerial.Name = "LblStartSerial";
            this.LblStartSerial.Size = new System.Drawing.Size(58, 13);
            this.LblStartSerial.TabIndex = 8;
            this.LblStartSerial.Text = "Start Serial";
            // 
            // TxtStartSerial
            // 
            this.TxtStartSerial.Location = new System.Drawing.Point(222, 78);
            this.TxtStartSerial.Name = "TxtStartSerial";
            this.TxtStartSerial.Size = new System.Drawing.Size(80, 20);
            this.TxtStartSerial.TabIndex = 9;
            this.TxtStartSerial.Text = "1";
            // 
            // CmdOpen
            // 
            this.CmdOpen.Location = new System.Drawing.Point(340, 76);
            this.CmdOpen.Name = "CmdOpen";
            this.CmdOpen.Size = new System.Drawing.Size(140, 25);
            this.CmdOpen.TabIndex = 10;
            this.CmdOpen.Text = "Open File";
            this.CmdOpen.UseVisualStyleBackColor = true;
            this.CmdOpen.Click += new System.EventHandler(this.CmdOpen_Click);
            // 
            // LblFileInfo
            // 
            this.LblFileInfo.Location = new System.Drawing.Point(12, 108);
            this.LblFileInfo.Name = "LblFileInfo";
            this.LblFileInfo.Size = new System.Drawing.Size(468, 20);
            this.LblFileInfo.TabIndex = 11;
            // 
            // CmdPrint
            // 
            this.CmdPrint.Location = new System.Drawing.Point(12, 132);
            this.CmdPrint.Name = "CmdPrint";
            this.CmdPrint.Size = new System.Drawing.Size(140, 25);
            this.CmdPrint.TabIndex = 12;
            this.CmdPrint.Text = "Print Tickets";
            this.CmdPrint.UseVisualStyleBackColor = true;
            this.CmdPrint.Click += new System.EventHandler(this.CmdPrint_Click);
            // 
            // TxtLog
            // 
            this.TxtLog.Location = new System.Drawing.Point(12, 166);
            this.TxtLog.Multiline = true;
            this.TxtLog.Name = "TxtLog";
            this.TxtLog.ReadOnly = true;
            this.TxtLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.TxtLog.Size = new System.Drawing.Size(468, 140);
            this.TxtLog.TabIndex = 13;
            // 
            // FrmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.LightSteelBlue;
            this.ClientSize = new System.Drawing.Size(494, 318);
            this.Controls.Add(this.TxtLog);
            this.Controls.Add(this.CmdPrint);
            this.Controls.Add(this.LblFileInfo);
            this.Controls.Add(this.CmdOpen);
            this.Controls.Add(this.TxtStartSerial);
            this.Controls.Add(this.LblStartSerial);
            this.Controls.Add(this.TxtStartRecord);
            this.Controls.Add(this.LblStartRecord);
            this.Controls.Add(this.CmdBrowse);
            this.Controls.Add(this.TxtFile);
            this.Controls.Add(this.LblFile);
            this.Controls.Add(this.TxtPrinterStatus);
            this.Controls.Add(this.LblStatus);
            this.Controls.Add(this.CmdSetup);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "FrmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Ticket Printer";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmMain_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        public System.Windows.Forms.Button CmdSetup;
        private System.Windows.Forms.Label LblStatus;
        public System.Windows.Forms.TextBox TxtPrinterStatus;
        private System.Windows.Forms.Label LblFile;
        public System.Windows.Forms.TextBox TxtFile;
        private System.Windows.Forms.Button CmdBrowse;
        private System.Windows.Forms.Label LblStartRecord;
        public System.Windows.Forms.TextBox TxtStartRecord;
        private System.Windows.Forms.Label LblStartSerial;
        public System.Windows.Forms.TextBox TxtStartSerial;
        public System.Windows.Forms.Button CmdOpen;
        public System.Windows.Forms.Label LblFileInfo;
        public System.Windows.Forms.Button CmdPrint;
        public System.Windows.Forms.TextBox TxtLog;
    }
}
