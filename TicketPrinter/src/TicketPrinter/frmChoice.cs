/*
 * Shows a dialog of up to ten radio buttons whose title, labels and visibility are chosen by the
 * static PrinterSettings.choice_index, then turns the checked button into an action when OK is
 * pressed. The Load handler and the OK handler each switch on the same index and must agree on
 * which option number carries which meaning, because OK reads only the Checked state by position,
 * never the label text. Depending on the index, OK stores a port name on the parent and opens it,
 * sends a printer command through the parent's Transmit and logs it with Display_Text, or saves a
 * path type string statically and opens FrmNum. The index must already hold the wanted value when
 * the form loads and again when OK is clicked.
 */
using System;
using System.Windows.Forms;


namespace TicketPrinter
{
    public partial class FrmChoice : Form
    {
        /// <summary>
        /// Parent settings form given to the constructor; OK writes Current_Port_Name on it, calls
        /// port_open, Transmit and Display_Text on it, and hands it on to FrmNum.
        /// </summary>
        private PrinterSettings m_parent;

        /// <summary>
        /// Builds the controls and keeps the parent; choice_index is not read here but in the Load
        /// handler, so it only has to be set before the form is first shown.
        /// </summary>
        public FrmChoice(PrinterSettings frm1)
        {
            InitializeComponent();
            this.m_parent = frm1;
           
        }

        /// <summary>
        /// Hides all ten options first, so each case only has to switch on the ones it uses; an
        /// index with no case here shows a message box and leaves every option hidden, so OK has
        /// nothing to choose from.
        /// </summary>
        private void FrmChoice_Load(object sender, EventArgs e)
        {
            

            this.option1.Visible = false;
            this.option2.Visible = false;
            this.option3.Visible = false;
            this.option4.Visible = false;
            this.option5.Visible = false;
            this.option6.Visible = false;
            this.option7.Visible = false;
            this.option8.Visible = false;
            this.option9.Visible = false;
            this.option10.Visible = false;

            // Fallback title, kept only when the switch below reaches its default case.
            this.Text = "Please choose one";

            // The index value picks both the question and how many options appear, from two
            // (Yes/No cases) up to ten (interfaces).
            switch (PrinterSettings.choice_index)
            {
                // All ten interfaces are shown; the labels here are the exact strings OK writes
                // into Current_Port_Name for the same option numbers.
                case (1):
                    {
                        this.Text = "Choose Interface for communication";
                        this.option1.Text = "USB - HID Mode";
                        this.option2.Text = "ETHERNET";
                        this.option3.Text = "LPT1";
                        this.option4.Text = "LPT2";
                        this.option5.Text = "LPT3";
                        this.option6.Text = "LPT4";
                        this.option7.Text = "COM1";
                        this.option8.Text = "COM2";
                        this.option9.Text = "COM3";
                        this.option10.Text = "COM4";

                        this.option1.Visible = true;
                        this.option2.Visible = true;
                        this.option3.Visible = true;
                        this.option4.Visible = true;
                        this.option5.Visible = true;
                        this.option6.Visible = true;
                        this.option7.Visible = true;
                        this.option8.Visible = true;
                        this.option9.Visible = true;
                        this.option10.Visible = true;

                        break;
                    }
                // Eight status port combinations; OK maps option n to the command "<se" followed
                // by n-1, for example option 4 "Ser/Par" to "<se3>".
                case (11):
                    {
                        this.Text = "Choose Port(s) to return status";
                        this.option1.Text = "None";
                        this.option2.Text = "Serial";
                        this.option3.Text = "Parallel";
                        this.option4.Text = "Ser/Par";
                        this.option5.Text = "USB";
                        this.option6.Text = "USB/Ser";
                        this.option7.Text = "USB/Par";
                        this.option8.Text = "USB/Ser/Par";
                        // Unused slots get empty text and are hidden as well, so no blank,
                        // clickable button is left on the form.
                        this.option9.Text = "";
                        this.option10.Text = "";

                        this.option1.Visible = true;
                        this.option2.Visible = true;
                        this.option3.Visible = true;
                        this.option4.Visible = true;
                        this.option5.Visible = true;
                        this.option6.Visible = true;
                        this.option7.Visible = true;
                        this.option8.Visible = true;
                        this.option9.Visible = false;
                        this.option10.Visible = false;


                        break;
                    }
                // Yes/No question; only the first two options are shown, and OK maps them to
                // "<VS1>" and "<VS2>".
                case (13):
                    {
                        this.Text = "Enable FGL Commands for PCL?";
                        this.option1.Text = "Yes";
                        this.option2.Text = "No";
                        this.option3.Text = "";
                        this.option4.Text = "";
                        this.option5.Text = "";
                        this.option6.Text = "";
                        this.option7.Text = "";
                        this.option8.Text = "";
                        this.option9.Text = "";
                        this.option10.Text = "";

                        this.option1.Visible = true;
                        this.option2.Visible = true;
                        this.option3.Visible = false;
                        this.option4.Visible = false;
                        this.option5.Visible = false;
                        this.option6.Visible = false;
                        this.option7.Visible = false;
                        this.option8.Visible = false;
                        this.option9.Visible = false;
                        this.option10.Visible = false;

                        break;
                    }
                // Eight Ethernet modes; OK maps option n to "<eth" followed by n-1, for example
                // option 5 "DHCP Mode" to "<eth4>".
                case (16):
                    {
                        this.Text = "Enable Ethernet Port Mode?";
                        this.option1.Text = "No - Disabled";
                        this.option2.Text = "Yes - Enabled";
                        this.option3.Text = "Diagnostic Mode";
                        this.option4.Text = "Valid Packets Mode";
                        this.option5.Text = "DHCP Mode";
                        this.option6.Text = "DHCP/SUB/Gate Mode";
                        this.option7.Text = "DHCP/NR Mode";
                        this.option8.Text = "DHCP/SUB/Gate/NR Mode";
                        this.option9.Text = "";
                        this.option10.Text = "";

                        this.option1.Visible = true;
                        this.option2.Visible = true;
                        this.option3.Visible = true;
                        this.option4.Visible = true;
                        this.option5.Visible = true;
                        this.option6.Visible = true;
                        this.option7.Visible = true;
                        this.option8.Visible = true;
                        this.option9.Visible = false;
                        this.option10.Visible = false;

                        break;
                    }
                // Yes/No question for bi-directional parallel; OK sends "<bpe>" for Yes and
                // "<bpd>" for No.
                case (17):
                    {
                        this.Text = "Enable Bi-Directional Parallel?";
                        this.option1.Text = "Yes";
                        this.option2.Text = "No";
                        this.option3.Text = "";
                        this.option4.Text = "";
                        this.option5.Text = "";
                        this.option6.Text = "";
                        this.option7.Text = "";
                        this.option8.Text = "";
                        this.option9.Text = "";
                        this.option10.Text = "";

                        this.option1.Visible = true;
                        this.option2.Visible = true;
                        this.option3.Visible = false;
                        this.option4.Visible = false;
                        this.option5.Visible = false;
                        this.option6.Visible = false;
                        this.option7.Visible = false;
                        this.option8.Visible = false;
                        this.option9.Visible = false;
                        this.option10.Visible = false;

                        break;
                    }
                // Seven printer paths; option n stands for path n, and OK falls back to path 1 if
                // none of them is checked.
                case (51):
                    {
                        this.Text = "Choose the Printer Path";
                        this.option1.Text = "1 (Default)";
                        this.option2.Text = "2";
                        this.option3.Text = "3";
                        this.option4.Text = "4";
                        this.option5.Text = "5";
                        this.option6.Text = "6";
                        this.option7.Text = "7";
                        this.option8.Text = "";
                        this.option9.Text = "";
                        this.option10.Text = "";

                        this.option1.Visible = true;
                        this.option2.Visible = true;
                        this.option3.Visible = true;
                        this.option4.Visible = true;
                        this.option5.Visible = true;
                        this.option6.Visible = true;
                        this.option7.Visible = true;
                        this.option8.Visible = false;
                        this.option9.Visible = false;
                        this.option10.Visible = false;

                        break;
                    }
                // Five path types; OK stores the choice instead of sending it and then opens a
                // number entry form.
                case (52):
                    {
                        this.Text = "Choose Path Type";
                        this.option1.Text = "Path 1";
                        this.option2.Text = "Path 2";
                        this.option3.Text = "Dual";
                        this.option4.Text = "Dual Supply";
                        this.option5.Text = "Valnovel Dual";
                        this.option6.Text = "";
                        this.option7.Text = "";
                        this.option8.Text = "";
                        this.option9.Text = "";
                        this.option10.Text = "";

                        this.option1.Visible = true;
                        this.option2.Visible = true;
                        this.option3.Visible = true;
                        this.option4.Visible = true;
                        this.option5.Visible = true;
                        this.option6.Visible = false;
                        this.option7.Visible = false;
                        this.option8.Visible = false;
                        this.option9.Visible = false;
                        this.option10.Visible = false;

                        break;
                    }

                // Unknown index: the user is told to reselect, and with every option hidden, OK
                // sends nothing for such an index.
                default:
                    {
                        MessageBox.Show("Unknown Configuration Item, Please reselect");
                        break;
                    }
            }

        }

        /// <summary>
        /// Translates the checked option for the current choice_index into a command string and a
        /// description, closes the form, and only then transmits. Radio buttons on the same form
        /// exclude each other, so at most one branch of each if chain matches; if none is checked,
        /// cmd_str stays empty and nothing is sent, except in index 51, which falls back to
        /// "&lt;P1&gt;".
        /// </summary>
        private void CmdOk2_Click(object sender, EventArgs e)
        {
            // Buttons clicked in the frmChoice form

            string cmd_str;
            string display_text;

            // Both start empty; an empty cmd_str after the switch is the signal that nothing is to
            // be transmitted.
            cmd_str = "";
            display_text = "";

            switch (PrinterSettings.choice_index)
            {
                // Configurations with only one command here

                // For communications:
                case (1):
                    {
                        cmd_str = "";
                        // Cleared first, so if no option is checked, port_open runs with an empty
                        // port name instead of the previous one.
                        m_parent.Current_Port_Name = "";
                        if (option1.Checked == true)
                        {
                            m_parent.Current_Port_Name = "USB - HID Mode";
                        }
                        else if (option2.Checked == true)
                        {
                            m_parent.Current_Port_Name = "ETHERNET";
                        }
                        else if (option3.Checked == true)
                        {
                            m_parent.Current_Port_Name = "LPT1";
                        }
                        else if (option4.Checked == true)
                        {
                            m_parent.Current_Port_Name = "LPT2";
                        }
                        else if (option5.Checked == true)
                        {
                            m_parent.Current_Port_Name = "LPT3";
                        }
                        else if (option6.Checked == true)
                        {
                            m_parent.Current_Port_Name = "LPT4";
                        }
                        else if (option7.Checked == true)
                        {
                            m_parent.Current_Port_Name = "COM1";
                        }
                        else if (option8.Checked == true)
                        {
                            m_parent.Current_Port_Name = "COM2";
                        }
                        else if (option9.Checked == true)
                        {
                            m_parent.Current_Port_Name = "COM3";
                        }
                        else if (option10.Checked == true)
                        {
                            m_parent.Current_Port_Name = "COM4";
                        }

                        // The form closes before the port is opened; cmd_str stays empty for this
                        // case, so the send step after the switch is skipped.
                        this.Close();

                        // Opens the port named by Current_Port_Name on the parent.
                        m_parent.port_open(null);
                        break;
                    }
                // Option n gives "<se" followed by n-1; options 9 and 10 are hidden for this index
                // and have no branch.
                case (11):   // Status choices
                    {
                        if (option1.Checked == true)
                        {
                            cmd_str = "<se0>";
                            display_text = "Status None";
                        }
                        else if (option2.Checked == true)
                        {
                            cmd_str = "<se1>";
                            display_text = "Status Serial";
                        }
                        else if (option3.Checked == true)
                        {
                            cmd_str = "<se2>";
                            display_text = "Status Parallel";
                        }
                        else if (option4.Checked == true)
                        {
                            cmd_str = "<se3>";
                            display_text = "Status SER/PAR";
                        }
                        else if (option5.Checked == true)
                        {
                            cmd_str = "<se4>";
                            display_text = "Status USB";
                        }
                        else if (option6.Checked == true)
                        {
                            cmd_str = "<se5>";
                            display_text = "Status USB/SER";
                        }
                        else if (option7.Checked == true)
                        {
                            cmd_str = "<se6>";
                            display_text = "Status USB/PAR";
                        }
                        else if (option8.Checked == true)
                        {
                            cmd_str = "<se7>";
                            display_text = "Status USB/SER/PAR";
                        }
                        break;
                    }
                // Index 12 produces no command, so OK only closes the form.
                case (12):
                    {
                        break;
                    }
                // Only options 1 and 2 are visible for this index; with neither checked, nothing
                // is sent.
                case (13):  // enable fgl commands for pcl
                    {
                        if (option1.Checked == true)
                        {
                            cmd_str = "<VS1>";
                            display_text = "FGL Commands Enabled for PCL";
                        }
                        else if (option2.Checked == true)
                        {
                            cmd_str = "<VS2>";
                            display_text = "FGL Commands Disabled for PCL";
                        }

                        break;

                    }

                // Same pattern as the status case: option n gives "<eth" followed by n-1, for
                // example option 2 "Yes - Enabled" gives "<eth1>".
                case (16):  // enable ethernet port mode
                    {
                        if (option1.Checked == true)
                        {
                            cmd_str = "<eth0>";
                            display_text = "Ethernet Port Disable";
                        }
                        else if (option2.Checked == true)
                        {
                            cmd_str = "<eth1>";
                            display_text = "Ethernet Port Enable";
                        }
                        else if (option3.Checked == true)
                        {
                            cmd_str = "<eth2>";
                            display_text = "Ethernet Port Diagnostic Mode";
                        }
                        else if (option4.Checked == true)
                        {
                            cmd_str = "<eth3>";
                            display_text = "Ethernet Port Validity Mode";
                        }
                        else if (option5.Checked == true)
                        {
                            cmd_str = "<eth4>";
                            display_text = "Ethernet DHCP Mode";
                        }
                        else if (option6.Checked == true)
                        {
                            cmd_str = "<eth5>";
                            display_text = "Ethernet DHCP/SUB/Gate Mode";
                        }
                        else if (option7.Checked == true)
                        {
                            cmd_str = "<eth6>";
                            display_text = "Ethernet DHCP/NR Mode";
                        }
                        else if (option8.Checked == true)
                        {
                            cmd_str = "<eth7>";
                            display_text = "Ethernet DHCP/SUB/Gate/NR Mode";
                        }

                        break;
                    }
                // Option 1 (Yes) enables and option 2 (No) disables bi-directional parallel.
                case (17):  // enable bpe
                    {
                        if (option1.Checked == true)
                        {
                            cmd_str = "<bpe>";
                            display_text = "Bi-Directional Parallel Enable";
                        }
                        else if (option2.Checked == true)
                        {
                            cmd_str = "<bpd>";
                            display_text = "Bi-Directional Parallel Disable";
                        }
                        break;
                    }

                // Option n gives "<Pn>"; the final else makes this the one case that always sends
                // a command.
                case (51):  // choose printing path
                    {
                        if (option1.Checked == true)
                        {
                            cmd_str = "<P1>";
                            display_text = "Path One";
                        }
                        else if (option2.Checked == true)
                        {
                            cmd_str = "<P2>";
                            display_text = "Path Two";
                        }
                        else if (option3.Checked == true)
                        {
                            cmd_str = "<P3>";
                            display_text = "Path Three";
                        }
                        else if (option4.Checked == true)
                        {
                            cmd_str = "<P4>";
                            display_text = "Path Four";
                        }
                        else if (option5.Checked == true)
                        {
                            cmd_str = "<P5>";
                            display_text = "Path Five";
                        }
                        else if (option6.Checked == true)
                        {
                            cmd_str = "<P6>";
                            display_text = "Path Six";
                        }
                        else if (option7.Checked == true)
                        {
                            cmd_str = "<P7>";
                            display_text = "Path Seven";
                        }
                        else
                        {
                            // Reached when none of the seven visible options is checked: path 1 is
                            // sent, and the log shows "Default Path One" so it can be told apart
                            // from an explicit choice.
                            cmd_str = "<P1>";
                            display_text = "Default Path One";
                        }
                        break;
                    }
                case (52):  // path type
                    {
                        // "exit" is a marker: it is non-empty but is excluded after the switch, so
                        // this case transmits nothing; the choice goes into the static
                        // path_type_string instead.
                        cmd_str = "exit";
                        if (option1.Checked == true)
                        {
                            // If no option is checked, path_type_string keeps whatever value it
                            // held before.
                            PrinterSettings.path_type_string = "<p1>";
                            display_text = "Path 1";
                        }
                        else if (option2.Checked == true)
                        {
                            PrinterSettings.path_type_string = "<p2>";
                            display_text = "Path 2";
                        }
                        else if (option3.Checked == true)
                        {
                            PrinterSettings.path_type_string = "<pb1>";
                            display_text = "Dual";
                        }
                        else if (option4.Checked == true)
                        {
                            PrinterSettings.path_type_string = "<pb2>";
                            display_text = "Dual Supply";
                        }
                        else if (option5.Checked == true)
                        {
                            PrinterSettings.path_type_string = "<pb3>";
                            display_text = "Valnovel Dual";
                        }

                        // The shared static index is switched to 18 before FrmNum is created and
                        // shown non-modally with the same parent; this form is closed after the
                        // switch as usual.
                        PrinterSettings.choice_index = 18;
                        FrmNum frm2 = new FrmNum(this.m_parent);
                        frm2.Show();
                        break;
                    }
                // Index 58 produces no command.
                case (58):
                    {
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            // Every path through the switch ends here, so the dialog is always closed; case 1 has
            // already closed it once before opening the port.
            this.Close();
            // Only a real command is sent: empty means no selection or no command for this index,
            // and "exit" means the path type case handled the choice itself.
            if (cmd_str != "")
            {
                if (cmd_str != "exit")
                {
                    // Every command gets the "<n>" prefix, for example "<eth1>" becomes
                    // "<n><eth1>", which is then logged as "Sent Ethernet Port Enable command
                    // <n><eth1> to the printer."
                    cmd_str = "<n>" + cmd_str;
                    m_parent.Transmit(cmd_str, false);
                    string display_txt =  "Sent " + display_text + " command " + cmd_str  + " to the printer.";
                    m_parent.Display_Text(display_txt);
                }
            }

        }

        /// <summary>
        /// Closes whatever Form.ActiveForm returns, the application's currently active form, which
        /// is this dialog while its button is being clicked; no command is sent and no setting
        /// changes.
        /// </summary>
        private void CmdCancel2_Click(object sender, EventArgs e)
        {
            FrmChoice.ActiveForm.Close();
        }

    }
}
