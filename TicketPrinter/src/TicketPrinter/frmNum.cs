using System;
using System.Windows.Forms;
using USBHID;

namespace TicketPrinter
{
    public partial class FrmNum : Form
    {
        private PrinterSettings m_parent;

        public FrmNum(PrinterSettings frm1)
        {
            InitializeComponent();
            this.m_parent = frm1;
        }

        /// <summary>
        /// Titles the dialog from PrinterSettings.choice_index: 3, 13, 18 and 25.
        /// </summary>
        private void FrmNum_Load(object sender, EventArgs e)
        {
            switch (PrinterSettings.choice_index)
            {
                case (3): this.Text = "FGL Send Character Value"; break;
                case (13): this.Text = "Insert timeout value into printer over USB"; break;
                case (18): this.Text = "Enter Path Type Value"; break;
                case (25): this.Text = "Scan and pick a HID printer"; break;
                default: this.Text = "Enter a number"; break;
            }
        }

        private void CmdOk_Click(object sender, EventArgs e)
        {
            int value;
            if (!int.TryParse(TxtNum.Text.Trim(), out value))
            {
                MessageBox.Show("Please enter a number.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            this.Close();
            switch (PrinterSettings.choice_index)
            {
                case (3):
                    m_parent.Transmit(((char)value).ToString(), false);
                    m_parent.Display_Text("Sent character value " + value + " to the printer.");
                    break;
                case (13):
                    PrinterSettings.read_timeout = value;
                    PrinterSettings.write_timeout = value;
                    m_parent.Display_Text("USB timeout set to " + value + " ms.");
                    break;
                case (18):
                    // The number is given as the path-type command's value: "<p1>" with 5 sends
                    // "<n><p1,5>".
                    string cmd_str = "<n>" + PrinterSettings.path_type_string.TrimEnd('>') + "," + value + ">";
                    m_parent.Transmit(cmd_str, false);
                    m_parent.Display_Text("Sent Path Type command " + cmd_str + " to the printer.");
                    break;
                case (25):
                    if (HIDDevice.Find_HIDs(value) == 1)
                    {
                        m_parent.Display_SN(value.ToString());
                        m_parent.Display_Text("HID Printer with serial number " + value + " is currently selected.");
                    }
                    else m_parent.Display_Text("HID Printer with serial number " + value + " was not found.");
                    break;
            }
        }

        private void CmdCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
