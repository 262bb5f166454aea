namespace TicketPrinter
{
    partial class PrinterSettings
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                port_shutdown();
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrinterSettings));
            this.LstInterface = new System.Windows.Forms.ComboBox();
            this.contextMenuHelp = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CmdClear = new System.Windows.Forms.Button();
            this.Txtinterface = new System.Windows.Forms.TextBox();
            this.Txtready = new System.Windows.Forms.TextBox();
            this.TxtStatus = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.FrmSound = new System.Windows.Forms.GroupBox();
            this.OptOff = new System.Windows.Forms.RadioButton();
            this.OptOn = new System.Windows.Forms.RadioButton();
            this.FrmStatus = new System.Windows.Forms.GroupBox();
            this.OptNo = new System.Windows.Forms.RadioButton();
            this.OptYes = new System.Windows.Forms.RadioButton();
            this.FrmUSB = new System.Windows.Forms.GroupBox();
            this.CmdTime = new System.Windows.Forms.Button();
            this.CmdPick = new System.Windows.Forms.Button();
            this.CmdStatus = new System.Windows.Forms.Button();
            this.CmdScan = new System.Windows.Forms.Button();
            this.lblsn = new System.Windows.Forms.Label();
            this.serial_number = new System.Windows.Forms.TextBox();
            this.FrmEth = new System.Windows.Forms.GroupBox();
            this.CmdConnect = new System.Windows.Forms.Button();
            this.CmdPing = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.IP_Address = new System.Windows.Forms.TextBox();
            this.FrmOperation = new System.Windows.Forms.GroupBox();
            this.CmdPath = new System.Windows.Forms.Button();
            this.CmdStatusPorts = new System.Windows.Forms.Button();
            this.CmdFGLForPCL = new System.Windows.Forms.Button();
            this.CmdEthMode = new System.Windows.Forms.Button();
            this.CmdPathType = new System.Windows.Forms.Button();
            this.CmdBiDirParallel = new System.Windows.Forms.Button();
            this.Cmd_Logo_Test = new System.Windows.Forms.Button();
            this.CmdOther = new System.Windows.Forms.Button();
            this.CmdTTF = new System.Windows.Forms.Button();
            this.CmdGraph = new System.Windows.Forms.Button();
            this.CmdClrDls = new System.Windows.Forms.Button();
            this.CmdValue = new System.Windows.Forms.Button();
            this.CmdText = new System.Windows.Forms.Button();
            this.CmdPCLTT = new System.Windows.Forms.Button();
            this.CmdFGLTT = new System.Windows.Forms.Button();
            this.CmdPCLFF = new System.Windows.Forms.Button();
            this.CmdFGLFF = new System.Windows.Forms.Button();
            this.CmdRead = new System.Windows.Forms.Button();
            this.FrmMessage = new System.Windows.Forms.GroupBox();
            this.lstResult = new System.Windows.Forms.ListBox();
            this.FrmParallel = new System.Windows.Forms.GroupBox();
            this.FrmSerial = new System.Windows.Forms.GroupBox();
            this.TxtBits = new System.Windows.Forms.TextBox();
            this.TxtParity = new System.Windows.Forms.TextBox();
            this.TxtBaud = new System.Windows.Forms.TextBox();
            this.LblSer = new System.Windows.Forms.Label();
            this.ShpRTS = new System.Windows.Forms.TextBox();
            this.ShpCD = new System.Windows.Forms.TextBox();
            this.ShpRD = new System.Windows.Forms.TextBox();
            this.ShpTD = new System.Windows.Forms.TextBox();
            this.ShpDTR = new System.Windows.Forms.TextBox();
            this.ShpDSR = new System.Windows.Forms.TextBox();
            this.ShpCTS = new System.Windows.Forms.TextBox();
            this.LblRTS = new System.Windows.Forms.Label();
            this.LblCD = new System.Windows.Forms.Label();
            this.LblRD = new System.Windows.Forms.Label();
            this.LblDSR = new System.Windows.Forms.Label();
            this.LblDTR = new System.Windows.Forms.Label();
            this.LblTD = new System.Windows.Forms.Label();
            this.LblCTS = new System.Windows.Forms.Label();
            this.FrmLinks = new System.Windows.Forms.GroupBox();
            this.LnkBoca1 = new System.Windows.Forms.LinkLabel();
            this.LnkBoca3 = new System.Windows.Forms.LinkLabel();
            this.LnkBoca2 = new System.Windows.Forms.LinkLabel();
            this.testbutton = new System.Windows.Forms.Button();
            this.contextMenuHelp.SuspendLayout();
            this.FrmSound.SuspendLayout();
            this.FrmStatus.SuspendLayout();
            this.FrmUSB.SuspendLayout();
            this.FrmEth.SuspendLayout();
            this.FrmOperation.SuspendLayout();
            this.FrmMessage.SuspendLayout();
            this.FrmParallel.SuspendLayout();
            this.FrmSerial.SuspendLayout();
            this.FrmLinks.SuspendLayout();
            this.SuspendLayout();
            // 
            // LstInterface
            // 
            this.LstInterface.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LstInterface.FormattingEnabled = true;
            this.LstInterface.Items.AddRange(new object[] {
            "Printer Driver",
            "Printer Interface"});
            this.LstInterface.Location = new System.Drawing.Point(14, 24);
            this.LstInterface.Name = "LstInterface";
            this.LstInterface.Size = new System.Drawing.Size(174, 21);
            this.LstInterface.TabIndex = 0;
            this.LstInterface.Tag = "";
            this.LstInterface.Text = "Select A Printer";
            this.LstInterface.SelectedIndexChanged += new System.EventHandler(this.LstInterface_SelectedIndexChanged);
            // 
            // contextMenuHelp
            // 
            this.contextMenuHelp.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.helpToolStripMenuItem});
            this.contextMenuHelp.Name = "contextMenuHelp";
            this.contextMenuHelp.Size = new System.Drawing.Size(100, 26);
            this.contextMenuHelp.Text = "Help";
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(99, 22);
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // CmdClear
            // 
            this.CmdClear.BackColor = System.Drawing.SystemColors.ControlDark;
            this.CmdClear.ContextMenuStrip = this.contextMenuHelp;
            this.CmdClear.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CmdClear.Location = new System.Drawing.Point(302, 568);
            this.CmdClear.Name = "CmdClear";
            this.CmdClear.Size = new System.Drawing.Size(121, 22);
            this.CmdClear.TabIndex = 5;
            this.CmdClear.Text = "Clear Messages";
            this.CmdClear.UseVisualStyleBackColor = false;
            this.CmdClear.Click += new System.EventHandler(this.CmdClear_Click);
            // 
            // Txtinterface
            // 
            this.Txtinterface.Font = new System.Drawing.Font("Comic Sans MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Txtinterface.Location = new System.Drawing.Point(220, 24);
            this.Txtinterface.Name = "Txtinterface";
            this.Txtinterface.Size = new System.Drawing.Size(191, 23);
            this.Txtinterface.TabIndex = 6;
            this.Txtinterface.TabStop = false;
            this.Txtinterface.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Txtready
            // 
            this.Txtready.Font = new System.Drawing.Font("Comic Sans MS", 8.25F, System.Drawing.FontStyle.Bold);
            this.Txtready.Location = new System.Drawing.Point(430, 22);
            this.Txtready.Name = "Txtready";
            this.Txtready.Size = new System.Drawing.Size(121, 23);
            this.Txtready.TabIndex = 7;
            this.Txtready.TabStop = false;
            this.Txtready.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // TxtStatus
            // 
            this.TxtStatus.Font = new System.Drawing.Font("Comic Sans MS", 8.25F, System.Drawing.FontStyle.Bold);
            this.TxtStatus.Location = new System.Drawing.Point(560, 22);
            this.TxtStatus.Name = "TxtStatus";
            this.TxtStatus.Size = new System.Drawing.Size(201, 23);
            this.TxtStatus.TabIndex = 8;
            this.TxtStatus.TabStop = false;
            this.TxtStatus.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(217, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(75, 13);
            this.label1.TabIndex = 9;
            this.label1.Text = "Current Port";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(427, 6);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(78, 13);
            this.label2.TabIndex = 10;
            this.label2.Text = "Printer State";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(557, 6);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(63, 13);
            this.label3.TabIndex = 11;
            this.label3.Text = "Response";
            // 
            // FrmSound
            // 
            this.FrmSound.Controls.Add(this.OptOff);
            this.FrmSound.Controls.Add(this.OptOn);
            this.FrmSound.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FrmSound.Location = new System.Drawing.Point(475, 565);
            this.FrmSound.Name = "FrmSound";
            this.FrmSound.Size = new System.Drawing.Size(110, 30);
            this.FrmSound.TabIndex = 12;
            this.FrmSound.TabStop = false;
            this.FrmSound.Text = "Sound";
            // 
            // OptOff
            // 
            this.OptOff.AutoSize = true;
            this.OptOff.Location = new System.Drawing.Point(54, 11);
            this.OptOff.Name = "OptOff";
            this.OptOff.Size = new System.Drawing.Size(42, 17);
            this.OptOff.TabIndex = 14;
            this.OptOff.Text = "Off";
            this.OptOff.UseVisualStyleBackColor = true;
            this.OptOff.CheckedChanged += new System.EventHandler(this.OptOff_CheckedChanged);
            // 
            // OptOn
            // 
            this.OptOn.AutoSize = true;
            this.OptOn.Checked = true;
            this.OptOn.Location = new System.Drawing.Point(6, 11);
            this.OptOn.Name = "OptOn";
            this.OptOn.Size = new System.Drawing.Size(41, 17);
            this.OptOn.TabIndex = 14;
            this.OptOn.TabStop = true;
            this.OptOn.Text = "On";
            this.OptOn.UseVisualStyleBackColor = true;
            this.OptOn.CheckedChanged += new System.EventHandler(this.OptOn_CheckedChanged);
            // 
            // FrmStatus
            // 
            this.FrmStatus.Controls.Add(this.OptNo);
            this.FrmStatus.Controls.Add(this.OptYes);
            this.FrmStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FrmStatus.Location = new System.Drawing.Point(10, 50);
            this.FrmStatus.Name = "FrmStatus";
            this.FrmStatus.Size = new System.Drawing.Size(123, 30);
            this.FrmStatus.TabIndex = 13;
            this.FrmStatus.TabStop = false;
            this.FrmStatus.Text = "Wait For Status";
            // 
            // OptNo
            // 
            this.OptNo.AutoSize = true;
            this.OptNo.Checked = true;
            this.OptNo.Location = new System.Drawing.Point(65, 11);
            this.OptNo.Name = "OptNo";
            this.OptNo.Size = new System.Drawing.Size(41, 17);
            this.OptNo.TabIndex = 15;
            this.OptNo.TabStop = true;
            this.OptNo.Text = "No";
            this.OptNo.UseVisualStyleBackColor = true;
            this.OptNo.CheckedChanged += new System.EventHandler(this.OptNo_CheckedChanged);
            // 
            // OptYes
            // 
            this.OptYes.AutoSize = true;
            this.OptYes.Location = new System.Drawing.Point(8, 11);
            this.OptYes.Name = "OptYes";
            this.OptYes.Size = new System.Drawing.Size(46, 17);
            this.OptYes.TabIndex = 14;
            this.OptYes.Text = "Yes";
            this.OptYes.UseVisualStyleBackColor = true;
            this.OptYes.CheckedChanged += new System.EventHandler(this.OptYes_CheckedChanged);
            // 
            // FrmUSB
            // 
            this.FrmUSB.Controls.Add(this.CmdTime);
            this.FrmUSB.Controls.Add(this.CmdPick);
            this.FrmUSB.Controls.Add(this.CmdStatus);
            this.FrmUSB.Controls.Add(this.CmdScan);
            this.FrmUSB.Controls.Add(this.lblsn);
            this.FrmUSB.Controls.Add(this.serial_number);
            this.FrmUSB.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FrmUSB.Location = new System.Drawing.Point(394, 51);
            this.FrmUSB.Name = "FrmUSB";
            this.FrmUSB.Size = new System.Drawing.Size(157, 87);
            this.FrmUSB.TabIndex = 14;
            this.FrmUSB.TabStop = false;
            this.FrmUSB.Text = "USB/HID";
            // 
            // CmdTime
            // 
            this.CmdTime.BackColor = System.Drawing.SystemColors.ControlDark;
            this.CmdTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CmdTime.Location = new System.Drawing.Point(81, 58);
            this.CmdTime.Name = "CmdTime";
            this.CmdTime.Size = new System.Drawing.Size(70, 22);
            this.CmdTime.TabIndex = 20;
            this.CmdTime.Text = "Timeout";
            this.CmdTime.UseVisualStyleBackColor = false;
            this.CmdTime.Click += new System.EventHandler(this.CmdTime_Click);
            // 
            // CmdPick
            // 
            this.CmdPick.BackColor = System.Drawing.SystemColors.ControlDark;
            this.CmdPick.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CmdPick.Location = new System.Drawing.Point(81, 35);
            this.CmdPick.Name = "CmdPick";
            this.CmdPick.Size = new System.Drawing.Size(70, 22);
            this.CmdPick.TabIndex = 19;
            this.CmdPick.Text = "Pick";
            this.CmdPick.UseVisualStyleBackColor = false;
            this.CmdPick.Click += new System.EventHandler(this.CmdPick_Click);
            // 
            // CmdStatus
            // 
            this.CmdStatus.BackColor = System.Drawing.SystemColors.ControlDark;
            this.CmdStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CmdStatus.Location = new System.Drawing.Point(6, 59);
            this.CmdStatus.Name = "CmdStatus";
            this.CmdStatus.Size = new System.Drawing.Size(70, 22);
            this.CmdStatus.TabIndex = 18;
            this.CmdStatus.Text = "Status";
            this.CmdStatus.UseVisualStyleBackColor = false;
            this.CmdStatus.Click += new System.EventHandler(this.CmdStatus_Click);
            // 
            // CmdScan
            // 
            this.CmdScan.BackColor = System.Drawing.SystemColors.ControlDark;
            this.CmdScan.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CmdScan.Location = new System.Drawing.Point(6, 35);
            this.CmdScan.Name = "CmdScan";
            this.CmdScan.Size = new System.Drawing.Size(70, 22);
            this.CmdScan.TabIndex = 17;
            this.CmdScan.Text = "Scan";
            this.CmdScan.UseVisualStyleBackColor = false;
            this.CmdScan.Click += new System.EventHandler(this.CmdScan_Click);
            // 
            // lblsn
            // 
            this.lblsn.AutoSize = true;
            this.lblsn.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblsn.Location = new System.Drawing.Point(6, 17);
            this.lblsn.Name = "lblsn";
            this.lblsn.Size = new System.Drawing.Size(57, 12);
            this.lblsn.TabIndex = 16;
            this.lblsn.Text = "Printer SN";
            // 
            // serial_number
            // 
            this.serial_number.Enabled = false;
            this.serial_number.Font = new System.Drawing.Font("Comic Sans MS", 8.25F, System.Drawing.FontStyle.Bold);
            this.serial_number.Location = new System.Drawing.Point(67, 10);
            this.serial_number.Name = "serial_number";
            this.serial_number.ReadOnly = true;
            this.serial_number.Size = new System.Drawing.Size(83, 23);
            this.serial_number.TabIndex = 16;
            this.serial_number.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // FrmEth
            // 
            this.FrmEth.Controls.Add(this.CmdConnect);
            this.FrmEth.Controls.Add(this.CmdPing);
            this.FrmEth.Controls.Add(this.label4);
            this.FrmEth.Controls.Add(this.IP_Address);
            this.FrmEth.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FrmEth.Location = new System.Drawing.Point(592, 51);
            this.FrmEth.Name = "FrmEth";
            this.FrmEth.Size = new System.Drawing.Size(169, 87);
            this.FrmEth.TabIndex = 15;
            this.FrmEth.TabStop = false;
            this.FrmEth.Text = "Ethernet";
            // 
            // CmdConnect
            // 
            this.CmdConnect.BackColor = System.Drawing.SystemColors.ControlDark;
            this.CmdConnect.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CmdConnect.Location = new System.Drawing.Point(82, 58);
            this.CmdConnect.Name = "CmdConnect";
            this.CmdConnect.Size = new System.Drawing.Size(81, 22);
            this.CmdConnect.TabIndex = 22;
            this.CmdConnect.Text = "Connect";
            this.CmdConnect.UseVisualStyleBackColor = false;
            this.CmdConnect.Click += new System.EventHandler(this.CmdConnect_Click);
            // 
            // CmdPing
            // 
            this.CmdPing.BackColor = System.Drawing.SystemColors.ControlDark;
            this.CmdPing.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CmdPing.Location = new System.Drawing.Point(6, 58);
            this.CmdPing.Name = "CmdPing";
            this.CmdPing.Size = new System.Drawing.Size(70, 22);
            this.CmdPing.TabIndex = 21;
            this.CmdPing.Text = "Ping";
            this.CmdPing.UseVisualStyleBackColor = false;
            this.CmdPing.Click += new System.EventHandler(this.CmdPing_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(46, 15);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(61, 12);
            this.label4.TabIndex = 18;
            this.label4.Text = "IP Address";
            // 
            // IP_Address
            // 
            this.IP_Address.Font = new System.Drawing.Font("Comic Sans MS", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.IP_Address.Location = new System.Drawing.Point(6, 30);
            this.IP_Address.Name = "IP_Address";
            this.IP_Address.Size = new System.Drawing.Size(156, 28);
            this.IP_Address.TabIndex = 17;
            this.IP_Address.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // FrmOperation
            // 
            this.FrmOperation.Controls.Add(this.CmdStatusPorts);
            this.FrmOperation.Controls.Add(this.CmdFGLForPCL);
            this.FrmOperation.Controls.Add(this.CmdEthMode);
            this.FrmOperation.Controls.Add(this.CmdPathType);
            this.FrmOperation.Controls.Add(this.CmdBiDirParallel);
            this.FrmOperation.Controls.Add(this.CmdPath);
            this.FrmOperation.Controls.Add(this.Cmd_Logo_Test);
            this.FrmOperation.Controls.Add(this.CmdOther);
            this.FrmOperation.Controls.Add(this.CmdTTF);
            this.FrmOperation.Controls.Add(this.CmdGraph);
            this.FrmOperation.Controls.Add(this.CmdClrDls);
            this.FrmOperation.Controls.Add(this.CmdValue);
            this.FrmOperation.Controls.Add(this.CmdText);
            this.FrmOperation.Controls.Add(this.CmdPCLTT);
            this.FrmOperation.Controls.Add(this.CmdFGLTT);
            this.FrmOperation.Controls.Add(this.CmdPCLFF);
            this.FrmOperation.Controls.Add(this.CmdFGLFF);
            this.FrmOperation.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FrmOperation.Location = new System.Drawing.Point(14, 144);
            this.FrmOperation.Name = "FrmOperation";
            this.FrmOperation.Size = new System.Drawing.Size(747, 150);
            this.FrmOperation.TabIndex = 45;
            this.FrmOperation.TabStop = false;
            this.FrmOperation.Text = "Printer Operation";
            // 
            // CmdStatusPorts
            // 
            this.CmdStatusPorts.BackColor = System.Drawing.SystemColors.ControlDark;
            this.CmdStatusPorts.Location = new System.Drawing.Point(23, 87);
            this.CmdStatusPorts.Name = "CmdStatusPorts";
            this.CmdStatusPorts.Size = new System.Drawing.Size(140, 25);
            this.CmdStatusPorts.TabIndex = 12;
            this.CmdStatusPorts.Text = "Status Ports";
            this.CmdStatusPorts.UseVisualStyleBackColor = false;
            this.CmdStatusPorts.Click += new System.EventHandler(this.CmdStatusPorts_Click);
            // 
            // CmdFGLForPCL
            // 
            this.CmdFGLForPCL.BackColor = System.Drawing.SystemColors.ControlDark;
            this.CmdFGLForPCL.Location = new System.Drawing.Point(206, 87);
            this.CmdFGLForPCL.Name = "CmdFGLForPCL";
            this.CmdFGLForPCL.Size = new System.Drawing.Size(140, 25);
            this.CmdFGLForPCL.TabIndex = 13;
            this.CmdFGLForPCL.Text = "FGL For PCL";
            this.CmdFGLForPCL.UseVisualStyleBackColor = false;
            this.CmdFGLForPCL.Click += new System.EventHandler(this.CmdFGLForPCL_Click);
            // 
            // CmdEthMode
            // 
            this.CmdEthMode.BackColor = System.Drawing.SystemColors.ControlDark;
            this.CmdEthMode.Location = new System.Drawing.Point(386, 87);
            this.CmdEthMode.Name = "CmdEthMode";
            this.CmdEthMode.Size = new System.Drawing.Size(140, 25);
            this.CmdEthMode.TabIndex = 14;
            this.CmdEthMode.Text = "Ethernet Port Mode";
            this.CmdEthMode.UseVisualStyleBackColor = false;
            this.CmdEthMode.Click += new System.EventHandler(this.CmdEthMode_Click);
            // 
            // CmdPathType
            // 
            this.CmdPathType.BackColor = System.Drawing.SystemColors.ControlDark;
            this.CmdPathType.Location = new System.Drawing.Point(574, 87);
            this.CmdPathType.Name = "CmdPathType";
            this.CmdPathType.Size = new System.Drawing.Size(140, 25);
            this.CmdPathType.TabIndex = 15;
            this.CmdPathType.Text = "Path Type";
            this.CmdPathType.UseVisualStyleBackColor = false;
            this.CmdPathType.Click += new System.EventHandler(this.CmdPathType_Click);
            // 
            // CmdBiDirParallel
            // 
            this.CmdBiDirParallel.BackColor = System.Drawing.SystemColors.ControlDark;
            this.CmdBiDirParallel.Location = new System.Drawing.Point(23, 111);
            this.CmdBiDirParallel.Name = "CmdBiDirParallel";
            this.CmdBiDirParallel.Size = new System.Drawing.Size(140, 25);
            this.CmdBiDirParallel.TabIndex = 16;
            this.CmdBiDirParallel.Text = "Bi-Directional Parallel";
            this.CmdBiDirParallel.UseVisualStyleBackColor = false;
            this.CmdBiDirParallel.Click += new System.EventHandler(this.CmdBiDirParallel_Click);
            // 
            // CmdPath
            // 
            this.CmdPath.BackColor = System.Drawing.SystemColors.ControlDark;
            this.CmdPath.Location = new System.Drawing.Point(574, 63);
            this.CmdPath.Name = "CmdPath";
            this.CmdPath.Size = new System.Drawing.Size(140, 25);
            this.CmdPath.TabIndex = 11;
            this.CmdPath.Text = "Set Path";
            this.CmdPath.UseVisualStyleBackColor = false;
            this.CmdPath.Click += new System.EventHandler(this.CmdPath_Click);
            // 
            // Cmd_Logo_Test
            // 
            this.Cmd_Logo_Test.BackColor = System.Drawing.SystemColors.ControlDark;
            this.Cmd_Logo_Test.Location = new System.Drawing.Point(206, 63);
            this.Cmd_Logo_Test.Name = "Cmd_Logo_Test";
            this.Cmd_Logo_Test.Size = new System.Drawing.Size(140, 25);
            this.Cmd_Logo_Test.TabIndex = 58;
            this.Cmd_Logo_Test.Text = "Download Logo Test";
            this.Cmd_Logo_Test.UseVisualStyleBackColor = false;
            this.Cmd_Logo_Test.Click += new System.EventHandler(this.Cmd_Logo_Test_Click);
            // 
            // CmdOther
            // 
            this.CmdOther.BackColor = System.Drawing.SystemColors.ControlDark;
            this.CmdOther.Location = new System.Drawing.Point(574, 39);
            this.CmdOther.Name = "CmdOther";
            this.CmdOther.Size = new System.Drawing.Size(140, 25);
            this.CmdOther.TabIndex = 9;
            this.CmdOther.Text = "Download Other Files";
            this.CmdOther.UseVisualStyleBackColor = false;
            this.CmdOther.Click += new System.EventHandler(this.CmdOther_Click);
            // 
            // CmdTTF
            // 
            this.CmdTTF.BackColor = System.Drawing.SystemColors.ControlDark;
            this.CmdTTF.Location = new System.Drawing.Point(574, 15);
            this.CmdTTF.Name = "CmdTTF";
            this.CmdTTF.Size = new System.Drawing.Size(140, 25);
            this.CmdTTF.TabIndex = 8;
            this.CmdTTF.Text = "Download TTF Files";
            this.CmdTTF.UseVisualStyleBackColor = false;
            this.CmdTTF.Click += new System.EventHandler(this.CmdTTF_Click);
            // 
            // CmdGraph
            // 
            this.CmdGraph.BackColor = System.Drawing.SystemColors.ControlDark;
            this.CmdGraph.Location = new System.Drawing.Point(386, 63);
            this.CmdGraph.Name = "CmdGraph";
            this.CmdGraph.Size = new System.Drawing.Size(140, 25);
            this.CmdGraph.TabIndex = 7;
            this.CmdGraph.Text = "Graphics";
            this.CmdGraph.UseVisualStyleBackColor = false;
            this.CmdGraph.Click += new System.EventHandler(this.CmdGraph_Click);
            // 
            // CmdClrDls
            // 
            this.CmdClrDls.BackColor = System.Drawing.SystemColors.ControlDark;
            this.CmdClrDls.Location = new System.Drawing.Point(386, 39);
            this.CmdClrDls.Name = "CmdClrDls";
            this.CmdClrDls.Size = new System.Drawing.Size(140, 25);
            this.CmdClrDls.TabIndex = 6;
            this.CmdClrDls.Text = "Clr Download Space";
            this.CmdClrDls.UseVisualStyleBackColor = false;
            this.CmdClrDls.Click += new System.EventHandler(this.CmdClrDls_Click);
            // 
            // CmdValue
            // 
            this.CmdValue.BackColor = System.Drawing.SystemColors.ControlDark;
            this.CmdValue.Location = new System.Drawing.Point(386, 15);
            this.CmdValue.Name = "CmdValue";
            this.CmdValue.Size = new System.Drawing.Size(140, 25);
            this.CmdValue.TabIndex = 5;
            this.CmdValue.Text = "Send ASCII Value";
            this.CmdValue.UseVisualStyleBackColor = false;
            this.CmdValue.Click += new System.EventHandler(this.CmdValue_Click);
            // 
            // CmdText
            // 
            this.CmdText.BackColor = System.Drawing.SystemColors.ControlDark;
            this.CmdText.Location = new System.Drawing.Point(22, 63);
            this.CmdText.Name = "CmdText";
            this.CmdText.Size = new System.Drawing.Size(140, 25);
            this.CmdText.TabIndex = 4;
            this.CmdText.Text = "Send Text";
            this.CmdText.UseVisualStyleBackColor = false;
            this.CmdText.Click += new System.EventHandler(this.CmdText_Click);
            // 
            // CmdPCLTT
            // 
            this.CmdPCLTT.BackColor = System.Drawing.Color.Yellow;
            this.CmdPCLTT.Location = new System.Drawing.Point(206, 15);
            this.CmdPCLTT.Name = "CmdPCLTT";
            this.CmdPCLTT.Size = new System.Drawing.Size(140, 25);
            this.CmdPCLTT.TabIndex = 3;
            this.CmdPCLTT.Text = "PCL Test Ticket";
            this.CmdPCLTT.UseVisualStyleBackColor = false;
            this.CmdPCLTT.Click += new System.EventHandler(this.CmdPCLTT_Click);
            // 
            // CmdFGLTT
            // 
            this.CmdFGLTT.BackColor = System.Drawing.Color.Yellow;
            this.CmdFGLTT.Location = new System.Drawing.Point(23, 15);
            this.CmdFGLTT.Name = "CmdFGLTT";
            this.CmdFGLTT.Size = new System.Drawing.Size(140, 25);
            this.CmdFGLTT.TabIndex = 2;
            this.CmdFGLTT.Text = "FGL Test Ticket";
            this.CmdFGLTT.UseVisualStyleBackColor = false;
            this.CmdFGLTT.Click += new System.EventHandler(this.CmdFGLTT_Click);
            // 
            // CmdPCLFF
            // 
            this.CmdPCLFF.BackColor = System.Drawing.SystemColors.ControlDark;
            this.CmdPCLFF.Location = new System.Drawing.Point(206, 39);
            this.CmdPCLFF.Name = "CmdPCLFF";
            this.CmdPCLFF.Size = new System.Drawing.Size(140, 25);
            this.CmdPCLFF.TabIndex = 1;
            this.CmdPCLFF.Text = "PCL Form Feed";
            this.CmdPCLFF.UseVisualStyleBackColor = false;
            this.CmdPCLFF.Click += new System.EventHandler(this.CmdPCLFF_Click);
            // 
            // CmdFGLFF
            // 
            this.CmdFGLFF.BackColor = System.Drawing.SystemColors.ControlDark;
            this.CmdFGLFF.Location = new System.Drawing.Point(23, 39);
            this.CmdFGLFF.Name = "CmdFGLFF";
            this.CmdFGLFF.Size = new System.Drawing.Size(140, 25);
            this.CmdFGLFF.TabIndex = 0;
            this.CmdFGLFF.Text = "FGL Form Feed";
            this.CmdFGLFF.UseVisualStyleBackColor = false;
            this.CmdFGLFF.Click += new System.EventHandler(this.CmdFGLFF_Click);
            // 
            // CmdRead
            // 
            this.CmdRead.BackColor = System.Drawing.SystemColors.ControlDark;
            this.CmdRead.Location = new System.Drawing.Point(7, 19);
            this.CmdRead.Name = "CmdRead";
            this.CmdRead.Size = new System.Drawing.Size(126, 25);
            this.CmdRead.TabIndex = 10;
            this.CmdRead.Text = "Read Status";
            this.CmdRead.UseVisualStyleBackColor = false;
            this.CmdRead.Click += new System.EventHandler(this.CmdRead_Click);
            // 
            // FrmMessage
            // 
            this.FrmMessage.Controls.Add(this.lstResult);
            this.FrmMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FrmMessage.Location = new System.Drawing.Point(15, 300);
            this.FrmMessage.Name = "FrmMessage";
            this.FrmMessage.Size = new System.Drawing.Size(746, 262);
            this.FrmMessage.TabIndex = 48;
            this.FrmMessage.TabStop = false;
            this.FrmMessage.Text = "Messages";
            // 
            // lstResult
            // 
            this.lstResult.Font = new System.Drawing.Font("Comic Sans MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lstResult.FormattingEnabled = true;
            this.lstResult.ItemHeight = 15;
            this.lstResult.Location = new System.Drawing.Point(6, 13);
            this.lstResult.Name = "lstResult";
            this.lstResult.Size = new System.Drawing.Size(729, 241);
            this.lstResult.TabIndex = 40;
            // 
            // FrmParallel
            // 
            this.FrmParallel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.FrmParallel.Controls.Add(this.FrmStatus);
            this.FrmParallel.Controls.Add(this.CmdRead);
            this.FrmParallel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FrmParallel.Location = new System.Drawing.Point(220, 51);
            this.FrmParallel.Name = "FrmParallel";
            this.FrmParallel.Size = new System.Drawing.Size(139, 87);
            this.FrmParallel.TabIndex = 57;
            this.FrmParallel.TabStop = false;
            this.FrmParallel.Text = "Parallel";
            // 
            // FrmSerial
            // 
            this.FrmSerial.Controls.Add(this.TxtBits);
            this.FrmSerial.Controls.Add(this.TxtParity);
            this.FrmSerial.Controls.Add(this.TxtBaud);
            this.FrmSerial.Controls.Add(this.LblSer);
            this.FrmSerial.Controls.Add(this.ShpRTS);
            this.FrmSerial.Controls.Add(this.ShpCD);
            this.FrmSerial.Controls.Add(this.ShpRD);
            this.FrmSerial.Controls.Add(this.ShpTD);
            this.FrmSerial.Controls.Add(this.ShpDTR);
            this.FrmSerial.Controls.Add(this.ShpDSR);
            this.FrmSerial.Controls.Add(this.ShpCTS);
            this.FrmSerial.Controls.Add(this.LblRTS);
            this.FrmSerial.Controls.Add(this.LblCD);
            this.FrmSerial.Controls.Add(this.LblRD);
            this.FrmSerial.Controls.Add(this.LblDSR);
            this.FrmSerial.Controls.Add(this.LblDTR);
            this.FrmSerial.Controls.Add(this.LblTD);
            this.FrmSerial.Controls.Add(this.LblCTS);
            this.FrmSerial.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FrmSerial.Location = new System.Drawing.Point(14, 51);
            this.FrmSerial.Name = "FrmSerial";
            this.FrmSerial.Size = new System.Drawing.Size(172, 87);
            this.FrmSerial.TabIndex = 58;
            this.FrmSerial.TabStop = false;
            this.FrmSerial.Text = "Serial";
            // 
            // TxtBits
            // 
            this.TxtBits.Enabled = false;
            this.TxtBits.Location = new System.Drawing.Point(143, 30);
            this.TxtBits.Name = "TxtBits";
            this.TxtBits.Size = new System.Drawing.Size(19, 20);
            this.TxtBits.TabIndex = 57;
            // 
            // TxtParity
            // 
            this.TxtParity.Enabled = false;
            this.TxtParity.Location = new System.Drawing.Point(94, 30);
            this.TxtParity.Name = "TxtParity";
            this.TxtParity.Size = new System.Drawing.Size(36, 20);
            this.TxtParity.TabIndex = 56;
            // 
            // TxtBaud
            // 
            this.TxtBaud.Enabled = false;
            this.TxtBaud.Location = new System.Drawing.Point(7, 30);
            this.TxtBaud.Name = "TxtBaud";
            this.TxtBaud.Size = new System.Drawing.Size(77, 20);
            this.TxtBaud.TabIndex = 55;
            // 
            // LblSer
            // 
            this.LblSer.AutoSize = true;
            this.LblSer.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblSer.Location = new System.Drawing.Point(6, 16);
            this.LblSer.Name = "LblSer";
            this.LblSer.Size = new System.Drawing.Size(157, 13);
            this.LblSer.TabIndex = 54;
            this.LblSer.Text = "Baud               Parity   DB";
            // 
            // ShpRTS
            // 
            this.ShpRTS.BackColor = System.Drawing.Color.Red;
            this.ShpRTS.Font = new System.Drawing.Font("Microsoft Sans Serif", 2.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ShpRTS.Location = new System.Drawing.Point(151, 59);
            this.ShpRTS.Name = "ShpRTS";
            this.ShpRTS.ReadOnly = true;
            this.ShpRTS.Size = new System.Drawing.Size(10, 11);
            this.ShpRTS.TabIndex = 53;
            // 
            // ShpCD
            // 
            this.ShpCD.BackColor = System.Drawing.Color.Red;
            this.ShpCD.Font = new System.Drawing.Font("Microsoft Sans Serif", 2.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ShpCD.Location = new System.Drawing.Point(116, 71);
            this.ShpCD.Name = "ShpCD";
            this.ShpCD.ReadOnly = true;
            this.ShpCD.Size = new System.Drawing.Size(10, 11);
            this.ShpCD.TabIndex = 52;
            // 
            // ShpRD
            // 
            this.ShpRD.BackColor = System.Drawing.Color.Red;
            this.ShpRD.Font = new System.Drawing.Font("Microsoft Sans Serif", 2.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ShpRD.Location = new System.Drawing.Point(74, 71);
            this.ShpRD.Name = "ShpRD";
            this.ShpRD.ReadOnly = true;
            this.ShpRD.Size = new System.Drawing.Size(10, 11);
            this.ShpRD.TabIndex = 51;
            // 
            // ShpTD
            // 
            this.ShpTD.BackColor = System.Drawing.Color.Red;
            this.ShpTD.Font = new System.Drawing.Font("Microsoft Sans Serif", 2.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ShpTD.Location = new System.Drawing.Point(35, 71);
            this.ShpTD.Name = "ShpTD";
            this.ShpTD.ReadOnly = true;
            this.ShpTD.Size = new System.Drawing.Size(10, 11);
            this.ShpTD.TabIndex = 50;
            // 
            // ShpDTR
            // 
            this.ShpDTR.BackColor = System.Drawing.Color.Red;
            this.ShpDTR.Font = new System.Drawing.Font("Microsoft Sans Serif", 2.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ShpDTR.Location = new System.Drawing.Point(116, 59);
            this.ShpDTR.Name = "ShpDTR";
            this.ShpDTR.ReadOnly = true;
            this.ShpDTR.Size = new System.Drawing.Size(10, 11);
            this.ShpDTR.TabIndex = 49;
            // 
            // ShpDSR
            // 
            this.ShpDSR.BackColor = System.Drawing.Color.Red;
            this.ShpDSR.Font = new System.Drawing.Font("Microsoft Sans Serif", 2.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ShpDSR.Location = new System.Drawing.Point(75, 59);
            this.ShpDSR.Name = "ShpDSR";
            this.ShpDSR.ReadOnly = true;
            this.ShpDSR.Size = new System.Drawing.Size(10, 11);
            this.ShpDSR.TabIndex = 48;
            // 
            // ShpCTS
            // 
            this.ShpCTS.BackColor = System.Drawing.Color.Red;
            this.ShpCTS.Font = new System.Drawing.Font("Microsoft Sans Serif", 2.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ShpCTS.Location = new System.Drawing.Point(34, 58);
            this.ShpCTS.Name = "ShpCTS";
            this.ShpCTS.ReadOnly = true;
            this.ShpCTS.Size = new System.Drawing.Size(10, 11);
            this.ShpCTS.TabIndex = 47;
            // 
            // LblRTS
            // 
            this.LblRTS.AutoSize = true;
            this.LblRTS.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblRTS.Location = new System.Drawing.Point(128, 58);
            this.LblRTS.Name = "LblRTS";
            this.LblRTS.Size = new System.Drawing.Size(23, 12);
            this.LblRTS.TabIndex = 46;
            this.LblRTS.Text = "RTS";
            // 
            // LblCD
            // 
            this.LblCD.AutoSize = true;
            this.LblCD.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblCD.Location = new System.Drawing.Point(97, 70);
            this.LblCD.Name = "LblCD";
            this.LblCD.Size = new System.Drawing.Size(19, 12);
            this.LblCD.TabIndex = 45;
            this.LblCD.Text = "CD";
            // 
            // LblRD
            // 
            this.LblRD.AutoSize = true;
            this.LblRD.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblRD.Location = new System.Drawing.Point(56, 70);
            this.LblRD.Name = "LblRD";
            this.LblRD.Size = new System.Drawing.Size(19, 12);
            this.LblRD.TabIndex = 44;
            this.LblRD.Text = "RD";
            // 
            // LblDSR
            // 
            this.LblDSR.AutoSize = true;
            this.LblDSR.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblDSR.Location = new System.Drawing.Point(50, 58);
            this.LblDSR.Name = "LblDSR";
            this.LblDSR.Size = new System.Drawing.Size(25, 12);
            this.LblDSR.TabIndex = 43;
            this.LblDSR.Text = "DSR";
            // 
            // LblDTR
            // 
            this.LblDTR.AutoSize = true;
            this.LblDTR.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblDTR.Location = new System.Drawing.Point(92, 58);
            this.LblDTR.Name = "LblDTR";
            this.LblDTR.Size = new System.Drawing.Size(24, 12);
            this.LblDTR.TabIndex = 42;
            this.LblDTR.Text = "DTR";
            // 
            // LblTD
            // 
            this.LblTD.AutoSize = true;
            this.LblTD.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblTD.Location = new System.Drawing.Point(17, 70);
            this.LblTD.Name = "LblTD";
            this.LblTD.Size = new System.Drawing.Size(17, 12);
            this.LblTD.TabIndex = 41;
            this.LblTD.Text = "TD";
            // 
            // LblCTS
            // 
            this.LblCTS.AutoSize = true;
            this.LblCTS.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblCTS.Location = new System.Drawing.Point(11, 57);
            this.LblCTS.Name = "LblCTS";
            this.LblCTS.Size = new System.Drawing.Size(23, 12);
            this.LblCTS.TabIndex = 40;
            this.LblCTS.Text = "CTS";
            // 
            // FrmLinks
            // 
            this.FrmLinks.Controls.Add(this.LnkBoca1);
            this.FrmLinks.Controls.Add(this.LnkBoca3);
            this.FrmLinks.Controls.Add(this.LnkBoca2);
            this.FrmLinks.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FrmLinks.Location = new System.Drawing.Point(12, 607);
            this.FrmLinks.Name = "FrmLinks";
            this.FrmLinks.Size = new System.Drawing.Size(752, 45);
            this.FrmLinks.TabIndex = 61;
            this.FrmLinks.TabStop = false;
            this.FrmLinks.Text = "Important Links";
            this.FrmLinks.Visible = false;
            // 
            // LnkBoca1
            // 
            this.LnkBoca1.AutoSize = true;
            this.LnkBoca1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LnkBoca1.Location = new System.Drawing.Point(8, 16);
            this.LnkBoca1.Name = "LnkBoca1";
            this.LnkBoca1.Size = new System.Drawing.Size(201, 20);
            this.LnkBoca1.TabIndex = 49;
            this.LnkBoca1.TabStop = true;
            this.LnkBoca1.Text = "Boca Systems Web Site";
            this.LnkBoca1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LnkBoca1_LinkClicked);
            // 
            // LnkBoca3
            // 
            this.LnkBoca3.AutoSize = true;
            this.LnkBoca3.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LnkBoca3.Location = new System.Drawing.Point(244, 16);
            this.LnkBoca3.Name = "LnkBoca3";
            this.LnkBoca3.Size = new System.Drawing.Size(258, 20);
            this.LnkBoca3.TabIndex = 59;
            this.LnkBoca3.TabStop = true;
            this.LnkBoca3.Text = "Current FGL Programing Guide";
            this.LnkBoca3.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LnkBoca3_LinkClicked);
            // 
            // LnkBoca2
            // 
            this.LnkBoca2.AutoSize = true;
            this.LnkBoca2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LnkBoca2.Location = new System.Drawing.Point(533, 16);
            this.LnkBoca2.Name = "LnkBoca2";
            this.LnkBoca2.Size = new System.Drawing.Size(205, 20);
            this.LnkBoca2.TabIndex = 50;
            this.LnkBoca2.TabStop = true;
            this.LnkBoca2.Text = "OnlineTechnical Support";
            this.LnkBoca2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LnkBoca2_LinkClicked);
            // 
            // testbutton
            // 
            this.testbutton.Enabled = false;
            this.testbutton.Location = new System.Drawing.Point(51, 571);
            this.testbutton.Name = "testbutton";
            this.testbutton.Size = new System.Drawing.Size(106, 30);
            this.testbutton.TabIndex = 62;
            this.testbutton.Text = "Start Test";
            this.testbutton.UseVisualStyleBackColor = true;
            this.testbutton.Visible = false;
            this.testbutton.Click += new System.EventHandler(this.testbutton_Click);
            // 
            // PrinterSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.ClientSize = new System.Drawing.Size(773, 664);
            this.Controls.Add(this.testbutton);
            this.Controls.Add(this.FrmLinks);
            this.Controls.Add(this.FrmSerial);
            this.Controls.Add(this.FrmParallel);
            this.Controls.Add(this.FrmMessage);
            this.Controls.Add(this.FrmOperation);
            this.Controls.Add(this.FrmEth);
            this.Controls.Add(this.FrmUSB);
            this.Controls.Add(this.FrmSound);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.TxtStatus);
            this.Controls.Add(this.Txtinterface);
            this.Controls.Add(this.Txtready);
            this.Controls.Add(this.LstInterface);
            this.Controls.Add(this.CmdClear);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "PrinterSettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Boca Systems C# Sample Code";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PrinterSettings_FormClosing);
            this.Load += new System.EventHandler(this.FrmBoca_Load);
            this.contextMenuHelp.ResumeLayout(false);
            this.FrmSound.ResumeLayout(false);
            this.FrmSound.PerformLayout();
            this.FrmStatus.ResumeLayout(false);
            this.FrmStatus.PerformLayout();
            this.FrmUSB.ResumeLayout(false);
            this.FrmUSB.PerformLayout();
            this.FrmEth.ResumeLayout(false);
            this.FrmEth.PerformLayout();
            this.FrmOperation.ResumeLayout(false);
            this.FrmMessage.ResumeLayout(false);
            this.FrmParallel.ResumeLayout(false);
            this.FrmSerial.ResumeLayout(false);
            this.FrmSerial.PerformLayout();
            this.FrmLinks.ResumeLayout(false);
            this.FrmLinks.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public System.Windows.Forms.ComboBox LstInterface;
        private System.Windows.Forms.Button CmdClear;
        private System.Windows.Forms.TextBox Txtinterface;
        private System.Windows.Forms.TextBox Txtready;
        private System.Windows.Forms.TextBox TxtStatus;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox FrmSound;
        private System.Windows.Forms.RadioButton OptOn;
        private System.Windows.Forms.GroupBox FrmStatus;
        private System.Windows.Forms.RadioButton OptOff;
        private System.Windows.Forms.RadioButton OptNo;
        private System.Windows.Forms.RadioButton OptYes;
        private System.Windows.Forms.GroupBox FrmUSB;
        private System.Windows.Forms.GroupBox FrmEth;
        private System.Windows.Forms.Label lblsn;
        private System.Windows.Forms.TextBox serial_number;
        private System.Windows.Forms.Button CmdScan;
        private System.Windows.Forms.Button CmdStatus;
        private System.Windows.Forms.Button CmdTime;
        private System.Windows.Forms.Button CmdPick;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox IP_Address;
        private System.Windows.Forms.Button CmdConnect;
        private System.Windows.Forms.Button CmdPing;
        private System.Windows.Forms.GroupBox FrmOperation;
        private System.Windows.Forms.Button CmdOther;
        private System.Windows.Forms.Button CmdTTF;
        private System.Windows.Forms.Button CmdGraph;
        private System.Windows.Forms.Button CmdClrDls;
        private System.Windows.Forms.Button CmdValue;
        private System.Windows.Forms.Button CmdText;
        private System.Windows.Forms.Button CmdPCLTT;
        private System.Windows.Forms.Button CmdFGLTT;
        private System.Windows.Forms.Button CmdPCLFF;
        private System.Windows.Forms.Button CmdFGLFF;
        private System.Windows.Forms.Button CmdPath;
        private System.Windows.Forms.Button CmdStatusPorts;
        private System.Windows.Forms.Button CmdFGLForPCL;
        private System.Windows.Forms.Button CmdEthMode;
        private System.Windows.Forms.Button CmdPathType;
        private System.Windows.Forms.Button CmdBiDirParallel;
        private System.Windows.Forms.Button CmdRead;
        private System.Windows.Forms.GroupBox FrmMessage;
        private System.Windows.Forms.ListBox lstResult;
        private System.Windows.Forms.ContextMenuStrip contextMenuHelp;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.GroupBox FrmParallel;
        private System.Windows.Forms.Button Cmd_Logo_Test;
        private System.Windows.Forms.GroupBox FrmSerial;
        private System.Windows.Forms.TextBox TxtBits;
        private System.Windows.Forms.TextBox TxtParity;
        private System.Windows.Forms.TextBox TxtBaud;
        private System.Windows.Forms.Label LblSer;
        private System.Windows.Forms.TextBox ShpRTS;
        private System.Windows.Forms.TextBox ShpCD;
        private System.Windows.Forms.TextBox ShpRD;
        private System.Windows.Forms.TextBox ShpTD;
        private System.Windows.Forms.TextBox ShpDTR;
        private System.Windows.Forms.TextBox ShpDSR;
        private System.Windows.Forms.TextBox ShpCTS;
        private System.Windows.Forms.Label LblRTS;
        private System.Windows.Forms.Label LblCD;
        private System.Windows.Forms.Label LblRD;
        private System.Windows.Forms.Label LblDSR;
        private System.Windows.Forms.Label LblDTR;
        private System.Windows.Forms.Label LblTD;
        private System.Windows.Forms.Label LblCTS;
        private System.Windows.Forms.GroupBox FrmLinks;
        private System.Windows.Forms.LinkLabel LnkBoca1;
        private System.Windows.Forms.LinkLabel LnkBoca3;
        private System.Windows.Forms.LinkLabel LnkBoca2;
        private System.Windows.Forms.Button testbutton;
    }
}
