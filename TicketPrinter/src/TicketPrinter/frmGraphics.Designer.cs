namespace TicketPrinter
{
    partial class FrmGraphics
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmGraphics));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.OptJpg = new System.Windows.Forms.RadioButton();
            this.OptBmp = new System.Windows.Forms.RadioButton();
            this.OptPcx = new System.Windows.Forms.RadioButton();
            this.CmdPrint = new System.Windows.Forms.Button();
            this.CmdDown = new System.Windows.Forms.Button();
            this.CmdClearDown = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.OptJpg);
            this.groupBox1.Controls.Add(this.OptBmp);
            this.groupBox1.Controls.Add(this.OptPcx);
            this.groupBox1.Font = new System.Drawing.Font("Comic Sans MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(202, 46);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Graphic Format";
            // 
            // OptJpg
            // 
            this.OptJpg.AutoSize = true;
            this.OptJpg.Location = new System.Drawing.Point(76, 19);
            this.OptJpg.Name = "OptJpg";
            this.OptJpg.Size = new System.Drawing.Size(46, 20);
            this.OptJpg.TabIndex = 2;
            this.OptJpg.TabStop = true;
            this.OptJpg.Text = "JPG";
            this.OptJpg.UseVisualStyleBackColor = true;
            this.OptJpg.Visible = false;
            this.OptJpg.CheckedChanged += new System.EventHandler(this.OptJpg_CheckedChanged);
            // 
            // OptBmp
            // 
            this.OptBmp.AutoSize = true;
            this.OptBmp.Location = new System.Drawing.Point(134, 19);
            this.OptBmp.Name = "OptBmp";
            this.OptBmp.Size = new System.Drawing.Size(50, 20);
            this.OptBmp.TabIndex = 1;
            this.OptBmp.TabStop = true;
            this.OptBmp.Text = "BMP";
            this.OptBmp.UseVisualStyleBackColor = true;
            this.OptBmp.CheckedChanged += new System.EventHandler(this.OptBmp_CheckedChanged);
            // 
            // OptPcx
            // 
            this.OptPcx.AutoSize = true;
            this.OptPcx.Location = new System.Drawing.Point(24, 19);
            this.OptPcx.Name = "OptPcx";
            this.OptPcx.Size = new System.Drawing.Size(47, 20);
            this.OptPcx.TabIndex = 0;
            this.OptPcx.TabStop = true;
            this.OptPcx.Text = "PCX\r\n";
            this.OptPcx.UseVisualStyleBackColor = true;
            this.OptPcx.CheckedChanged += new System.EventHandler(this.OptPcx_CheckedChanged);
            // 
            // CmdPrint
            // 
            this.CmdPrint.BackColor = System.Drawing.SystemColors.ControlDark;
            this.CmdPrint.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CmdPrint.Location = new System.Drawing.Point(12, 64);
            this.CmdPrint.Name = "CmdPrint";
            this.CmdPrint.Size = new System.Drawing.Size(98, 30);
            this.CmdPrint.TabIndex = 1;
            this.CmdPrint.Text = "Print File";
            this.CmdPrint.UseVisualStyleBackColor = false;
            this.CmdPrint.Click += new System.EventHandler(this.CmdPrint_Click);
            // 
            // CmdDown
            // 
            this.CmdDown.BackColor = System.Drawing.SystemColors.ControlDark;
            this.CmdDown.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CmdDown.Location = new System.Drawing.Point(116, 64);
            this.CmdDown.Name = "CmdDown";
            this.CmdDown.Size = new System.Drawing.Size(98, 30);
            this.CmdDown.TabIndex = 2;
            this.CmdDown.Text = "Download File";
            this.CmdDown.UseVisualStyleBackColor = false;
            this.CmdDown.Click += new System.EventHandler(this.CmdDown_Click);
            // 
            // CmdClearDown
            // 
            this.CmdClearDown.BackColor = System.Drawing.SystemColors.ControlDark;
            this.CmdClearDown.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CmdClearDown.Location = new System.Drawing.Point(12, 100);
            this.CmdClearDown.Name = "CmdClearDown";
            this.CmdClearDown.Size = new System.Drawing.Size(202, 30);
            this.CmdClearDown.TabIndex = 3;
            this.CmdClearDown.Text = "Clear Printer Download Space";
            this.CmdClearDown.UseVisualStyleBackColor = false;
            this.CmdClearDown.Click += new System.EventHandler(this.CmdClearDown_Click);
            // 
            // FrmGraphics
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.SteelBlue;
            this.ClientSize = new System.Drawing.Size(230, 139);
            this.Controls.Add(this.CmdClearDown);
            this.Controls.Add(this.CmdDown);
            this.Controls.Add(this.CmdPrint);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmGraphics";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Graphics";
            this.Load += new System.EventHandler(this.FrmGraphics_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton OptBmp;
        private System.Windows.Forms.RadioButton OptPcx;
        private System.Windows.Forms.Button CmdPrint;
        private System.Windows.Forms.Button CmdDown;
        private System.Windows.Forms.Button CmdClearDown;
        private System.Windows.Forms.RadioButton OptJpg;
    }
}
