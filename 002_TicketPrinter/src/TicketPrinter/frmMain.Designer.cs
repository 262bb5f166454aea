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
            // FrmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.LightSteelBlue;
            this.ClientSize = new System.Drawing.Size(494, 50);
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
    }
}
