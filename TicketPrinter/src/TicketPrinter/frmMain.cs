using System;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace TicketPrinter
{
    /// <summary>
    /// The program's main window: it owns the one printer setup window, shows the printer status
    /// that the setup window reports, prints the tickets of a ticket file and those that web
    /// requests carry.
    /// </summary>
    public partial class FrmMain : Form
    {
        /// <summary>
        /// HttpListener only accepts prefixes that end with "/".
        /// </summary>
        public const string WebTicketPrefix = "http://localhost:8085/ticket/";

        public PrinterSettings Printer;
        private HttpListener listener;

        public FrmMain()
        {
            InitializeComponent();
            // The setup window raises StatusChanged through this window, so its handle must exist.
            CreateHandle();
            Printer = new PrinterSettings(this);
            Printer.StatusChanged += Printer_StatusChanged;
            // This fills the status box once before any change is reported.
            Printer_StatusChanged();

            clTicketProvider provider = clTicketProvider.Instance;
            if (provider.RecoverLastSavedState())
            {
                TxtFile.Text = TPSettings.LastFileName;
                Log("Resuming " + TPSettings.LastFileName + " at record " + provider.CurrentRecord + ".");
            }
            else Log("No ticket file resumed: " + provider.ErrorMsg);
            Show_File();
            Start_Listening();
            // Closing the listener here ends the wait in Request_Received.
            Disposed += (s, e) => { if (listener != null) listener.Close(); };
        }

        private void CmdSetup_Click(object sender, EventArgs e)
        {
            Printer.Show();
            Printer.Activate();
        }

        private void Printer_StatusChanged()
        {
            // Offline is shown even when a port is selected.
            TxtPrinterStatus.Text = Printer.Status == (int)PrinterStatusCode.Offline ? "Offline"
                : string.IsNullOrEmpty(Printer.Current_Port) ? "No printer selected"
                : "Ready - " + Printer.Current_Port_Name;
        }

        private void Log(string text)
        {
            TxtLog.AppendText(text + Environment.NewLine);
        }

        #region Ticket file

        private void CmdBrowse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "Ticket files (*.csv)|*.csv";
                if (dialog.ShowDialog(this) == DialogResult.OK) TxtFile.Text = dialog.FileName;
            }
        }

        private void CmdOpen_Click(object sender, EventArgs e)
        {
            int startRecord, startSerial;
            // Nothing is opened unless both boxes hold whole numbers.
            if (!int.TryParse(TxtStartRecord.Text, out startRecord) || !int.TryParse(TxtStartSerial.Text, out startSerial))
            {
                LblFileInfo.Text = "Start record and start serial must be numbers.";
                return;
            }
            clTicketProvider.Instance.OpenFile(TxtFile.Text, startRecord, startSerial);
            Show_File();
        }

        private void Show_File()
        {
            clTicketProvider provider = clTicketProvider.Instance;
            // An error message takes precedence; a total of 0 records means no file is open.
            LblFileInfo.Text = provider.ErrorMsg != "" ? provider.ErrorMsg
                : provider.TotalRecord == 0 ? "No ticket file open."
                : provider.TotalRecord + " records; next record " + provider.CurrentRecord + ", serial " + provider.CurrentSerialNumber + ".";
        }

        /// <summary>
        /// Prints the file's records from the current one to the last, saving the place after each
        /// ticket; stops at the first ticket that fails.
        /// </summary>
        private void CmdPrint_Click(object sender, EventArgs e)
        {
            clTicketProvider provider = clTicketProvider.Instance;
            int first = provider.CurrentRecord, last = provider.TotalRecord;
            // A current record past the last one means every record has been printed.
            if (last == 0 || first > last)
            {
                Log("No tickets left to print.");
                return;
            }
            // Record 1 is the base that the overwrites of every record are checked against.
            clPrintableTicket baseTicket = provider.Get(1);
            bool warned = false;
            for (int record = first; record <= last; record++)
            {
                string error;
                clPrintableTicket ticket = provider.Get(record);
                clPrintableTicket printed = new clPrintableTicket();
                /// <summary>
                /// The warning is logged once per print run, not once per record.
                /// </summary>
                if (ticket.ApplyOverwrites(baseTicket, printed) && !warned)
                {
                    Log("The overwrites in TPSettings.xml replace fields that differ between the records.");
                    warned = true;
                }
                /// <summary>
                /// keepOpen is false only for the last record of the run.
                /// </summary>
                if (!Print(printed, record < last, out error))
                {
                    Log("Record " + record + " was not printed: " + error);
                    break;
                }
                /// <summary>
                /// The place is saved only after a ticket prints, so after a failure the next run
                /// starts again at the failed record.
                /// </summary>
                provider.CurrentRecord = record + 1;
                provider.SaveState();
                Log("Printed record " + record + ", serial " + printed.SerialNumber + ".");
            }
            Show_File();
        }

        private bool Print(clPrintableTicket ticket, bool keepOpen, out string error)
        {
            error = "";
            try
            {
                // Exceptions become the error text, so the print loop stops cleanly instead of the
                // click handler throwing.
                if (Printer.PrintTicket(ticket, keepOpen)) return true;
                error = string.IsNullOrEmpty(Printer.Current_Port) ? "no printer is selected." : "the printer did not take the ticket.";
            }
            catch (Exception x)
            {
                error = x.Message;
            }
            return false;
        }

        #endregion

        #region Web tickets

        private void Start_Listening()
        {
            try
            {
                listener = new HttpListener();
                listener.Prefixes.Add(WebTicketPrefix);
                listener.Start();
                listener.BeginGetContext(Request_Received, null);
                Log("Listening for web tickets on " + WebTicketPrefix);
            }
            catch (Exception x)
            {
                listener = null;
                Log("Web tickets are off: " + x.Message);
            }
        }

        /// <summary>
        /// Each request carries one ticket in its query string; it is printed on the UI thread.
        /// </summary>
        private void Request_Received(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(result);
                // The next request is accepted at once, so one request does not wait for the
                // previous one to finish printing before it is taken.
                listener.BeginGetContext(Request_Received, null);
            }
            catch (Exception)
            {
                // Closing the listener makes EndGetContext throw, so no answer is sent and no new
                // wait is started.
                return; // the listener was stopped
            }
            int status = 200;
            string answer;
            try
            {
                clPrintableTicket ticket = clTicketProvider.Instance.GetTicket(context);
                // Invoke blocks this listener thread until the UI thread has printed, so the
                // printer and the log are only touched from the UI thread.
                answer = (string)Invoke(new Func<string>(() => Print_Web_Ticket(ticket)));
                if (answer != "Printed") status = 500;
            }
            catch (Exception x)
            {
                // The 400 status covers any exception thrown while reading the ticket or while
                // handing it to the UI thread.
                status = 400;
                answer = "Bad ticket request: " + x.Message;
            }
            byte[] body = Encoding.UTF8.GetBytes(answer);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        private string Print_Web_Ticket(clPrintableTicket ticket)
        {
            string error;
            clPrintableTicket printed = new clPrintableTicket();
            // A web ticket has no other record to compare with, so it is its own base.
            if (ticket.ApplyOverwrites(ticket, printed))
                Log("The overwrites in TPSettings.xml replace fields of the web ticket.");
            if (Print(printed, false, out error))
            {
                Log("Printed web ticket " + ticket.Barcode + ".");
                return "Printed";
            }
            Log("Web ticket " + ticket.Barcode + " was not printed: " + error);
            return "Not printed: " + error;
        }

        #endregion

        private void FrmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            Printer.port_shutdown();
        }
    }
}
