/*
 * Drives the printer setup window through each kind of port: a named driver queue, USB HID,
 * Ethernet, parallel and serial. Each test checks both the bytes that reach the file named by
 * TP_PRINTER_OUT and the lines the window logs. Every test gets a fresh FrmMain and its
 * PrinterSettings. The constructor shows both, and the output length is recorded when the fields
 * are initialized, so Received returns only this test's bytes. Dispose shuts the port and disposes
 * any leftover dialogs. Dialog steps click a button, pump messages, then take the newest
 * FrmChoice, FrmNum or FrmText.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using TicketPrinter;
using Xunit;
using static TicketPrinter.Tests.Helpers;

namespace TicketPrinter.Tests
{
    /// <summary>
    /// Each path through the setup window to the stand-in printer (started by test.sh).
    /// </summary>
    public class PrinterPathTests : IDisposable
    {
        readonly FrmMain main = new FrmMain();
        PrinterSettings ps { get { return main.Printer; } }
        /// <summary>
        /// Field initializers run before the constructor body, so the mark is taken before either
        /// window is shown or any port is opened.
        /// </summary>
        readonly long mark = PrinterMark();

        public PrinterPathTests()
        {
            main.Show();
            ps.Show();
        }

        public void Dispose()
        {
            ps.port_shutdown();
            // The forms are copied with ToList first, because disposing a form removes it from
            // Application.OpenForms while the collection is being enumerated.
            foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f is FrmChoice || f is FrmNum || f is FrmText).ToList()) f.Dispose();
            main.Dispose();
        }

        string Received() { return PrintedSince(mark); }

        /// <summary>
        /// Joins the setup window's result list into one string, so a test can search every logged
        /// line at once.
        /// </summary>
        string Messages { get { return string.Join("\n", Get<ListBox>(ps, "lstResult").Items.Cast<object>()); } }

        void Open(string portName, string printerName = null)
        {
            // port_open uses the name set here. printerName carries the queue name for a driver
            // port and the IP address for Ethernet.
            ps.Current_Port_Name = portName;
            ps.port_open(printerName);
        }

        /// <summary>
        /// DoEvents lets messages posted by the click run before the test checks the results.
        /// </summary>
        void Click(string button) { Get<Button>(ps, button).PerformClick(); Application.DoEvents(); }

        /// <summary>The caption of the message box that action shows, closed as soon as it is seen.</summary>
        static string AnswerMessageBox(Action action)
        {
            string seen = null;
            // A WinForms timer ticks on the UI thread even while the action's modal message box
            // pumps messages. Its handler can therefore find the box by its type name, record the
            // caption and close it, which lets action return.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name.Contains("MessageBox"));
                if (box == null) return;
                timer.Stop();
                seen = box.Text;
                box.Close();
            };
            timer.Start();
            action();
            timer.Dispose();
            return seen;
        }

        static T Dialog<T>() where T : Form
        {
            // Pumps messages so a dialog just opened appears in OpenForms. Last takes the newest
            // form of that type and throws if none is open.
            Application.DoEvents();
            return Application.OpenForms.OfType<T>().Last();
        }

        [Fact]
        public void DriverQueueWithBocaInItsNameGetsFglAndReadsTheTicketAck()
        {
            // Opening a driver queue sets Current_Port to Driver, and with this queue name the
            // language becomes FGL.
            Open("Printer Driver", "BocaFGL");
            Assert.Equal("Driver", ps.Current_Port);
            Assert.Equal(PrinterLanguage.FGL, ps.PrinterLanguage);
            Assert.True(ps.PrintTicket(Ticket(), false));
            string sent = Received();
            // The sent data begins with <n><DA> ahead of the ticket body.
            Assert.StartsWith("<n><DA>", sent);
            Assert.EndsWith("<p>", sent);
            // The driver's reader thread hands the ACK to the window.
            for (int i = 0; i < 20 && !Messages.Contains("Ticket ACK"); i++) { Thread.Sleep(100); Application.DoEvents(); }
            Assert.Contains("Ticket ACK", Messages);
        }

        [Fact]
        public void OtherDriverQueueGetsZplAndNoAlignmentTicket()
        {
            Open("Printer Driver", "ThermalZPL");
            Assert.Equal(PrinterLanguage.ZPL, ps.PrinterLanguage);
            // Opening this queue sends nothing, unlike a port that prints an alignment ticket.
            Assert.Equal("", Received());
            Assert.True(ps.PrintTicket(Ticket(), false));
            string sent = Received();
            Assert.StartsWith("^XA", sent);
            Assert.EndsWith("^XZ", sent.TrimEnd());
        }

        [Fact]
        public void UsbHidFindsTheStandInPrinterAndTalksToIt()
        {
            Open("USB - HID Mode");
            // Opening USB HID fills serial_number from the device it found and logs how many it
            // found.
            Assert.Equal("12345", Get<TextBox>(ps, "serial_number").Text);
            Assert.Contains("1 Boca Systems HID printers found", Messages);
            Assert.True(ps.Transmit("<RC1,1>USB<p>", false));
            Assert.Equal("<RC1,1>USB<p>", Received());
            Click("CmdStatus");
            Assert.Contains("Printer Ready", Messages);

            // CmdPick_Click is a private handler, so it is raised through Call with a null sender.
            // It opens the FrmNum dialog that the next line takes.
            Call(ps, "CmdPick_Click", null, EventArgs.Empty);
            FrmNum pick = Dialog<FrmNum>();
            pick.TxtNum.Text = "999";
            pick.CmdOk.PerformClick();
            Assert.Contains("serial number 999 was not found", Messages);
        }

        [Fact]
        public void EthernetPingsConnectsSendsAndDisconnects()
        {
            Open("ETHERNET", "127.0.0.1");
            Click("CmdPing");
            // Received = 4 is the ping output reporting four replies.
            Assert.Contains("Received = 4", Messages);
            Click("CmdConnect");
            Assert.True(ps.ipConnected);
            Assert.Equal("Disconnect", Get<Button>(ps, "CmdConnect").Text);
            Click("CmdFGLFF");
            Assert.Equal("<p>", Received());
            // After the form feed <p> goes out, ipConnected is false again, so the send also ends
            // the connection.
            Assert.False(ps.ipConnected);
        }

        [Fact]
        public void EthernetWithNothingBehindTheAddressSaysSo()
        {
            Open("ETHERNET", "127.0.0.2");
            Click("CmdConnect");
            Assert.False(ps.ipConnected);
            Assert.Contains("IP port connection failed", Messages);
        }

        [Fact]
        public void ParallelPortSendsTheOperationButtonsCommands()
        {
            Open("LPT1");
            Assert.Equal("PAR", ps.Current_Port);
            Click("CmdFGLFF");
            Click("CmdPCLFF");
            Click("CmdClrDls");
            Click("CmdPCLTT");
            // The four buttons' output, in click order: the FGL form feed <p>, the PCL form feed
            // \f, ESC c, then the contents of pcl_id.prn read in the same single-byte code page.
            Assert.Equal("<p>\f\u001bc" + File.ReadAllText("pcl_id.prn", Encoding.GetEncoding(28591)), Received());
            Click("CmdRead");
            Assert.Contains("Ticket ACK", Messages);
            // With OptYes checked, CmdFGLFF alone produces a Ticket ACK in the cleared list. OptNo
            // is set back so the following steps run as before.
            Get<RadioButton>(ps, "OptYes").Checked = true;
            Get<ListBox>(ps, "lstResult").Items.Clear();
            Click("CmdFGLFF");
            Get<RadioButton>(ps, "OptNo").Checked = true;
            Assert.Contains("Ticket ACK", Messages);

            Click("CmdFGLTT");
            Assert.Contains("GHOSTWRITER", Received());
            Click("Cmd_Logo_Test");
            string logo = Received();
            // The logo test downloads a pcx and a bmp graphic, then ends with a ticket that loads
            // ID 11 and prints text.
            Assert.Contains("\u001b<pcx><G144>", logo);
            Assert.Contains("<ID10>\u001b<bmp><G94>", logo);
            Assert.EndsWith("<LD11><RC400,200><F12>Boca Systems<p>", logo);
        }

        [Fact]
        public void ChoiceNumberAndTextDialogsSendTheirCommands()
        {
            Open("LPT2");
            // Choosing option3 in the status-ports dialog sends <n><se2>, the first part of the
            // expected output.
            Click("CmdStatusPorts");
            FrmChoice choice = Dialog<FrmChoice>();
            Assert.Equal("Choose Port(s) to return status", choice.Text);
            Get<RadioButton>(choice, "option3").Checked = true;
            Get<Button>(choice, "CmdOk2").PerformClick();

            Click("CmdPathType");
            choice = Dialog<FrmChoice>();
            Get<RadioButton>(choice, "option3").Checked = true;
            Get<Button>(choice, "CmdOk2").PerformClick();
            // The path-type choice is followed by a number dialog, and 5 is sent as <n><pb1,5>.
            FrmNum num = Dialog<FrmNum>();
            num.TxtNum.Text = "5";
            num.CmdOk.PerformClick();

            Click("CmdValue");
            num = Dialog<FrmNum>();
            num.TxtNum.Text = "x";
            // Non-numeric input shows a message box captioned FGL Send Character Value and leaves
            // the dialog open. A valid 65 can then be entered, and it is sent as the character A.
            string refusal = AnswerMessageBox(() => num.CmdOk.PerformClick());
            Assert.Equal("FGL Send Character Value", refusal);
            num.TxtNum.Text = "65";
            num.CmdOk.PerformClick();

            Click("CmdText");
            FrmText text = Dialog<FrmText>();
            text.TxtText.Text = "<RC5,5>hello";
            text.CmdOk.PerformClick();

            // The four commands appear in order: status ports, path type, value 65 as A, and the
            // typed text sent unchanged.
            Assert.Equal("<n><se2><n><pb1,5>A<RC5,5>hello", Received());
            Assert.Contains("Sent Status Parallel command <n><se2> to the printer.", Messages);
        }

        [Fact]
        public void SerialPortFindsTheBaudRateAndLightsTheLines()
        {
            Open("COM1");
            Assert.Equal("SER", ps.Current_Port);
            // Opening COM1 finds 9600 baud and lights the CTS line in LawnGreen.
            Assert.Equal("9600", Get<TextBox>(ps, "TxtBaud").Text);
            Assert.Equal(System.Drawing.Color.LawnGreen, Get<TextBox>(ps, "ShpCTS").BackColor);
            Assert.True(ps.Transmit("<RC2,2>COM<p>", false));
            Assert.EndsWith("<RC2,2>COM<p>", Received());
        }
    }
}
