namespace TicketPrinter
{
    partial class FrmChoice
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmChoice));
            this.CmdOk2 = new System.Windows.Forms.Button();
            this.CmdCancel2 = new System.Windows.Forms.Button();
            this.option10 = new System.Windows.Forms.RadioButton();
            this.option9 = new System.Windows.Forms.RadioButton();
            this.option8 = new System.Windows.Forms.RadioButton();
            this.option7 = new System.Windows.Forms.RadioButton();
            this.option6 = new System.Windows.Forms.RadioButton();
            this.option5 = new System.Windows.Forms.RadioButton();
            this.option4 = new System.Windows.Forms.RadioButton();
            this.option3 = new System.Windows.Forms.RadioButton();
            this.option2 = new System.Windows.Forms.RadioButton();
            this.option1 = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // CmdOk2
            // 
            this.CmdOk2.BackColor = System.Drawing.SystemColors.ControlDark;
            this.CmdOk2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CmdOk2.Location = new System.Drawing.Point(121, 203);
            this.CmdOk2.Name = "CmdOk2";
            this.CmdOk2.Size = new System.Drawing.Size(75, 23);
            this.CmdOk2.TabIndex = 22;
            this.CmdOk2.Text = "OK";
            this.CmdOk2.UseVisualStyleBackColor = false;
            this.CmdOk2.Click += new System.EventHandler(this.CmdOk2_Click);
            // 
            // CmdCancel2
            // 
            this.CmdCancel2.BackColor = System.Drawing.SystemColors.ControlDark;
            this.CmdCancel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CmdCancel2.Location = new System.Drawing.Point(202, 203);
            this.CmdCancel2.Name = "CmdCancel2";
            this.CmdCancel2.Size = new System.Drawing.Size(75, 23);
            this.CmdCancel2.TabIndex = 23;
            this.CmdCancel2.Text = "Cancel";
            this.CmdCancel2.UseVisualStyleBackColor = false;
            this.CmdCancel2.Click += new System.EventHandler(this.CmdCancel2_Click);
            // 
            // option10
            // 
            this.option10.AutoSize = true;
            this.option10.Font = new System.Drawing.Font("Comic Sans MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.option10.Location = new System.Drawing.Point(173, 155);
            this.option10.Name = "option10";
            this.option10.Size = new System.Drawing.Size(14, 13);
            this.option10.TabIndex = 21;
            this.option10.TabStop = true;
            this.option10.UseVisualStyleBackColor = true;
            // 
            // option9
            // 
            this.option9.AutoSize = true;
            this.option9.Font = new System.Drawing.Font("Comic Sans MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.option9.Location = new System.Drawing.Point(173, 118);
            this.option9.Name = "option9";
            this.option9.Size = new System.Drawing.Size(14, 13);
            this.option9.TabIndex = 20;
            this.option9.TabStop = true;
            this.option9.UseVisualStyleBackColor = true;
            // 
            // option8
            // 
            this.option8.AutoSize = true;
            this.option8.Font = new System.Drawing.Font("Comic Sans MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.option8.Location = new System.Drawing.Point(173, 82);
            this.option8.Name = "option8";
            this.option8.Size = new System.Drawing.Size(14, 13);
            this.option8.TabIndex = 19;
            this.option8.TabStop = true;
            this.option8.UseVisualStyleBackColor = true;
            // 
            // option7
            // 
            this.option7.AutoSize = true;
            this.option7.Font = new System.Drawing.Font("Comic Sans MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.option7.Location = new System.Drawing.Point(173, 45);
            this.option7.Name = "option7";
            this.option7.Size = new System.Drawing.Size(14, 13);
            this.option7.TabIndex = 18;
            this.option7.TabStop = true;
            this.option7.UseVisualStyleBackColor = true;
            // 
            // option6
            // 
            this.option6.AutoSize = true;
            this.option6.Font = new System.Drawing.Font("Comic Sans MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.option6.Location = new System.Drawing.Point(173, 10);
            this.option6.Name = "option6";
            this.option6.Size = new System.Drawing.Size(14, 13);
            this.option6.TabIndex = 17;
            this.option6.TabStop = true;
            this.option6.UseVisualStyleBackColor = true;
            // 
            // option5
            // 
            this.option5.AutoSize = true;
            this.option5.Font = new System.Drawing.Font("Comic Sans MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.option5.Location = new System.Drawing.Point(36, 155);
            this.option5.Name = "option5";
            this.option5.Size = new System.Drawing.Size(14, 13);
            this.option5.TabIndex = 16;
            this.option5.TabStop = true;
            this.option5.UseVisualStyleBackColor = true;
            // 
            // option4
            // 
            this.option4.AutoSize = true;
            this.option4.Font = new System.Drawing.Font("Comic Sans MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.option4.Location = new System.Drawing.Point(36, 118);
            this.option4.Name = "option4";
            this.option4.Size = new System.Drawing.Size(14, 13);
            this.option4.TabIndex = 15;
            this.option4.TabStop = true;
            this.option4.UseVisualStyleBackColor = true;
            // 
            // option3
            // 
            this.option3.AutoSize = true;
            this.option3.Font = new System.Drawing.Font("Comic Sans MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.option3.Location = new System.Drawing.Point(36, 82);
            this.option3.Name = "option3";
            this.option3.Size = new System.Drawing.Size(14, 13);
            this.option3.TabIndex = 14;
            this.option3.TabStop = true;
            this.option3.UseVisualStyleBackColor = true;
            // 
            // option2
            // 
            this.option2.AutoSize = true;
            this.option2.Font = new System.Drawing.Font("Comic Sans MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.option2.Location = new System.Drawing.Point(36, 45);
            this.option2.Name = "option2";
            this.option2.Size = new System.Drawing.Size(14, 13);
            this.option2.TabIndex = 13;
            this.option2.TabStop = true;
            this.option2.UseVisualStyleBackColor = true;
            // 
            // option1
            // 
            this.option1.AutoSize = true;
            this.option1.Font = new System.Drawing.Font("Comic Sans MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.option1.Location = new System.Drawing.Point(36, 10);
            this.option1.Name = "option1";
            this.option1.Size = new System.Drawing.Size(14, 13);
            this.option1.TabIndex = 12;
            this.option1.TabStop = true;
            this.option1.UseVisualStyleBackColor = true;
            // 
            // FrmChoice
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.SteelBlue;
            this.ClientSize = new System.Drawing.Size(334, 236);
            this.Controls.Add(this.CmdCancel2);
            this.Controls.Add(this.CmdOk2);
            this.Controls.Add(this.option10);
            this.Controls.Add(this.option9);
            this.Controls.Add(this.option8);
            this.Controls.Add(this.option7);
            this.Controls.Add(this.option6);
            this.Controls.Add(this.option5);
            this.Controls.Add(this.option4);
            this.Controls.Add(this.option3);
            this.Controls.Add(this.option2);
            this.Controls.Add(this.option1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmChoice";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FrmChoice";
            this.Load += new System.EventHandler(this.FrmChoice_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Button CmdOk2;
        private System.Windows.Forms.Button CmdCancel2;
        private System.Windows.Forms.RadioButton option10;
        private System.Windows.Forms.RadioButton option9;
        private System.Windows.Forms.RadioButton option8;
        private System.Windows.Forms.RadioButton option7;
        private System.Windows.Forms.RadioButton option6;
        private System.Windows.Forms.RadioButton option5;
        private System.Windows.Forms.RadioButton option4;
        private System.Windows.Forms.RadioButton option3;
        private System.Windows.Forms.RadioButton option2;
        private System.Windows.Forms.RadioButton option1;
    }
}
