/*
 * Checks that the main window's setup button shows the PrinterSettings window, and that closing
 * the window only hides it, so it stays undisposed and reachable as main.Printer. It then sets
 * Status and invokes the private StatusChanged delegate by reflection, which must update the main
 * window's status text.
 */
using System.Reflection;
using System.Windows.Forms;
using TicketPrinter;
using Xunit;

namespace TicketPrinter.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainWindowOwnsTheSetupWindowAndShowsTheStatusItReports()
        {
            using (FrmMain main = new FrmMain())
            {
                main.Show();
                main.CmdSetup.PerformClick();
                Assert.True(main.Printer.Visible);
                main.Printer.Close();
                Assert.False(main.Printer.Visible);
                Assert.False(main.Printer.IsDisposed);

                main.Printer.Status = (int)PrinterStatusCode.Offline;
                var handler = (PrinterSettings.StatusChange)typeof(PrinterSettings)
                    .GetField("StatusChanged", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(main.Printer);
                handler();
                Assert.Equal("Offline", main.TxtPrinterStatus.Text);
            }
        }
    }
}
