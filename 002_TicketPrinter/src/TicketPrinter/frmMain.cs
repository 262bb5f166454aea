using System;
using System.Windows.Forms;

namespace TicketPrinter
{
    /// <summary>
    /// The program's main window: it owns the one printer setup window and shows the printer
    /// status that the setup window reports.
    /// </summary>
    public partial class FrmMain : Form
    {
        public PrinterSettings Printer;

        public FrmMain()
        {
            InitializeComponent();
            // The setup window raises StatusChanged through this window, so its handle must exist.
            CreateHandle();
            Printer = new PrinterSettings(this);
            Printer.StatusChanged += Printer_StatusChanged;
            Printer_StatusChanged();
        }

        private void CmdSetup_Click(object sender, EventArgs e)
        {
            Printer.Show();
            Printer.Activate();
        }

        private void Printer_StatusChanged()
        {
            TxtPrinterStatus.Text = Printer.Status == (int)PrinterStatusCode.Offline ? "Offline"
                : string.IsNullOrEmpty(Printer.Current_Port) ? "No printer selected"
                : "Ready - " + Printer.Current_Port_Name;
        }

        private void FrmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            Printer.port_shutdown();
        }
    }
}
