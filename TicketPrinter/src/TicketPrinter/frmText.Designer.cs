namespace TicketPrinter
{
    partial class FrmText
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
            this.TxtText = new System.Windows.Forms.TextBox();
            this.CmdOk = new System.Windows.Forms.Button();
            this.CmdCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // TxtText
            // 
            this.TxtText.Location = new System.Drawing.Point(12, 12);
            this.TxtText.Multiline = true;
            this.TxtText.Name = "TxtText";
            this.TxtText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.TxtText.Size = new System.Drawing.Size(360, 90);
            this.TxtText.TabIndex = 0;
            // 
            // CmdOk
            // 
            this.CmdOk.Location = new System.Drawing.Point(166, 110);
            this.CmdOk.Name = "CmdOk";
            this.CmdOk.Size = new System.Drawing.Size(100, 25);
            this.CmdOk.TabIndex = 1;
            this.CmdOk.Text = "OK";
            this.CmdOk.UseVisualStyleBackColor = true;
            this.CmdOk.Click += new System.EventHandler(this.CmdOk_Click);
            // 
            // CmdCancel
            // 
            this.CmdCancel.Location = new System.Drawing.Point(272, 110);
            this.CmdCancel.Name = "CmdCancel";
            this.CmdCancel.Size = new System.Drawing.Size(100, 25);
            this.CmdCancel.TabIndex = 2;
            this.CmdCancel.Text = "Cancel";
            this.CmdCancel.UseVisualStyleBackColor = true;
            this.CmdCancel.Click += new System.EventHandler(this.CmdCancel_Click);
            // 
            // FrmText
            // 
            this.CancelButton = this.CmdCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(384, 147);
            this.Controls.Add(this.CmdCancel);
            this.Controls.Add(this.CmdOk);
            this.Controls.Add(this.TxtText);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "FrmText";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FGL Send Text";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        public System.Windows.Forms.TextBox TxtText;
        public System.Windows.Forms.Button CmdOk;
        public System.Windows.Forms.Button CmdCancel;
    }
}
