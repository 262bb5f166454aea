/*
 * Connects the settings form to a printer and lays out its controls for that connection. The
 * constructor resets the form and shows the operating system. When saved settings name a printer,
 * it selects a list entry, so LstInterface_SelectedIndexChanged reopens that printer without
 * asking the user. port_open switches ports: it calls port_shutdown, clears the form, runs one
 * branch per Current_Port_Name (driver, USB HID, Ethernet, parallel, serial), then enables the
 * controls for the resulting Current_Port. Current_Port_Name must be set before port_open is
 * called. An empty Current_Port afterwards means failure and returns the form to Initial_State.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;
using Serial_Port;
using EthernetPort;
using Garbevo;
using USBHID;

namespace TicketPrinter
{
    public partial class PrinterSettings : Form
    {
        /// <summary>
        /// Form that receives StatusChanged notifications; report_printer_offline and the closing
        /// handler reach its thread through Invoke.
        /// </summary>
        private Form parentForm = null;

        /// <summary>
        /// True only from the constructor finding a saved printer until the first run of
        /// LstInterface_SelectedIndexChanged, which clears it on every path. While it is set, that
        /// handler reopens the saved printer instead of prompting.
        /// </summary>
        bool autoInitialize = false;
        /// <summary>
        /// The order matters: the controls must exist before the links and Initial_State touch
        /// them. Initial_State also runs before the saved settings are applied, so the selection
        /// made at the end is not wiped.
        /// </summary>
        public PrinterSettings(Form parent)
        {
            InitializeComponent();
            parentForm = parent;
            // Each link spans the whole label text and carries its target as LinkData, which the
            // LinkClicked handlers pass to Process.Start.
            LnkBoca1.Links.Add(0, LnkBoca1.Text.Length,
            "http://www.bocasystems.com");
            LnkBoca2.Links.Add(0, LnkBoca2.Text.Length,
            "http://www.bocasystems.com/onlinesupportform.html");
            LnkBoca3.Links.Add(0, LnkBoca3.Text.Length,
            "http://www.bocasystems.com/documents/fgl46.doc");
            Initial_State();

            // Stored in the static CurrentOperatingSystem and echoed to the message list.
            CurrentOperatingSystem = GetOperatingSystem();
            Display_Text("Current operating system is " + CurrentOperatingSystem);

            // Application.ProductVersion is parsed with System.Version so that all four numeric
            // parts can be appended to the caption.
            var version = new System.Version(Application.ProductVersion);
            Text += $" Version {version.Major}.{version.Minor}.{version.Build}.{version.Revision}";


            // Setting SelectedIndex raises SelectedIndexChanged, so the handler runs from here
            // with autoInitialize already true. Index 0 is the driver entry and 1 the interface
            // entry, in the order of LstInterface's items. Without a saved name the list stays
            // unselected and the user must choose.
            if (TPSettings.PrinterInterface == 0 && !string.IsNullOrEmpty(TPSettings.PrinterName))
            {
                autoInitialize = true;
                LstInterface.SelectedIndex = 0;
            }
            else if (TPSettings.PrinterInterface == 1 && !string.IsNullOrEmpty(TPSettings.PrinterName))
            {
                autoInitialize = true;
                LstInterface.SelectedIndex = 1;
            }
        }
        /// <summary>
        /// Takes one of three paths. A pending auto-initialize whose saved port is Ethernet reopens
        /// it directly. Index 0 opens a driver: silently with the saved name during
        /// auto-initialize, through the print dialog otherwise. Any other index shows FrmChoice so
        /// the user can pick a port.
        /// </summary>
        public void LstInterface_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(autoInitialize && TPSettings.CurrentPort == "IP")
            {
                // For Ethernet the saved PrinterName holds the IP address, because the closing
                // handler stores IP_Address.Text there; port_open puts it back in the address box.
                Current_Port_Name = "ETHERNET";
                LstInterface.SelectedIndex = 1;
                port_open(TPSettings.PrinterName);
                // Cleared before returning so that later user selections take the normal path.
                autoInitialize = false;
                return;
            }

            if (LstInterface.SelectedIndex == 0)
            {
                Current_Port_Name = "Printer Driver";
                // A null name makes port_open show the print dialog.
                port_open(autoInitialize ? TPSettings.PrinterName : null);
            }
            else
            {
                choice_index = 1;		// Send opening index number to Choice form
                FrmChoice c = new FrmChoice(this);
                c.Show();
            }

            autoInitialize = false;
        }
        // ------------------------------------------------------------------
        // Initial execution start
        // ------------------------------------------------------------------
        private void FrmBoca_Load(object sender, EventArgs e)
        {
        }

        //------------------------------------------------------------------
        //		Determine host operating system
        //------------------------------------------------------------------
        string GetOperatingSystem()
        {
            // Maps Environment.OSVersion to a display label. The 9x platform is keyed on the minor
            // number; NT on the major number, then the minor. Unlisted values keep "Undetermined":
            // an NT major version of 10 gives "Windows Undetermined", and NT 6 with any minor
            // above 1 reads as "8".
            OperatingSystem os = Environment.OSVersion;
            Version versionInfo = os.Version;
            string operatingSystem = "Undetermined";

            if (os.Platform == PlatformID.Win32Windows)
            {
                switch (versionInfo.Minor)
                {
                    case 0:		// Desktop version
                        operatingSystem = "95";
                        break;
                    case 10:		// Desktop version
                        // Second Edition is build 2222 (4.10.2222A).
                        if (versionInfo.Build == 2222)
                            operatingSystem = "98SE";
                        else
                            operatingSystem = "98";
                        break;
                    case 90:		// Desktop version
                        operatingSystem = "Me";
                        break;
                }
            }
            else if (os.Platform == PlatformID.Win32NT)
            {
                switch (versionInfo.Major)
                {
                    case 3:		// Desktop version
                        operatingSystem = "NT 3.51";
                        break;
                    case 4:		// Desktop version
                        operatingSystem = "NT 4.0";
                        break;
                    case 5:		// Desktop version
                        if (versionInfo.Minor == 0)
                            operatingSystem = "2000";
                        else
                            operatingSystem = "XP";
                        break;
                    case 6:		// Desktop version
                        if (versionInfo.Minor == 0)
                            operatingSystem = "Vista";
                        else if (versionInfo.Minor == 1)
                            operatingSystem = "7";
                        else
                            operatingSystem = "8";
                        break;

                }
            }
            // The prefix is added in every case, including the undetermined one.
            operatingSystem = "Windows " + operatingSystem;

            return operatingSystem;
        }

        //------------------------------------------------------------------
        // Name of the default printer
        //------------------------------------------------------------------
        public string DefaultPrinterName()
        {
            // A new PrinterSettings starts on the system default printer, so its name is read
            // without showing the dialog.
            PrintDialog dialog = new PrintDialog();
            dialog.PrinterSettings = new System.Drawing.Printing.PrinterSettings();
            return dialog.PrinterSettings.PrinterName;
        }

        //------------------------------------------------------------------
        // Language understood by the selected printer
        //------------------------------------------------------------------
        public PrinterLanguage PrinterLanguage
        {
            get
            {
                // Only a driver connection is inspected. The lower-cased driver name is searched
                // for three substrings: any match means FGL, otherwise ZPL. Serial, parallel, HID
                // and Ethernet ports always report FGL. This reads pd, which port_open sets when a
                // driver is chosen.
                if (Current_Port == "Driver")
                {
                    string name = pd.PrinterSettings.PrinterName.ToLower();
                    if (name.IndexOf("boca") >= 0 || name.IndexOf("itx") >= 0 || name.IndexOf("fgl") >= 0)
                        return TicketPrinter.PrinterLanguage.FGL;
                    else
                        return TicketPrinter.PrinterLanguage.ZPL;
                }
                else return TicketPrinter.PrinterLanguage.FGL;
            }
        }

        //------------------------------------------------------------------
        // Open the selected printer driver or port
        //------------------------------------------------------------------
        public void port_open(string printerName)
        {
            // printerName is the saved driver name or IP address during auto-initialize, or null
            // when the user should choose. On return Current_Port names the connected kind or is
            // empty on failure. Driver opens also set Status and may persist the choice to
            // TPSettings.
            int printers_found = 0;
            int found;
            string message = "";
            string sn = "";
            DialogResult result;
            int open_result = 0;

            // Closes the previous port while Current_Port and driver_flag still describe it, so
            // port_shutdown takes the right branch; both are reset only afterwards.
            port_shutdown();
            Current_Port = "";
            driver_flag = false;
            serial_number.Text = "";
            IP_Address.Text = "";
            Txtready.BackColor = Color.White;
            Txtready.Text = "";
            FrmSerial.Enabled = false;
            FrmUSB.Enabled = false;
            FrmEth.Enabled = false;
            // Shows the requested port name until a branch replaces it, as the driver branch does
            // with the printer name.
            Txtinterface.Text = Current_Port_Name;
            label1.Text = "Current Port";
            lstResult.ForeColor = Color.Black;
            Clear_Display();
            FrmParallel.BackColor = background_default;
            FrmSerial.BackColor = background_default;
            FrmUSB.BackColor = background_default;
            FrmEth.BackColor = background_default;

            switch (Current_Port_Name)
            {
                case "Printer Driver":
                    pd = new PrintDialog();
                    pd.PrinterSettings = new System.Drawing.Printing.PrinterSettings();
                    // A supplied name skips the dialog and is treated as if OK had been pressed.
                    if (!string.IsNullOrEmpty(printerName))
                    {
                        pd.PrinterSettings.PrinterName = printerName;
                        result = DialogResult.OK;
                    }
                    else
                    {
                        result = pd.ShowDialog(this);
                    }

                    if (result == DialogResult.OK)
                    {
                        Current_Port = "Driver";
                        driver_flag = true;
                        Txtinterface.Text = pd.PrinterSettings.PrinterName;
                        TPSettings.PrinterInterface = 0;
                        // Settings are written only when the user picked through the dialog;
                        // reopening a saved printer leaves them as they were.
                        if (string.IsNullOrEmpty(printerName))
                        {
                            TPSettings.CurrentPort = "Driver";
                            TPSettings.PrinterName = pd.PrinterSettings.PrinterName;
                            TPSettings.Save();
                        }
                        label1.Text = "Current Driver";
                        // The result chooses the message and Status. 2 with a read handle starts
                        // the read thread and reports bidirectional. 2 without a handle, or 1,
                        // reports unidirectional. 3 reports offline. Anything else is a failure.
                        open_result = RawPrinterHelper.Open_Printer(pd.PrinterSettings.PrinterName);
                        if (open_result == 2)
                        {
                            Status = 2;
                            if (RawPrinterHelper.Read_Printer_Handle != IntPtr.Zero)
                            {
                                checking_for_data = true;
                                new RawPrinterHelper(this);
                                RawPrinterHelper.start_stop_read_thread();
                                Display_Text("Bidirectional communication has been established with driver " + pd.PrinterSettings.PrinterName);
                            }
                            else Display_Text("Unidirectional communication has been established with driver " + pd.PrinterSettings.PrinterName);
                        }
                        else if (open_result == 1)
                        {
                            Display_Text("Unidirectional communication has been established with driver " + pd.PrinterSettings.PrinterName);
                            Status = 1;
                        }
                        else if (open_result == 3)
                        {
                            Status = (int)PrinterStatusCode.Offline;
                            // show_printer_offline also clears Current_Port, so this case ends in
                            // Initial_State too.
                            show_printer_offline();
                        }
                        else
                        {
                            Status = 0;
                            Display_Text("Communication Failure - No communication has been established with network driver " + pd.PrinterSettings.PrinterName);
                            // Clearing Current_Port sends the form to Initial_State after the
                            // switch.
                            Current_Port = "";
                        }
                    }
                    else
                    {
                        MessageBox.Show("No Driver selected.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        // A cancelled dialog leaves Current_Port empty and so also ends in
                        // Initial_State.
                        Status = (int)PrinterStatusCode.Offline;
                    }
                    break;

                case "USB - HID Mode":
                    FrmUSB.BackColor = active_frame_color;
                    Current_Port = "HID";
                    checking_for_data = true;
                    new HIDDevice(this);
                    // scanner lists every HID printer, then the first table entry is opened by its
                    // serial number. Pick is enabled only when more than one printer was found.
                    // With none found, the HID block below requires printers_found > 0, so no
                    // controls are enabled.
                    printers_found = scanner();
                    if (printers_found > 0)
                    {
                        sn = Printer_Table[0].SerialNumber.ToString();
                        found = HIDDevice.Find_HIDs(Printer_Table[0].SerialNumber);
                        if (found == 1)
                        {
                            serial_number.Enabled = true;
                            FrmUSB.Enabled = true;
                            if (printers_found > 1) CmdPick.Enabled = true;
                            else CmdPick.Enabled = false;
                            message = "HID Printer with serial number " + sn + " is currently selected.";
                            printer_ready();
                            Display_SN(sn);
                        }
                        else
                        {
                            port_shutdown();
                            Current_Port = "";
                            message = "HID Printer with serial number " + sn + " was not found.";
                            printer_not_found();
                        }
                        Display_Text(message);
                    }
                    break;

                case "ETHERNET":
                    FrmEth.BackColor = active_frame_color;
                    Current_Port = "IP";
                    // During auto-initialize printerName carries the saved address; otherwise a
                    // fixed default address is shown for the user to edit. No connection is made
                    // here: Connect, or the first Transmit, opens it.
                    IP_Address.Text = printerName ?? "10.0.0.192";
                    FrmEth.Enabled = true;
                    Display_Text("To connect through an Ethernet port, please enter the printer IP address as shown, WITHOUT leading zeros.");
                    Display_Text("If you are unsure of the IP Address assigned in the printer, press the TEST button on the printer");
                    Display_Text("to generate a printer test ticket.  The printer's current IP Address will be displayed on the ticket.");
                    Display_Text("Once entered, click 'Ping' to test the IP address.  Click 'Connect' to establish communication with the printer.");
                    break;

                case "LPT1":
                case "LPT2":
                case "LPT3":
                case "LPT4":
                    FrmParallel.BackColor = active_frame_color;
                    Current_Port = "PAR";
                    FrmParallel.Enabled = true;
                    break;

                case "COM1":
                case "COM2":
                case "COM3":
                case "COM4":
                    FrmSerial.BackColor = active_frame_color;
                    Current_Port = "SER";
                    // Open_Serial_Port reads the port name from Txtinterface, which was set to
                    // Current_Port_Name above.
                    Open_Serial_Port();
                    FrmSerial.Enabled = true;
                    break;

                default:
                    Current_Port = "";
                    Txtinterface.Text = "";
                    break;
            }

            // An empty Current_Port means the branch failed or was cancelled; Initial_State
            // restores the start-up layout and introductory text.
            if (Current_Port == "")
            {
                Initial_State();
            }
            else
            {
                if (Current_Port == "Driver")
                {
                    printer_ready();
                    Enable_General(true);
                }
                if (Current_Port == "PAR")
                {
                    printer_ready();
                    Enable_General(true);
                    Enable_Serial(false);
                    FrmUSB.Enabled = false;
                    FrmEth.Enabled = false;
                    FrmStatus.Enabled = true;
                    CmdRead.Enabled = true;
                }
                if (Current_Port == "IP")
                {
                    Enable_General(false);
                    Enable_Serial(false);
                    FrmEth.Enabled = true;
                    FrmUSB.Enabled = false;
                    OptNo.Checked = true;
                    wait_status = false;
                    FrmStatus.Enabled = false;
                }
                if (Current_Port == "HID" && printers_found > 0)
                {
                    Enable_General(true);
                    Enable_Serial(false);
                    FrmUSB.Enabled = true;
                    FrmEth.Enabled = false;
                    OptNo.Checked = true;
                    wait_status = false;
                    FrmStatus.Enabled = false;
                    CmdRead.Enabled = false;
                }
                if (Current_Port == "SER")
                {
                    Enable_General(true);
                    Enable_Serial(true);
                    FrmUSB.Enabled = false;
                    FrmEth.Enabled = false;
                    OptNo.Checked = true;
                    wait_status = false;
                    FrmStatus.Enabled = false;
                    CmdRead.Enabled = false;
                    // A PortAccess instance is built with this form before light_init runs, in the
                    // same way the Ethernet and HID back ends are set up.
                    new Serial_Port.PortAccess(this);
                    Serial_Port.PortAccess.light_init();
                }
                // PrinterLanguage is ZPL only for a driver whose name lacks the FGL substrings, so
                // this runs only after a driver open. It sends an empty ticket built with 203 dpi,
                // zero height and width 2.
                if (PrinterLanguage == PrinterLanguage.ZPL)
                {
                    var opt = new clBoxOfficeSettings();
                    opt.dpi = 203;
                    opt.paperHeight = 0;
                    opt.hasStub = true;
                    opt.paperWidth = 2;
                    opt.stubFirst = TPSettings.StubToTheLeft;
                    Transmit(ZPL.EmptyTicket(opt), false);
                }
            }
        }

        //------------------------------------------------------------------
        // Put the form into its starting state
        //------------------------------------------------------------------
        public void Initial_State()
        {
            // Runs from the constructor and whenever port_open ends with no port. It disables
            // every port frame and the operation group, resets the frame colors, and writes the
            // introductory text in red. The message list is not cleared first.
            LstInterface.Text = "Select A Printer";
            TxtStatus.Text = "";
            Txtinterface.Text = "";
            Txtready.Text = "";
            serial_number.Text = "";
            IP_Address.Text = "";
            TxtBaud.Text = "";
            TxtBits.Text = "";
            TxtParity.Text = "";
            LstInterface.Enabled = true;
            Enable_General(false);
            FrmSerial.Enabled = false;
            FrmEth.Enabled = false;
            FrmParallel.Enabled = false;
            FrmSound.Enabled = true;
            FrmStatus.Enabled = false;
            FrmUSB.Enabled = false;
            FrmParallel.BackColor = background_default;
            FrmSerial.BackColor = background_default;
            FrmUSB.BackColor = background_default;
            FrmEth.BackColor = background_default;
            Enable_Serial(false);
            lstResult.ForeColor = Color.Red;
            Display_Text("");
            Display_Text("This tool is intended to demonstrate raw text bi-directional communication with a Boca Systems printer.");
            Display_Text("");
            Display_Text("Communication can take place through a Boca Systems printer driver or at the interface level via a serial, parallel, ");
            Display_Text("Ethernet or USB/HID port without a printer driver installed.");
            Display_Text("");
            Display_Text("Choose the printer driver or interface based upon how the printer is currently installed.");
            Display_Text("");
            Display_Text("To select a printer start by choosing an installation style in the top/left corner of this application.");
            Display_Text("Next pick a printer driver or the port desired.");
            Display_Text("");
        }

        //------------------------------------------------------------------
        // Enable or disable the printer operation buttons
        //------------------------------------------------------------------
        private void Enable_General(bool status)
        {
            // FrmOperation holds all the ticket and download buttons, so this one switch gates
            // them together.
            FrmOperation.Enabled = status;
        }

        //------------------------------------------------------------------
        // Enable or disable the serial settings and LEDs
        //------------------------------------------------------------------
        private void Enable_Serial(bool status)
        {
            // The LED boxes are hidden rather than disabled, so their colors do not show while
            // another port is in use.
            TxtBaud.Enabled = status;
            TxtBits.Enabled = status;
            TxtParity.Enabled = status;
            LblSer.Enabled = status;
            LblCTS.Enabled = status;
            LblDTR.Enabled = status;
            LblTD.Enabled = status;
            LblRD.Enabled = status;
            LblDSR.Enabled = status;
            LblCD.Enabled = status;
            LblRTS.Enabled = status;
            ShpCTS.Visible = status;
            ShpDTR.Visible = status;
            ShpTD.Visible = status;
            ShpRD.Visible = status;
            ShpDSR.Visible = status;
            ShpCD.Visible = status;
            ShpRTS.Visible = status;
        }

        //------------------------------------------------------------------
        // Clear the messages box
        //------------------------------------------------------------------
        public void Clear_Display()
        {
            TxtStatus.Text = "";
            // Clears both the response box and the message list; used by the Clear Messages button
            // and at the start of every port_open.
            lstResult.Items.Clear();
        }
    }
}
