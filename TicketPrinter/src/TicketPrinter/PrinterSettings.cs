/*
 * Holds the form's shared state and the input/output layer the other forms go through. Transmit,
 * Transmitb and Receive switch on Current_Port ("Driver", "HID", "IP", "PAR", "SER") and call the
 * matching back end; any other value is cleared. Receive collects text in incoming, and
 * Establish_Status turns it into messages, state box colors and sounds. DisplayText and
 * DisplayLight may be called from other threads and marshal to the UI thread. Download helpers
 * build byte blocks from files and send them through Transmitb; buttons send fixed commands or set
 * the static choice_index before opening a helper form.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text;
using EthernetPort;
using USBHID;
using ParallelPort;
using Serial_Port;
using Garbevo;

namespace TicketPrinter
{
    public partial class PrinterSettings : Form
    {
        // Declare global access for public variables used by all other forms

        // Initial values used to look for hidden printers
        public static BOCA_HID_PRINTER[] Printer_Table = new BOCA_HID_PRINTER[127];
        /// <summary>
        /// Short code of the open port, empty when none. Transmit, Transmitb and Receive switch on
        /// it, and the closing handler saves it as TPSettings.CurrentPort.
        /// </summary>
        public string Current_Port;
        /// <summary>
        /// Name the user picked, such as "Printer Driver", "ETHERNET", "COM1" or "LPT1". port_open
        /// branches on it, and the parallel back end receives it as the port to use.
        /// </summary>
        public string Current_Port_Name;

        /// <summary>
        /// Set when a port that can return data is opened; cleared by port_shutdown,
        /// printer_port_closed and the HID disconnect. DisplayText turns the state box to ready on
        /// X-On only while it is set.
        /// </summary>
        public static bool checking_for_data = false;
        /// <summary>
        /// When true, senders poll for a reply after transmitting. The Yes option sets it. The No
        /// option, port_open for most ports, and Transmit on every port except parallel clear it.
        /// </summary>
        public static bool wait_status = false;
        /// <summary>
        /// Gate for say, set by the Sound On and Off options.
        /// </summary>
        public static bool speaking = true;

        public bool AutoCloseOnSuccess = false;
        /// <summary>
        /// Receive appends to this buffer; Establish_Status consumes it and resets it to empty.
        /// </summary>
        public string incoming = "";
        /// <summary>
        /// Replaced by the decoders with an array holding the text being decoded, so the initial
        /// length of 100 is not a limit.
        /// </summary>
        public char[] incoming_char = new char[100];

        /// <summary>
        /// Set by Receive when any data arrived; wait_for_status polls it.
        /// </summary>
        public static bool status_found = false;

        public static int write_timeout = 2000;
        public static int read_timeout = 500;
        public static string path_type_string = "";

        public static int choice_index;	// Used to pass return value when FrmChoice is displayed
        /// <summary>
        /// Set when an out-of-tickets or jam code is decoded; the next X-On clears it and plays the
        /// thanks sound.
        /// </summary>
        public bool recovery = false;

        // Must match Boca Systems Printer USB VID and PID
        public static int BOCA_VID = 0xA43;
        /// <summary>
        /// scanner matches these four product IDs by their literal values.
        /// </summary>
        public static int FGL46_PID = 0x201;
        public static int HP46_PID = 0x202;
        public static int FGL44_PID = 0x101;
        public static int HP44_PID = 0x102;
        public static char BACKSLASH = '\u005C';

        public struct BOCA_HID_PRINTER		// Structure for printer table to find printer's serial number
        {
            public int Handle;
            public int SerialNumber;
            public int ProductID;
        }

        /// <summary>
        /// Label from GetOperatingSystem, set in the constructor.
        /// </summary>
        public static string CurrentOperatingSystem;
        /// <summary>
        /// Control code the status decoders match as X-On.
        /// </summary>
        public const byte XON = 0x11;
        /// <summary>
        /// Values that config_test compares with formnum to choose between the two configuration
        /// files.
        /// </summary>
        public const int FGL = 1;
        public const int PCL = 0;
        public static int formnum;

        // Boca Colors
        public Color background_default = Color.LightSteelBlue;
        /// <summary>
        /// Color of the frame for the active port; frames return to background_default when a port
        /// is closed or reset.
        /// </summary>
        public Color active_frame_color = Color.SteelBlue;

        /// <summary>
        /// True while a printer driver is open; port_shutdown then closes only the driver and skips
        /// the other back ends.
        /// </summary>
        public static bool driver_flag = false;

        /// <summary>
        /// Print dialog holding the selected driver's settings; PrinterLanguage and the offline
        /// messages read its printer name.
        /// </summary>
        public static PrintDialog pd;

        public bool TestFlag = false;
        /// <summary>
        /// Starts at -1. port_open sets it from the driver open result, and report_printer_offline
        /// raises StatusChanged only when it changes to offline.
        /// </summary>
        public int Status = -1;
        /// <summary>
        /// Tracks the Ethernet connection made by ip_connection; Transmit connects first when it is
        /// false.
        /// </summary>
        public bool ipConnected = false;

        public delegate void StatusChange();
        /// <summary>
        /// Raised on the parent form's thread through parentForm.Invoke, after an offline report or
        /// when closing with the interface entry selected.
        /// </summary>
        public event StatusChange StatusChanged;

        /// <summary>
        /// Delegates used to re-post DisplayLight and DisplayText through BeginInvoke when they are
        /// called from another thread.
        /// </summary>
        private delegate void DisplayLightCallback(int indicator);
        private delegate void DisplayTextCallback(string text);

        /// <summary>
        /// Flags for the PlaySound call; say passes only SND_SYNC, which returns once the sound has
        /// finished.
        /// </summary>
        [Flags]
        public enum PlaySoundFlags : int
        {
            SND_SYNC = 0x0000,
            SND_ASYNC = 0x0001,
            SND_NODEFAULT = 0x0002,
            SND_LOOP = 0x0008,
            SND_NOSTOP = 0x0010,
            SND_NOWAIT = 0x00002000,
            SND_FILENAME = 0x00020000,
            SND_RESOURCE = 0x00040004
        }

        [DllImport("winmm.DLL", EntryPoint = "PlaySound", SetLastError = true, CharSet = CharSet.Unicode, ThrowOnUnmappableChar = true)]
        private static extern bool PlaySound(string szSound, IntPtr hMod, PlaySoundFlags flags);


        private void CmdClear_Click(object sender, EventArgs e)
        {
            Clear_Display();
        }

        private void CmdScan_Click(object sender, EventArgs e)
        {
            // The returned count is ignored; the scan only lists printers in the message box.
            scanner();
        }

        //------------------------------------------------------------------
        // When user clicks the connect button attempt connecting/disconnecting
        // to the IP port
        private void CmdConnect_Click(object sender, EventArgs e)
        {
            // ip_connection is called without an argument, so the button caption decides whether
            // it connects or disconnects.
            ip_connection();
        }

        //------------------------------------------------------------------
        // Open or close the IP port depending upon current status
        private void ip_connection(string cmd = null)
        {
            // Without an argument the caption picks the action, so the same button toggles.
            // Transmit passes "Connect" or "Disconnect" explicitly to bypass the caption.
            cmd = cmd ?? CmdConnect.Text;
            bool succeeded;
            if (cmd == "Connect")
            {
                // If closed, open connection
                checking_for_data = true;
                // The instance is created for its constructor effect on PortAccess.
                new EthernetPort.PortAccess(this);
                Display_Text("Attempting to open IP port.");
                // The address is used exactly as typed in IP_Address.
                succeeded = EthernetPort.PortAccess.open_ip(IP_Address.Text);
                if (succeeded)
                {
                    ipConnected = true;
                    Display_Text("Success - IP port connection completed.");
                    Enable_General(true);
                    CmdConnect.Text = "Disconnect";
                    printer_ready();
                }
                else
                {
                    Display_Text("Timeout - IP port connection failed.");
                    // On failure the port is shut down and operations stay disabled, with the
                    // caption back at Connect.
                    port_shutdown();
                    CmdConnect.Text = "Connect";
                    Enable_General(false);
                    printer_not_found();
                }
            }
            else
            {
                // If open, close connection
                succeeded = EthernetPort.PortAccess.close_ip();
                // A failed close leaves ipConnected and the caption unchanged.
                if (succeeded)
                {
                    ipConnected = false;
                    CmdConnect.Text = "Connect";
                    Enable_General(false);

                }
                else
                {
                    Display_Text("Unable to close open IP port");
                }
            }
        }

        //------------------------------------------------------------------
        //		Attempt to establish communication on serial port
        //------------------------------------------------------------------
        public void Open_Serial_Port()
        {
            Display_Text("To connect through serial port " + Txtinterface.Text + " it is necessary to establish communication using the baud rate of the printer.");
            Display_Text("This application will attempt to determine that automatically.  If unable to establish communication automatically");
            Display_Text("you will be prompted for the information." +
                "  If you are unsure of the Baud Rate setting in the printer, press the TEST button on ");
            Display_Text("the printer to generate a printer test ticket.  The printer's current Baud Rate information will be displayed on the ticket.");
            Display_Text("If prompted enter that infomation in.");

            // Txtinterface holds the COM port name, set by port_open. On success the detected
            // baud, parity and data bits are copied from PortAccess's static fields into the three
            // boxes; otherwise the port is shut down and the state box shows not found.
            bool baudFound = Serial_Port.PortAccess.Find_Baud(Txtinterface.Text);	// Determine baud rate automatically
            if (baudFound == true)
            {
                TxtBaud.Text = Serial_Port.PortAccess.baud.ToString();
                TxtParity.Text = Serial_Port.PortAccess.parity.ToString();
                TxtBits.Text = Serial_Port.PortAccess.databits.ToString();
                printer_ready();
            }
            else
            {
                // If no connection established close the serial port because we are not using it
                port_shutdown();
                Display_Text("Serial port communication failed");
                printer_not_found();
            }
        }

        //------------------------------------------------------------------
        // Retrieve baud rate and parity from communications and display
        //------------------------------------------------------------------
        public void change_baud_rate()
        {
            // Refreshes the three serial boxes from PortAccess, re-runs light_init, then marks the
            // printer ready.
            TxtBaud.Text = Serial_Port.PortAccess.baud.ToString();
            TxtParity.Text = Serial_Port.PortAccess.parity.ToString();
            TxtBits.Text = Serial_Port.PortAccess.databits.ToString();
            Serial_Port.PortAccess.light_init();
            printer_ready();
        }

        //------------------------------------------------------------------
        //		Shutdown communication via the methode used to communicate
        //------------------------------------------------------------------
        public void port_shutdown()
        {
            // A driver connection is closed on its own. Otherwise HID, serial and Ethernet are
            // each closed if their back-end object exists, so with nothing open this only clears
            // checking_for_data.
            if (driver_flag == true)
            {             
                RawPrinterHelper.Close_Printer();
                driver_flag = false;
            }
            else
            {
                // Disconnect USBHID
                if (HIDDevice.boca_hid!= null)USBHID_Dissconnect();
  
                // Disconnect Serial
                if (Serial_Port.PortAccess.Boca_Serial != null)
                {
                    if (Serial_Port.PortAccess.Boca_Serial.IsOpen) Serial_Port.PortAccess.Boca_Serial.Close();
                }

                // Disconnect Ethernet
                if (EthernetPort.PortAccess.boca_ip != null)
                {
                    // Ethernet is closed through ip_connection only while the caption shows a live
                    // connection, so the caption and ipConnected are reset with it.
                    if (CmdConnect.Text == "Disconnect")
                        ip_connection();
                }

                checking_for_data = false;	// No data should be returned without a command
            }
        }

        //------------------------------------------------------------------
        // USB HID shutdown reception of data request and close driver
        //------------------------------------------------------------------
        public void USBHID_Dissconnect()
        {
            // Acts only on a connected device. Data checking stops first and a 100 ms pause
            // follows. Then "<S1>" goes out through Transmit, which routes by Current_Port, before
            // the device is disconnected.
            if (HIDDevice.boca_hid.getConnectionState() == true)
            {
                checking_for_data = false;	// Turn off the check for data monitor
                // Insure no commands are being processed then shutdown
                // communication with printer.
                System.Threading.Thread.Sleep(100);
                Transmit("<S1>", false);
                HIDDevice.boca_hid.disconnectDevice();
            }
        }

        //------------------------------------------------------------------
        // Write text into messages box
        //------------------------------------------------------------------
        public void Display_Text(string s)
        {
            // Works on the UI thread only, touching lstResult directly, unlike DisplayText. Lines
            // under 140 characters are added whole; longer ones are split once into two items.
            string t1, t2;
            int maxl = 140;
            int i;


            if (s.Length < maxl)
            {
                lstResult.Items.Add(s);
            }
            else
            {
                // The split point is the first space at or after 140, else the first at or after
                // 130, else 140 itself. For a 160-character line whose only space past 130 is at
                // 135, t1 is characters 0 to 134 and t2 starts at 136. Only one split is made, so
                // t2 can still exceed 140 characters.
                i = s.IndexOf(" ", maxl);
                if (i < 0) i = s.IndexOf(" ", maxl - 10);
                if (i < 0) i = maxl;
                t1 = s.Substring(0, i);
                // The second part starts past the space, or at maxl itself when no space is found.
                t2 = s.Substring(s.IndexOf(" ", i) == i ? i + 1 : i);
                lstResult.Items.Add(t1);
                lstResult.Items.Add(t2);
            }
            // Scrolls so the newest 15 items stay in view: with 20 items TopIndex becomes 5, and
            // with 15 or fewer nothing changes.
            i = lstResult.Items.Count - 15;
            if (i > 0) lstResult.TopIndex = i;
            lstResult.Refresh();
        }
        //------------------------------------------------------------------

        public void DisplayLight(int indicator)
        {
            try
            {
                // Indicator codes come in green/red pairs: 0/1 CD, 2/3 CD and CTS together, 4/5
                // DSR, 6/7 DTR, 8/9 RTS, 10/11 TD, 12/13 RD. Other values are ignored.
                if (!lstResult.Disposing)
                {
                    // Calls from another thread are re-posted with BeginInvoke and return at once,
                    // before the color changes.
                    if (lstResult.InvokeRequired)
                    {
                        DisplayLightCallback d = new DisplayLightCallback(DisplayLight);
                        this.BeginInvoke(d, new object[] { indicator });
                    }
                    else
                    {
                        switch (indicator)
                        {
                            case 0:
                                set_cd(Color.LawnGreen);
                                break;
                            case 1:
                                set_cd(Color.Red);
                                break;
                            case 2:
                                set_cd(Color.LawnGreen);
                                set_cts(Color.LawnGreen);
                                break;
                            case 3:
                                set_cts(Color.Red); set_cd(Color.Red);
                                break;
                            case 4:
                                set_dsr(Color.LawnGreen);
                                break;
                            case 5:
                                set_dsr(Color.Red);
                                break;
                            case 6:
                                set_dtr(Color.LawnGreen);
                                break;
                            case 7:
                                set_dtr(Color.Red);
                                break;
                            case 8:
                                set_rts(Color.LawnGreen);
                                break;
                            case 9:
                                set_rts(Color.Red);
                                break;
                            case 10:
                                set_td(Color.LawnGreen);
                                break;
                            case 11:
                                set_td(Color.Red);
                                break;
                            case 12:
                                set_rd(Color.LawnGreen);
                                break;
                            case 13:
                                set_rd(Color.Red);
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is shown in a message box instead of reaching the calling thread.
                MessageBox.Show(ex.Message);
            }
        }

        //------------------------------------------------------------------
        // Write the Boca Printer SN into the SN window
        //------------------------------------------------------------------
        public void Display_SN(string s)
        {
            serial_number.Text = s;
        }


        //------------------------------------------------------------------
        // Scan all USB HID ports for a Boca Systems printer
        //------------------------------------------------------------------
        int scanner()
        {
            int i;
            int HIDnum;
            int DesiredSerialNumber = -1;		// Just find info on all printers
            string modeltype;

            // With -1 Find_HIDs returns the number of HID printers. Entries 0 to HIDnum-1 of
            // Printer_Table are then read for their product ID and serial number.
            HIDnum = HIDDevice.Find_HIDs(DesiredSerialNumber);	// Find how many Boca HID printers
            Display_Text(HIDnum.ToString() + " Boca Systems HID printers found");
            for (i = 0; i < HIDnum; i++)
            {
                // The literals are the values of FGL44_PID, HP44_PID, FGL46_PID and HP46_PID; any
                // other ID is listed as unknown.
                switch (Printer_Table[i].ProductID)
                {
                    case 0x101:
                        modeltype = " Model FGL44";
                        break;
                    case 0x102:
                        modeltype = " Model HP44";
                        break;
                    case 0x201:
                        modeltype = " Model FGL46";
                        break;
                    case 0x202:
                        modeltype = " Model HP46";
                        break;
                    default:
                        modeltype = " Model Unknown";
                        break;
                }
                Display_Text(modeltype + " with Serial Number " + Printer_Table[i].SerialNumber.ToString());

            }
            // port_open uses this count to decide whether a printer can be selected and whether
            // Pick is enabled.
            return (HIDnum);
        }

        //------------------------------------------------------------------
        // Send text message out active port
        //------------------------------------------------------------------
        public bool Transmit(string command, bool keepOpen)
        {
            // Sends a string on the current port and reports success. The driver, Ethernet and
            // parallel back ends return their own result; HID and serial are always reported as
            // true. An unknown Current_Port is cleared and false is returned.
            bool rc = false;
            switch (Current_Port)
            {
                case "Driver":
                    rc = RawPrinterHelper.Write_Printer(command, keepOpen);
                    wait_status = false;
                    break;
                case "HID":
                    HIDDevice.write_HID(command);
                    rc = true;
                    wait_status = false;
                    break;
                case "IP":
                    // On Ethernet the connection is opened on demand and, unless keepOpen is set,
                    // closed again after the write, so each such call connects and disconnects.
                    if (!ipConnected) ip_connection("Connect");
                    rc = EthernetPort.PortAccess.write_ip(command);
                    wait_status = false;
                    if (!keepOpen) ip_connection("Disconnect");
                    break;
                case "PAR":
                    rc = ParallelPort.PortAccess.write_lpt(Current_Port_Name, command);
                    break;
                case "SER":
                    Serial_Port.PortAccess.write_serial(command);
                    rc = true;
                    wait_status = false;
                    break;
                default:
                    Current_Port = "";
                    rc = false;
                    break;
            }
            // Every branch except parallel and an unknown port clears wait_status first, so this
            // wait is reached only on those two paths. Callers that check wait_status again after
            // Transmit likewise wait only there.
            if (wait_status) wait_for_status();
            return rc;
        }

        public void Transmitb(byte[] outgoing)
        {
            // Byte-array counterpart of Transmit used by the downloads, with no result. Its
            // Ethernet path neither opens nor closes the connection, so a connection must already
            // be up.
            switch (Current_Port)
            {
                case "Driver":
                    RawPrinterHelper.Write_Printerb(outgoing);
                    wait_status = false;
                    break;
                case "HID":
                    HIDDevice.write_HIDb(outgoing);
                    wait_status = false;
                    break;
                case "IP":
                    EthernetPort.PortAccess.write_ipb(outgoing);
                    wait_status = false;
                    break;
                case "PAR":
                    ParallelPort.PortAccess.write_lpt_byte(Current_Port_Name, outgoing);
                    break;
                case "SER":
                    Serial_Port.PortAccess.write_serialb(outgoing);
                    wait_status = false;
                    break;
                default:
                    Current_Port = "";
                    break;
            }
            if (wait_status) wait_for_status();
        }

        //------------------------------------------------------------------
        // Receive a text message out active port
        //------------------------------------------------------------------
        public void Receive()
        {
            // status_found is reset first so it reflects only this read.
            status_found = false;
            switch (Current_Port)
            {
                case "Driver":
                    incoming += RawPrinterHelper.Read_Printer();
                    break;
                case "HID":
                    incoming += HIDDevice.read_HID();
                    break;
                case "IP":
                    incoming += EthernetPort.PortAccess.receive_ip();
                    break;
                case "PAR":
                    incoming += ParallelPort.PortAccess.read_lpt(Current_Port_Name);
                    break;
                case "SER":
                    incoming += Serial_Port.PortAccess.read_serial();
                    break;
                default:
                    Current_Port = "";
                    break;
            }

            // Text is appended rather than replaced; Establish_Status consumes and clears it. With
            // nothing read, the response box shows "No Data Read" and incoming stays empty.
            if (incoming.Length > 0)
            {
                status_found = true;
                Establish_Status();
            }
            else TxtStatus.Text = "No Data Read";
        }
        //------------------------------------------------------------------
        // Check status flags and display appropriate response.
        //------------------------------------------------------------------
        public void Establish_Status()
        {
            // Decodes incoming one character at a time. Characters 0x20 to 0x7F collect in sb1.
            // Any other character first flushes the collected text as one message, then shows its
            // status name if it has one and plays its sound. For "OK" followed by 0x11 the
            // messages are "OK", then "X-On".
            int i, c1, cc;
            string s = "";
            string sound = "";
            StringBuilder sb1 = new StringBuilder();
            incoming_char = incoming.ToCharArray();
            cc = incoming.Length;
            // Cleared before decoding so the next Receive starts fresh; incoming_char keeps the
            // copy being decoded.
            incoming = "";

            for (i = 0; i < cc; i++)
            {
                c1 = incoming_char[i];
                switch (c1)
                {
                    case 0x6: s = "Ticket ACK"; break;
                    case 0x1: s = "Start of Heading"; break;
                    case 0x2: s = "Start of Text"; break;
                    case 0x5: s = "Test Button Ticket ACK"; break;
                    case 0x7: s = "Wrong File Identifier During Update"; break;
                    case 0x8: s = "Invalid Checksum"; break;
                    case 0x9: s = "Valid Checksum"; break;
                    case 0xF: s = "Low Paper"; break;
                    // Out of tickets and the two jam codes set recovery. The X-On that follows
                    // plays the thanks sound and clears it, so an X-On with no recovery pending is
                    // silent.
                    case 0x10: s = "Out of Tickets"; sound = "load.wav"; recovery = true; break;
                    case XON:
                        s = "X-On";
                        if (recovery == true)
                        {
                            recovery = false;
                            sound = "thanks.wav";
                        }
                        break;
                    case 0x12:
                        s = "Power On"; break;
                    case 0x13:
                        s = "X-Off"; break;
                    case 0x14:
                        s = "Bad Flash Memory"; break;
                    case 0x15:
                        s = "Ticket NAK"; break;
                    case 0x16:
                        {
                            s = "Ribbon Low"; break;
                        }
                    case 0x17: s = "Ribbon Out"; break;
                    case 0x18: s = "Ticket Jam"; sound = "jam.wav"; recovery = true; break;
                    case 0x19:
                        s = "Illegal Data"; break;
                    case 0x1A:
                        s = "Power Up Problem"; break;
                    case 0x1B: s = "Ticket NAK"; break;
                    case 0x1C: s = "Downloading Error"; break;
                    case 0x1D: s = "Cutter Jam"; sound = "jam.wav"; recovery = true; break;
                    default: s = ""; break;
                }
                // Printable range only. Codes without a name, including 0x80 and above, just flush
                // the text collected so far.
                if (c1 >= 0x20 && c1 < 0x80)
                {
                    // return text character.
                    sb1.Append(incoming_char[i]);
                }
                else
                {
                    if (sb1.Length > 0)
                    {
                        DisplayText(sb1.ToString());
                        sb1.Clear();
                    }

                    if (s != "")
                        DisplayText(s);	// don't display empty strings
                    // say plays synchronously, so decoding pauses until the sound ends; sound is
                    // reset so it plays once per code.
                    if (sound != "")
                    {
                        say(sound);
                        sound = "";
                    }
                }
            }
            // Flushes text that ends without a trailing control character.
            if (sb1.Length > 0)
            {
                DisplayText(sb1.ToString());
                sb1.Clear();
            }
        }


        //------------------------------------------------------------------
        // Check status flags and display appropriate response.
        //------------------------------------------------------------------
        public void Establish_Status_new(string incoming)
        {
            // Same decoding as Establish_Status, but on the string passed in. The incoming field
            // is neither read nor cleared, so any text buffered there is left untouched.
            int i, c1, cc;
            string s = "";
            string sound = "";
            StringBuilder sb1 = new StringBuilder();
            incoming_char = incoming.ToCharArray();
            cc = incoming.Length;

            for (i = 0; i < cc; i++)
            {
                c1 = incoming_char[i];
                switch (c1)
                {
                    case 0x6: s = "Ticket ACK"; break;
                    case 0x1: s = "Start of Heading"; break;
                    case 0x2: s = "Start of Text"; break;
                    case 0x5: s = "Test Button Ticket ACK"; break;
                    case 0x7: s = "Wrong File Identifier During Update"; break;
                    case 0x8: s = "Invalid Checksum"; break;
                    case 0x9: s = "Valid Checksum"; break;
                    case 0xF: s = "Low Paper"; break;
                    case 0x10: s = "Out of Tickets"; sound = "load.wav"; recovery = true; break;
                    case XON:
                        s = "X-On";
                        if (recovery == true)
                        {
                            recovery = false;
                            sound = "thanks.wav";
                        }
                        break;
                    case 0x12:
                        s = "Power On"; break;
                    case 0x13:
                        s = "X-Off"; break;
                    case 0x14:
                        s = "Bad Flash Memory"; break;
                    case 0x15:
                        s = "Ticket NAK"; break;
                    case 0x16:
                        {
                            s = "Ribbon Low"; break;
                        }
                    case 0x17: s = "Ribbon Out"; break;
                    case 0x18: s = "Ticket Jam"; sound = "jam.wav"; recovery = true; break;
                    case 0x19:
                        s = "Illegal Data"; break;
                    case 0x1A:
                        s = "Power Up Problem"; break;
                    case 0x1B: s = "Ticket NAK"; break;
                    case 0x1C: s = "Downloading Error"; break;
                    case 0x1D: s = "Cutter Jam"; sound = "jam.wav"; recovery = true; break;
                    default: s = ""; break;
                }
                if (c1 >= 0x20 && c1 < 0x80)
                {
                    // return text character.
                    sb1.Append(incoming_char[i]);
                }
                else
                {
                    if (sb1.Length > 0)
                    {
                        DisplayText(sb1.ToString());
                        sb1.Clear();
                    }

                    if (s != "")
                        DisplayText(s);	// don't display empty strings
                    if (sound != "")
                    {
                        say(sound);
                        sound = "";
                    }
                }
            }
            if (sb1.Length > 0)
            {
                DisplayText(sb1.ToString());
                sb1.Clear();
            }
        }

        //------------------------------------------------------------------
        // Ping a Boca Serial/IP printer
        //		A message is sent to the printer using its IP address.
        //		In reply IP status is sent back indicating if printer found
        //------------------------------------------------------------------
        private void CmdPing_Click(object sender, EventArgs e)
        {
            // Sends four pings through pinger, reports each reply, then prints totals. Any status
            // other than Success counts as lost.
            Display_Text("");
            Display_Text("Pinging " + IP_Address.Text + " with 32 bytes of data");
            System.Net.NetworkInformation.PingReply pingStatus;
            int i;
            int succeed_count = 0;
            int fail_count = 0;


            for (i = 0; i < 4; i++)
            {
                pingStatus = EthernetPort.PortAccess.pinger(IP_Address.Text);
                // Only a Success reply supplies the address, size, round-trip time and TTL printed
                // here.
                if (pingStatus.Status == System.Net.NetworkInformation.IPStatus.Success)
                {
                    Display_Text("Reply from " + pingStatus.Address.ToString() +
                        " Bytes = " + pingStatus.Buffer.Length +
                        " Time = " + pingStatus.RoundtripTime +
                        " mms TTL = " + pingStatus.Options.Ttl +
                        " Status = " + pingStatus.Status.ToString());
                    succeed_count++;
                }
                else
                {
                    Display_Text("Status:         " + pingStatus.Status.ToString());
                    fail_count++;
                }

            }
            Display_Text("Ping statistics for " + IP_Address.Text);
            Display_Text("Packets: Sent = 4" +
                " Received = " + succeed_count.ToString() +
                " Lost = " + fail_count.ToString());
        }

        //------------------------------------------------------------------
        // Display printer status ready
        //------------------------------------------------------------------
        void printer_update()
        {
            // Each printer_* state method sets only Txtready's color and text, except
            // printer_port_closed and printer_offline, which also reset other state.
            Txtready.BackColor = Color.Yellow;
            Txtready.Text = "Updating";
        }

        void printer_out()
        {
            Txtready.BackColor = Color.Yellow;
            Txtready.Text = "Out Of Stock";
        }

        void printer_ticket_jam()
        {
            Txtready.BackColor = Color.Yellow;
            Txtready.Text = "Ticket Jam";
        }

        void printer_cutter_jam()
        {
            Txtready.BackColor = Color.Yellow;
            Txtready.Text = "Cutter Jam";
        }

        void printer_busy()
        {
            Txtready.BackColor = Color.Red;
            Txtready.Text = "Printer Busy";
        }

        void printer_waiting()
        {
            Txtready.BackColor = Color.Magenta;
            Txtready.Text = "Waiting for Status";
        }

        void printer_download()
        {
            Txtready.BackColor = Color.Magenta;
            Txtready.Text = "Downloading";
        }

        public void printer_ready()
        {
            Txtready.BackColor = Color.LawnGreen;
            Txtready.Text = "Printer Ready";
        }

        void printer_reset()
        {
            Txtready.BackColor = Color.Red;
            Txtready.Text = "Printer Reset";
        }

        public void printer_not_found()
        {
            Txtready.BackColor = Color.Red;
            Txtready.Text = "Printer Not Found";
        }

        public void printer_port_closed()
        {
            // Besides the state box, it resets the list caption, returns every port frame to the
            // default color and stops data checking.
            Txtready.BackColor = Color.Red;
            Txtready.Text = "Printer Port Closed";
            LstInterface.Text = "Select Printer Interface";
            FrmParallel.BackColor = background_default;
            FrmSerial.BackColor = background_default;
            FrmUSB.BackColor = background_default;
            FrmEth.BackColor = background_default;
            checking_for_data = false;
        }

        public void printer_offline()
        {
            // With Current_Port cleared, later Transmit calls return false and send nothing;
            // Refresh repaints the state at once.
            Current_Port = "";
            Txtready.Text = "Printer Offline";
            Refresh();
        }
        public void show_printer_offline()
        {
            // UI-thread variant used by port_open. It reads pd, so a driver must have been
            // selected.
            Display_Text("Communication Failure - The printer associated with driver " + pd.PrinterSettings.PrinterName + " appears to be offline.");
            Display_Text("Make sure the printer is correctly setup and turned on." +
                "  Then select driver again.");
            Current_Port = "";
            printer_offline();
        }

        public void report_printer_offline()
        {
            // Uses the thread-safe DisplayText, so it can run off the UI thread. The event fires
            // only on the change to offline, not on repeated reports.
            DisplayText("Communication Failure - The printer associated with driver " + pd.PrinterSettings.PrinterName + " appears to be offline.");
            DisplayText("Make sure the printer is correctly setup and turned on." +
                "  Then select driver again.");
            DisplayText("OFFLINE");
            if (Status != (int)PrinterStatusCode.Offline)
            {
                Status = (int)PrinterStatusCode.Offline;

                // Invoke blocks until the parent's thread has run the handlers.
                parentForm.Invoke(new Action(() => StatusChanged()));
            }

        }





        //------------------------------------------------------------------
        // Color the LEDs in the display box
        //------------------------------------------------------------------
        public void set_cts(Color col) { ShpCTS.BackColor = col; }
        public void set_cd(Color col) { ShpCD.BackColor = col; }
        public void set_dsr(Color col) { ShpDSR.BackColor = col; }
        public void set_dtr(Color col) { ShpDTR.BackColor = col; }
        public void set_rd(Color col) { ShpRD.BackColor = col; }
        public void set_rts(Color col) { ShpRTS.BackColor = col; }
        public void set_td(Color col) { ShpTD.BackColor = col; }

        #region Test Functions

        //------------------------------------------------------------------
        // Read printer status
        //------------------------------------------------------------------
        private void CmdRead_Click(object sender, EventArgs e)
        {
            // Reads once without waiting; any reply is shown through Establish_Status.
            Receive();
        }

        //------------------------------------------------------------------
        // Select Printer Files Path
        //------------------------------------------------------------------
        private void CmdPath_Click(object sender, EventArgs e)
        {
            // choice_index is static and is set before the helper form is created; each button
            // here uses its own value.
            choice_index = 51;      // Send opening path number to Choice form
            FrmChoice c = new FrmChoice(this);
            c.Show();
        }

        //------------------------------------------------------------------
        // Choose the port(s) that return status
        //------------------------------------------------------------------
        private void CmdStatusPorts_Click(object sender, EventArgs e)
        {
            choice_index = 11;      // Send opening index number to Choice form
            FrmChoice c = new FrmChoice(this);
            c.Show();
        }

        //------------------------------------------------------------------
        // Enable FGL commands for PCL
        //------------------------------------------------------------------
        private void CmdFGLForPCL_Click(object sender, EventArgs e)
        {
            choice_index = 13;      // Send opening index number to Choice form
            FrmChoice c = new FrmChoice(this);
            c.Show();
        }

        //------------------------------------------------------------------
        // Enable Ethernet port mode
        //------------------------------------------------------------------
        private void CmdEthMode_Click(object sender, EventArgs e)
        {
            choice_index = 16;      // Send opening index number to Choice form
            FrmChoice c = new FrmChoice(this);
            c.Show();
        }

        //------------------------------------------------------------------
        // Enable bi-directional parallel
        //------------------------------------------------------------------
        private void CmdBiDirParallel_Click(object sender, EventArgs e)
        {
            choice_index = 17;      // Send opening index number to Choice form
            FrmChoice c = new FrmChoice(this);
            c.Show();
        }

        //------------------------------------------------------------------
        // Choose the path type, then its value
        //------------------------------------------------------------------
        private void CmdPathType_Click(object sender, EventArgs e)
        {
            choice_index = 52;      // Send opening path type number to Choice form
            FrmChoice c = new FrmChoice(this);
            c.Show();
        }

        //------------------------------------------------------------------
        // FGL Test Ticket
        //------------------------------------------------------------------
        private void CmdFGLTT_Click(object sender, EventArgs e)
        {
            // Sends the built-in FGL test format once.
            standard_old(1);
        }
        
        //------------------------------------------------------------------
        // PCL Test Ticket
        //------------------------------------------------------------------
        private void CmdPCLTT_Click(object sender, EventArgs e)
        {
            // pcl_id.prn is read relative to the working directory and sent once as raw bytes.
            download_binary_file("pcl_id.prn", 1);
        }

        //------------------------------------------------------------------
        // FGL Send Text
        //------------------------------------------------------------------
        private void CmdText_Click(object sender, EventArgs e)
        {
            choice_index = 2;		// Send opening index number to Choice form
            FrmText c = new FrmText(this);
            c.Show();
        }

        //------------------------------------------------------------------
        // FGL Send Character Value
        //------------------------------------------------------------------
        private void CmdValue_Click(object sender, EventArgs e)
        {
            choice_index = 3;		// Send opening index number to Choice form
            FrmNum c = new FrmNum(this);
            c.Show();
        }

        //------------------------------------------------------------------
        //  FGL Form Feed
        //------------------------------------------------------------------
        private void CmdFGLFF_Click(object sender, EventArgs e)
        {
            // "<p>" on its own, the same ending the FGL test format uses.
            var rw = "<p>";
            choice_index = 4;		// Send opening index number to Choice form
            Transmit(rw, false);
            // Transmit clears wait_status on most ports, so this extra wait mainly happens on the
            // parallel port.
            if (wait_status) wait_for_status();

        }

        //------------------------------------------------------------------
        //	PCL Form Feed
        //------------------------------------------------------------------
        private void CmdPCLFF_Click(object sender, EventArgs e)
        {
            // A single character built from the Ascii.FF code.
            var rw = (char)Ascii.FF + "";
            choice_index = 5;		// Send opening index number to Choice form
            Transmit(rw, false);
            if (wait_status) wait_for_status();
        }
        

        //------------------------------------------------------------------
        // Send test graphics 
        //------------------------------------------------------------------
        private void CmdGraph_Click(object sender, EventArgs e)
        {
            choice_index = 8;		// Send opening index number to Choice form
            FrmGraphics c = new FrmGraphics(this);
            c.Show();
        }

        //------------------------------------------------------------------
        // Download Other files of installation choice
        //------------------------------------------------------------------
        private void CmdOther_Click(object sender, EventArgs e)
        {
            choice_index = 9;
            // "*" is not a listed type, so the dialog shows all files and download_file sends the
            // chosen file as raw bytes.
            select_file("*", 1);
        }

        //------------------------------------------------------------------
        // Clear the download space on printer
        //------------------------------------------------------------------
        private void CmdClrDls_Click(object sender, EventArgs e)
        {
            choice_index = 20;		// Send opening index number to Choice form
            clear_download_space();
        }

        //------------------------------------------------------------------
        // Download a TTF file
        //------------------------------------------------------------------
        private void CmdTTF_Click(object sender, EventArgs e)
        {
            choice_index = 21;		// Send opening index number to Choice form
            // ttf files go through download_ttf_file, which ignores the ticket count.
            select_file("ttf", 1);
        }

        //------------------------------------------------------------------
        // Scan and pick a Boca HID printer
        //------------------------------------------------------------------
        private void CmdPick_Click(object sender, EventArgs e)
        {
            choice_index = 25;		// Send opening index number to Choice form
            FrmNum c = new FrmNum(this);
            c.Show();
        }

        //------------------------------------------------------------------
        // Sound selection on
        //------------------------------------------------------------------
        private void OptOn_CheckedChanged(object sender, EventArgs e)
        {
            speaking = true;
        }

        //------------------------------------------------------------------
        // Sound seletion off
        //------------------------------------------------------------------
        private void OptOff_CheckedChanged(object sender, EventArgs e)
        {
            speaking = false;
        }

        //------------------------------------------------------------------
        // Wait for status return when commands sent
        //------------------------------------------------------------------
        private void OptYes_CheckedChanged(object sender, EventArgs e)
        {

            // Reads whatever reply is already waiting, then sets wait_status so that later sends
            // poll for status.
            Receive();
            wait_status = true;
        }

        //------------------------------------------------------------------
        // Do not wait for status return when commands sent
        //------------------------------------------------------------------
        private void OptNo_CheckedChanged(object sender, EventArgs e)
        {
            wait_status = false;
        }

        //------------------------------------------------------------------
        // Wait for X-on or other status - time out after 2 seconds
        //------------------------------------------------------------------
        
        public bool wait_for_status()
        {
            // Polls Receive up to 21 times, sleeping 100 ms after each empty read, so it gives up
            // after about 2 seconds (20 sleeps) and returns false. It returns true as soon as a
            // read finds data; Receive has already decoded that data.
            bool got_status = false;
            bool timeout = false;
            int delay_counter = 0;
            int counter_preset = 20;
            do
            {
                Receive();
                delay_counter++;
                if (delay_counter > counter_preset) timeout = true;
                else
                {
                    if (status_found) got_status = status_found;
                    else System.Threading.Thread.Sleep(100);
                }
            } while ((got_status == false) && (timeout == false));
            return got_status;
        }

        //------------------------------------------------------------------
        // Report X-on as received
        //------------------------------------------------------------------
        public bool wait_for_xon()
        {
            // Always reports true without reading the port.
            return true;
        }

        //------------------------------------------------------------------
        //	Test USB HID status at printer
        //------------------------------------------------------------------
        private void CmdStatus_Click(object sender, EventArgs e)
        {
            // HID status codes are shown by name: -1 no response, 24 ready, 16 general error, 32
            // out of paper. Any other code is printed as a number.
            int stat = HIDDevice.HID_Status();

            switch (stat)
            {
                case -1:
                    Display_Text("No Response From Printer");
                    break;
                case 24:
                    Display_Text("Printer Ready");
                    break;
                case 16:
                    Display_Text("General Printer Error");
                    break;
                case 32:
                    Display_Text("Printer Out Of Paper");
                    break;
                default:
                    Display_Text("USB Status = " + stat.ToString());
                    break;
            }
        }

        //------------------------------------------------------------------
        //	Insert timeout value into printer over USB
        //------------------------------------------------------------------
        private void CmdTime_Click(object sender, EventArgs e)
        {
            choice_index = 13;		// Send opening index number to Choice form
            FrmNum c = new FrmNum(this);
            c.Show();
        }


        //------------------------------------------------------------------
        // Write text in a thread safe way to the message box
        //------------------------------------------------------------------
        private void DisplayText(string text)
        {
            // Thread-safe counterpart of Display_Text. Off the UI thread it re-posts itself with
            // BeginInvoke and returns before the text is shown. It also updates the state box for
            // out-of-tickets, jam and X-On messages, splits at 120 characters instead of 140, and
            // keeps the newest 12 items in view.
            try
            {
                if (!lstResult.Disposing)
                {
                    if (lstResult.InvokeRequired)
                    {
                        DisplayTextCallback d = new DisplayTextCallback(DisplayText);
                        this.BeginInvoke(d, new object[] { text });

                    }
                    else
                    {
                        if (text == "Out of Tickets") printer_out();
                        if (text == "X-On")
                        {
                            // X-On shows ready only while a port is checking for data.
                            if (checking_for_data) printer_ready();
                        }
                        if (text == "Ticket Jam") printer_ticket_jam();
                        if (text == "Cutter Jam") printer_cutter_jam();
                        string t1, t2;
                        int maxl = 120;
                        int i;


                        if (text.Length < maxl)
                        {
                            lstResult.Items.Add(text);
                        }
                        else
                        {
                            i = text.IndexOf(" ", maxl);
                            if (i < 0) i = text.IndexOf(" ", maxl - 10);
                            if (i < 0) i = maxl;
                            t1 = text.Substring(0, i);
                            // Same split rule as Display_Text, scaled to 120: the first space at
                            // or after 120, else at or after 110, else position 120.
                            t2 = text.Substring(text.IndexOf(" ", i) == i ? i + 1 : i);
                            lstResult.Items.Add(t1);
                            lstResult.Items.Add(t2);
                        }
                        i = lstResult.Items.Count - 12;
                        if (i > 0) lstResult.TopIndex = i;
                        lstResult.Refresh();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        //------------------------------------------------------------------
        // Play printer sound
        //------------------------------------------------------------------
        public void say(string fn)
        {
            // Synchronous, so the caller, usually the decoder on whichever thread ran Receive,
            // waits for the sound to finish. Nothing plays while speaking is false.
            if (speaking) PlaySound(fn, IntPtr.Zero, PlaySoundFlags.SND_SYNC);
        }

        #endregion

        #region Print Ticket

        public void GetTicketCommand(clPrintableTicket t, StringBuilder sb1)
        {
            // Builds one ticket's command text into sb1 for the current printer language, with
            // paper 5.5 high and 2 wide and a stub placed according to TPSettings.StubToTheLeft.
            var opt = new clBoxOfficeSettings();
            // A saved dpi wins; 0 means unset. Then FGL gets 300 and ZPL 203: with no saved dpi
            // and a driver name containing "fgl", the ticket is laid out at 300 dpi.
            opt.dpi = TPSettings.dpi != 0 ? TPSettings.dpi : PrinterLanguage == PrinterLanguage.FGL ? 300 : 203;
            opt.paperHeight = 5.5M;
            opt.hasStub = true;
            opt.paperWidth = 2;

            opt.stubFirst = TPSettings.StubToTheLeft;
            if (PrinterLanguage == PrinterLanguage.FGL)
            {
                TicketPrinter.FGL.PrintTicket(t, sb1, opt);

            }
            else if (PrinterLanguage == PrinterLanguage.ZPL)
            {
                ZPL.PrintTicket(t, sb1, opt);
            }
        }

        public bool TransmitCommand(StringBuilder sb1, bool keepOpen)
        {
            // Sends the built text in one Transmit call; keepOpen matters only on Ethernet, where
            // it leaves the connection up for the next ticket.
            bool rc = Transmit(sb1.ToString(), keepOpen);
            if (wait_status) wait_for_status();
            return rc;
        }
        /// <summary>
        /// Shared buffer reused by PrintTicket; emptied with Length = 0 on each call so an earlier
        /// ticket is not sent again.
        /// </summary>
        StringBuilder sb = new StringBuilder();
        public bool PrintTicket(clPrintableTicket t, bool keepOpen)
        {
            sb.Length = 0;
            GetTicketCommand(t, sb);

            return TransmitCommand(sb, keepOpen);
        }

        #endregion

        #region OLD TICKET FORMAT
        //------------------------------------------------------------------
        //	FGL TEST STANDARD FORMAT
        //------------------------------------------------------------------
        private void standard_old(int total_ticket_count)
        {
            // Sends the same FGL test layout total_ticket_count times; only the ticket number,
            // counting from 1, changes between sends.
            int i;
            string vinkit, sfunctions, vars, ssymbols, showchanges, gw2;
            // Control character 0x1C, placed after "<n><DA>" at the start of each ticket.
            char reg = (char)0x1C;
            // FGL test format
            vinkit = "<RC52,862>PLACE LETTERS ANYWHERE<RC80,1170><F6><RR>VOID<RC15,1100><F3>TEST TICKET ONLY<RC8,1010><X2><NXL10>*GHOST 123*<RR><RC78,915>  CODE 39";
            sfunctions = "<RU><RC320,740><BS17,30>TICKET & LABEL PRINTER<NR><F3><RC0,300>EXCELLENT PRINT QUALITY<NR><RC30,300> Print any bar code<RC70,300><X2><OL6>^CODE 128^<RC90,250><RR>CODE 128<RC96,340><X3><NXP10>*MONKEY*";
            vars = "<RC206,340><X2><NP6>*MONKEY*<F2><HW1,1><NR><F1><SP100,700><LO1><RC371,385><F2><NR>SW1= <VA4> SW2= <VA5> SW3= <VA6> <RC371,824>LEFT = 1  RIGHT = 0";
            ssymbols = "<RC385,150><F11>Script printing is now standard.";
            showchanges = "<RC430,150><F9>High density printing is clear and readable<RC450,150><F2>High density printing is clear and readable<RC470,150><F1>Legal size printing";
            // gw2 ends with "<p>", the command the FGL Form Feed button sends, so each Transmit
            // ends with a form feed.
            gw2 = "<RC0,100><LT4><VX1200><p>";

            for (i = 1; i <= total_ticket_count; i++)
            {
                Transmit("<n><DA>" + reg + "<RL><RC320,20><F12>BOCA <F6><RC100,40>" +
                    i.ToString() + "<NR><RC320,110>" +
                    "<RL><F10><HW1,1><VA7><RC300,160><RL><HW1,1><RC370,710>" +
                    "<RU>GHOSTWRITER" +
                    "<RC80,880><RR><F2>FRIENDLY GHOST LANGUAGE" +
                    vinkit + sfunctions + vars + ssymbols + showchanges + gw2, false);
                if (wait_status) wait_for_status();
            }
        }
        #endregion

        #region Select and Download Files

        //------------------------------------------------------------------
        // Determine which file to download
        //------------------------------------------------------------------
        public void select_file(string file_type, int ticket_count)
        {
            // Turns a type code into an OpenFileDialog filter; unknown codes such as "*" allow all
            // files. A cancelled dialog gives an empty name and nothing is sent. Otherwise the
            // same type code chooses the download method.
            string fn;
            string flt;

            switch (file_type)
            {
                case "bin":
                    flt = "bin(*.bin)|*.bin";
                    break;
                case "fnt":
                    flt = "fnt(*.fnt)|*.fnt";
                    break;
                case "prn":
                    flt = "prn(*.prn)|*.prn";
                    break;
                case "bmp":
                    flt = "bmp(*.bmp)|*.bmp";
                    break;
                case "pcx":
                    flt = "pcx(*.pcx)|*.pcx";
                    break;
                case "txt":
                    flt = "text(*.txt)|*.txt";
                    break;

                case "ttf":
                    flt = "ttf(*.ttf)|*.ttf";
                    break;

                default:
                    flt = "all files(*.*)|*.*";
                    break;
            }
            fn = getfilename(flt);
            if (fn != "") download_file(fn, file_type, ticket_count);
        }

        //------------------------------------------------------------------
        // FGL test download file
        //------------------------------------------------------------------
        public string getfilename(string filter)
        {
            // Returns the chosen path, or an empty string on cancel; an empty filter leaves the
            // dialog's default. The dialog is disposed before returning.
            string s = "";
            FileDialog f = new OpenFileDialog();

            if (filter != "") f.Filter = filter;

            if (f.ShowDialog() == DialogResult.OK)
            {
                s = f.FileName;
            }

            f.Dispose();
            return s;
        }

        //-------------------------------------------------------------------
        //FGL Dowload File
        //-------------------------------------------------------------------
        public void download_file(string file_name, string file_type, int total_ticket_count)
        {
            // Routes by type: pcx, bmp and jpg are wrapped as graphics; ttf gets a size header and
            // ignores the count; prn, txt and anything else are sent as raw bytes
            // total_ticket_count times.
            switch (file_type)
            {
                case "prn":
                    download_binary_file(file_name, total_ticket_count);
                    break;
                case "pcx":
                    download_graphic_file(file_name, file_type, total_ticket_count);
                    break;
                case "bmp":
                    download_graphic_file(file_name, file_type, total_ticket_count);
                    break;
                case "jpg":
                    download_graphic_file(file_name, file_type, total_ticket_count);
                    break;
                case "ttf":
                    download_ttf_file(file_name);
                    break;
                case "txt":
                    download_binary_file(file_name, total_ticket_count);
                    break;
                default:
                    download_binary_file(file_name, total_ticket_count);
                    break;
            }
        }

        //-------------------------------------------------------------------
        // FGL Clear the download space
        //-------------------------------------------------------------------
        public void clear_download_space()
        {
            // Two bytes, ESC then 'c', followed by a 10 ms pause before the next send.
            byte[] outgoing = new byte[2];
            outgoing[0] = (byte)Ascii.ESC;
            outgoing[1] = (Byte)'c';
            Transmitb(outgoing);
            System.Threading.Thread.Sleep(10);
        }

        //-------------------------------------------------------------------
        // Download Text File
        //-------------------------------------------------------------------
        public void download_text_file(string file_name, int total_ticket_count)
        {
            // Sends the file's text once per ticket through Transmit, pausing 10 ms between sends;
            // a count of 0 or less sends nothing.
            int i;
            string Logo = System.IO.File.ReadAllText(file_name);

            for (i = 1; i <= total_ticket_count; i++)
            {
                Transmit(Logo, false);
                System.Threading.Thread.Sleep(10);
            }
        }

        //------------------------------------------------------------------
        // Download Binary file
        //------------------------------------------------------------------		
        public void download_binary_file(string file_name, int total_ticket_count)
        {
            int i;
            // Reads the whole file into memory and sends it unchanged once per ticket. The path
            // may be relative to the working directory, as with pcl_id.prn.
            byte[] Logo = System.IO.File.ReadAllBytes(file_name);

            for (i = 1; i <= total_ticket_count; i++)
            {
                Transmitb(Logo);
                System.Threading.Thread.Sleep(10);
            }
        }

        //------------------------------------------------------------------
        // Download TTF file
        //------------------------------------------------------------------
        public void download_ttf_file(string file_name)
        {
            int i, j, ll, le, lt;

            // Prefixes the font bytes with "<ttf" + length + ">" in ASCII. A 1000-byte file gets
            // the 9-byte header "<ttf1000>", and 1009 bytes go out in a single Transmitb.
            byte[] sp = System.IO.File.ReadAllBytes(file_name);
            ll = sp.Length;
            string header = "<ttf" + ll.ToString() + ">";
            le = header.Length;
            byte[] he = System.Text.Encoding.ASCII.GetBytes(header);
            lt = ll + le;
            byte[] send_out = new Byte[lt];

            for (i = 0; i < le; i++) send_out[i] = he[i];
            j = 0;
            for (i = le; i < (ll + le); i++)
            {
                send_out[i] = sp[j];
                j++;
            }
            Transmitb(send_out);				// Send assembled download sequence out to printer.
            System.Threading.Thread.Sleep(10);
        }

        //------------------------------------------------------------------
        // Download Graphic files - logos or images
        //------------------------------------------------------------------		
        public void download_graphic_file(string file_name, string file_type, int total_ticket_count)
        {
            int r, j, ld, le, lt;
            char esc = (char)(Ascii.ESC);			// Converted byte to char to allow concatenation later
            byte esc1 = (byte)(Ascii.ESC);

            // Wraps the image as "<type><Glength>" followed by the data. A count of 0 only stores
            // the image: an ESC comes before the header and one ESC byte follows the data, and the
            // block is sent once. A count above 0 ends the block with "<p>" and sends it that many
            // times.
            byte[] sp = System.IO.File.ReadAllBytes(file_name);
            ld = sp.Length;
            string header = '<' + file_type + ">" + "<G" + ld.ToString() + ">";
            if (total_ticket_count == 0) header = esc + header;
            le = header.Length;
            byte[] he = System.Text.Encoding.ASCII.GetBytes(header);

            // Three extra bytes are reserved for the "<p>" tail, one for the ESC tail.
            lt = ld + le + (total_ticket_count == 0 ? 1 : 3);
            // For a 500-byte pcx file with count 0, the header is ESC + "<pcx><G500>" (12 bytes)
            // and lt is 500 + 12 + 1 = 513. With count 2 the header is 11 bytes, lt is 514, and
            // the block is sent twice.
            byte[] send_out = new Byte[lt];

            for (r = 0; r < le; r++) send_out[r] = he[r];
            j = 0;
            for (r = le; r < (ld + le); r++)
            {
                send_out[r] = sp[j];
                j++;
            }
            if (total_ticket_count == 0)
            {
                // After the copy loop r is already ld + le, so the tail bytes land right after the
                // data.
                send_out[r++] = esc1;
                total_ticket_count = 1;
            }
            else
            {
                send_out[r++] = (byte)'<';
                send_out[r++] = (byte)'p';
                send_out[r++] = (byte)'>';
            }

            for (r = 1; r <= total_ticket_count; r++)
            {
                Transmitb(send_out);				// Send assembled download sequence out to printer.
                System.Threading.Thread.Sleep(10);
            }
        }
        //------------------------------------------------------------------
        //FGL config test
        //------------------------------------------------------------------
        public void config_test(int total_ticket_count)
        {
            // formnum chooses between the two configuration text files. Both are read from the
            // working directory and sent as raw bytes through the txt route.
            if (formnum == FGL) download_file("config_fgl.txt", "txt", total_ticket_count);
            else download_file("config_hp.txt", "txt", total_ticket_count);			// FGL or PCL
        }
        //------------------------------------------------------------------
        //FGL Logo Dowload test
        //------------------------------------------------------------------
        private void Cmd_Logo_Test_Click(object sender, EventArgs e)
        {
            string fn;
            string ft = "pcx";		// Specify desired ASCII download image type. Choose bmp or pcx
            int ctn = 0;		// Number of tickets printed after logo loaded. 0=no ticket
            // Clears download space, then stores three pcx and two bmp images with a count of 0,
            // so nothing prints while they load. Finally it prints five tickets, each placing one
            // stored image with <LD n>; the IDs in the messages match those numbers.
            Display_Text("");
            Display_Text("This is a test to demonstrate how to download logos into printer memory to be used later for printing.");
            Display_Text("");
            Display_Text("First clearing all user download space of previous downloaded logos, symbols and TTFs.");
            Display_Text("");
            clear_download_space();
            Display_Text("Downloading images into memory now.");
            Display_Text("Downloading file car.pcx with FGL ID = 1");
            fn = "car.pcx";
            download_file(fn, ft, ctn);
            // The extra 100 ms pauses between downloads happen only on Ethernet; the pause after
            // the last image happens on every port.
            if (Current_Port == "IP") System.Threading.Thread.Sleep(100);
            Display_Text("Downloading file duck.pcx with FGL ID = 2");
            fn = "duck.pcx";
            download_file(fn, ft, ctn);
            if (Current_Port == "IP") System.Threading.Thread.Sleep(100);
            Display_Text("Downloading file ghost.pcx with FGL ID = 3");
            fn = "ghost.pcx";
            download_file(fn, ft, ctn);
            if (Current_Port == "IP") System.Threading.Thread.Sleep(100);

            Display_Text("Downloading file checkmark.bmp with FGL ID = 10");
            // "<ID10>" goes out before the checkmark image, which the messages report as ID 10.
            Transmit("<ID10>", false);
            if (Current_Port == "IP") System.Threading.Thread.Sleep(100);
            ft = "bmp";
            fn = "checkmark.bmp";
            download_file(fn, ft, ctn);
            if (Current_Port == "IP") System.Threading.Thread.Sleep(100);
            Display_Text("Downloading file lemur_bw.bmp with FGL ID = 11");
            fn = "lemur_bw.bmp";
            download_file(fn, ft, ctn);
            System.Threading.Thread.Sleep(100);


            Display_Text("");
            Display_Text("Now printing logos from memory onto ticket.");
            Transmit("<RC20,20><F11>Car<SP50,110><LD1><RC400,200><F12>Boca Systems<p>", false);
            Transmit("<RC20,20><F11>Duck<SP50,110><LD2><RC400,200><F12>Boca Systems<p>", false);
            Transmit("<RC20,20><F11>Ghost<SP50,110><LD3><RC400,200><F12>Boca Systems<p>", false);
            Transmit("<RC20,20><F11>Check<SP50,110><LD10><RC400,200><F12>Boca Systems<p>", false);
            Transmit("<RC20,20><F11>Lemur<SP50,110><LD11><RC400,200><F12>Boca Systems<p>", false);
        }

        #endregion

        private void LnkBoca1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // LinkData is the target set for this label in the constructor; Process.Start opens it
            // with the system's handler.
            System.Diagnostics.Process.Start(e.Link.LinkData.ToString());
        }

        private void LnkBoca3_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start(e.Link.LinkData.ToString());
        }

        private void LnkBoca2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start(e.Link.LinkData.ToString());
        }

        private void testbutton_Click(object sender, EventArgs e)
        {
            // The designer leaves this button hidden and disabled. The loop repeats the send until
            // the process ends, and DoEvents lets the form keep handling messages between sends.
            while (true)
            {
                Transmit("<TF><S7>", false);
                Application.DoEvents();
            }
        }

        private void PrinterSettings_FormClosing(object sender, FormClosingEventArgs e)
        {
            // With the interface entry selected, the current port code, the IP address box and
            // interface 1 are saved so the next start can reconnect, and the parent is notified.
            if (LstInterface.SelectedIndex == 1 )
            {
                TPSettings.PrinterInterface = LstInterface.SelectedIndex;
                TPSettings.CurrentPort = Current_Port;
                TPSettings.PrinterName = IP_Address.Text;
                TPSettings.PrinterInterface = 1;
                TPSettings.Save();
                parentForm.Invoke(new Action(() => StatusChanged()));
            }

            // A close by the user is cancelled and the form is hidden, so its ports and state
            // remain for the next Show. Only an application exit or a system shutdown lets it
            // close.
            if (e.CloseReason != CloseReason.ApplicationExitCall &&
                    e.CloseReason != CloseReason.WindowsShutDown)
            {
                e.Cancel = true;
                this.Hide();
            }
        }

    }

}
