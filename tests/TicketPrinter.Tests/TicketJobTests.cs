/*
 * Runs whole print jobs through the main window on LPT1: a CSV ticket file printed and then
 * resumed, tickets requested over HTTP, field overwrites taken from TPSettings, and saving and
 * loading those settings. The constructor writes a three-record sample CSV to a unique temp path
 * and clears OVPrice. Dispose clears it again and deletes the file, because TPSettings is static
 * and every test reads it. Start opens the window and the port, Mark records the output length,
 * and Received returns only what was printed since then.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using TicketPrinter;
using Xunit;
using static TicketPrinter.Tests.Helpers;

namespace TicketPrinter.Tests
{
    /// <summary>
    /// Ticket files, web tickets, overwrites and saved settings, through the main window and the
    /// setup window on the stand-in printer (LPT1).
    /// </summary>
    public class TicketJobTests : IDisposable
    {
        /// <summary>
        /// A GUID file name keeps each test's CSV path unique.
        /// </summary>
        readonly string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".csv");
        long mark;

        public TicketJobTests()
        {
            TPSettings.OVPrice = null;
            File.WriteAllText(file, Sample.Csv(3));
        }

        public void Dispose()
        {
            TPSettings.OVPrice = null;
            File.Delete(file);
        }

        static FrmMain Start()
        {
            FrmMain main = new FrmMain();
            main.Show();
            main.Printer.Current_Port_Name = "LPT1";
            // port_open(null) opens the port named in Current_Port_Name without a printer name.
            main.Printer.port_open(null);
            return main;
        }

        void Mark() { mark = PrinterMark(); }

        string Received() { return PrintedSince(mark); }

        static void OpenFile(FrmMain main, string path, string record, string serial)
        {
            main.TxtFile.Text = path;
            main.TxtStartRecord.Text = record;
            main.TxtStartSerial.Text = serial;
            main.CmdOpen.PerformClick();
        }

        [Fact]
        public void TicketFilePrintsEveryRecordCountingDownAndResumesAfterTheLast()
        {
            using (FrmMain main = Start())
            {
                OpenFile(main, file, "1", "500");
                // Starting at serial 500 with 3 records, the first ticket gets 502 and the numbers
                // count down to 500.
                Assert.Equal("3 records; next record 1, serial 502.", main.LblFileInfo.Text);
                Mark();
                main.CmdPrint.PerformClick();
                string sent = Received();
                Assert.Equal(3, Regex.Matches(sent, "<p>").Count);
                Assert.Equal(new[] { "NO. 502", "NO. 501", "NO. 500" }, Regex.Matches(sent, "NO\\. \\d+").Cast<Match>().Select(m => m.Value).ToArray());
                // After records 1 to 3 are printed, the next record to print is 4.
                Assert.Equal(4, TPSettings.LastRowPrinted);
            }
            // A new FrmMain, with no file opened, reads the saved state and resumes at record 4
            // with the next serial, 499.
            using (FrmMain again = new FrmMain())
            {
                Assert.Contains("Resuming " + file + " at record 4.", again.TxtLog.Text);
                Assert.Equal("3 records; next record 4, serial 499.", again.LblFileInfo.Text);
            }
        }

        [Fact]
        public void ResumeIsRefusedForAChangedMissingOrNoFile()
        {
            clTicketProvider provider = clTicketProvider.Instance;
            // Opening at record 2 saves that state, and recovering it gives record 2 back.
            Assert.True(provider.OpenFile(file, 2, 10));
            Assert.True(provider.RecoverLastSavedState());
            Assert.Equal(2, provider.CurrentRecord);

            // Moving the file's write time forward makes the saved file look changed, and the new
            // main window logs this.
            File.SetLastWriteTimeUtc(file, DateTime.UtcNow.AddMinutes(1));
            using (FrmMain main = new FrmMain())
                Assert.Contains("File is changed since last use.", main.TxtLog.Text);

            File.Delete(file);
            Assert.False(provider.RecoverLastSavedState());
            Assert.Equal("File is deleted or moved.", provider.ErrorMsg);

            // Opening a missing file fails. With nothing open, recovery then reports No file to
            // open.
            Assert.False(provider.OpenFile(file, 1, 1));
            Assert.False(provider.RecoverLastSavedState());
            Assert.Equal("No file to open.", provider.ErrorMsg);
        }

        static string Query(bool withBarcode)
        {
            // Date is sent as DateTime.Ticks. Barcode is the only field the bad request leaves
            // out.
            return FrmMain.WebTicketPrefix + "?CompanyName=Acme&url=acme.example&Venue=Hall&address=1%20Main%20St&Title=Web%20Show&Title2=Late" +
                "&Date=" + new DateTime(2026, 5, 1, 20, 0, 0).Ticks + "&assignedSeats=true&sectionType=0&Section=Balcony&row=B&seat=7" +
                "&Price=30.00&ServiceCharge=0&G=2&Notes=None" + (withBarcode ? "&Barcode=4242" : "");
        }

        static Tuple<int, string> Request(string url)
        {
            using (HttpClient client = new HttpClient())
            {
                Task<HttpResponseMessage> call = client.GetAsync(url);
                // Keeps pumping window messages while the request is pending, so work the main
                // window does on its message loop can still run.
                while (!call.IsCompleted) { Application.DoEvents(); Thread.Sleep(20); }
                return Tuple.Create((int)call.Result.StatusCode, call.Result.Content.ReadAsStringAsync().Result);
            }
        }

        [Fact]
        public void WebRequestPrintsItsTicketAndABadOneIsRefused()
        {
            using (FrmMain main = Start())
            {
                Mark();
                Tuple<int, string> answer = Request(Query(true));
                Assert.Equal(Tuple.Create(200, "Printed"), answer);
                string sent = Received();
                Assert.Contains("Web Show", sent);
                Assert.Contains("Balcony", sent);
                Assert.EndsWith("<p>", sent);
                // A web ticket has no serial number: its stub's lines, from column 1267 on, still end before the stub's barcode at 1684.
                Assert.All(Regex.Matches(sent, "<RC-?\\d+,(\\d+)><F").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).Where(c => c >= 1267),
                           c => Assert.InRange(c, 1267, 1684));

                Mark();
                answer = Request(Query(false));
                // Without a Barcode, the request gets status 400 with a Bad ticket request
                // message, and nothing is printed.
                Assert.Equal(400, answer.Item1);
                Assert.StartsWith("Bad ticket request:", answer.Item2);
                Assert.Equal("", Received());
            }
        }

        [Fact]
        public void OverwritesReplaceFieldsOfEveryPrintedTicketAndAreReportedOnce()
        {
            // Records 2 and 3 get a different company name, so they differ from record 1.
            File.WriteAllText(file, Sample.Csv(3).Replace("Show 2,Acme", "Show 2,Other").Replace("Show 3,Acme", "Show 3,Other"));
            // OVPrice replaces every ticket's price with 99.00. A null OVCompanyName leaves the
            // company name as read.
            TPSettings.OVPrice = "99.00";
            TPSettings.OVCompanyName = null;
            using (FrmMain main = Start())
            {
                OpenFile(main, file, "1", "100");
                Mark();
                main.CmdPrint.PerformClick();
                string sent = Received();
                string[] tickets = sent.Split(new[] { "<p>" }, StringSplitOptions.RemoveEmptyEntries);
                Assert.Equal(3, tickets.Length);
                Assert.All(tickets, t => Assert.Contains("99.00", t));
                Assert.DoesNotContain("25.00", sent);
                // Every record has the same price, so replacing it is not reported as an
                // overwrite.
                Assert.DoesNotContain("overwrites", main.TxtLog.Text);

                TPSettings.OVCompanyName = "Box Office";
                try
                {
                    OpenFile(main, file, "1", "100");
                    main.CmdPrint.PerformClick();
                    // With OVCompanyName set, the company names that differ from the first record
                    // are replaced, and the log reports this once for the job, not once per
                    // ticket.
                    Assert.Single(Regex.Matches(main.TxtLog.Text, "overwrites in TPSettings.xml replace fields that differ"));
                }
                finally { TPSettings.OVCompanyName = null; }
            }
        }

        [Fact]
        public void OverwriteReportsOnlyFieldsThatDifferFromTheBase()
        {
            TPSettings.OVPrice = "1.00";
            clPrintableTicket baseTicket = Ticket(), same = Ticket(), other = Ticket(), result = new clPrintableTicket();
            other.Price = "50.00";
            // same matches the base, so ApplyOverwrites returns false, yet it still writes the
            // overwritten price into result and copies the other fields. other's price differs
            // from the base, so it returns true.
            Assert.False(same.ApplyOverwrites(baseTicket, result));
            Assert.Equal("1.00", result.Price);
            Assert.Equal("Grand Concert", result.Title);
            Assert.True(other.ApplyOverwrites(baseTicket, result));
        }

        [Fact]
        public void SettingsAreSavedBesideTheSettingsFolderAndReadBack()
        {
            string path = TPSettings.DefaultSavePath();
            // The settings file sits in the parent directory of the ApplicationData folder.
            Assert.Equal(Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)), Path.GetDirectoryName(path));
            TPSettings.OVPrice = "12.50";
            TPSettings.dpi = 203;
            Assert.True(TPSettings.Save());
            // Overwrite settings left null are not written to the file.
            Assert.DoesNotContain("OVTitle", File.ReadAllText(path));
            TPSettings.OVPrice = null;
            TPSettings.dpi = 0;
            // Values are cleared first, so the asserts prove they came back from the saved file.
            Assert.True(TPSettings.Load(""));
            Assert.Equal("12.50", TPSettings.OVPrice);
            Assert.Equal(203, TPSettings.dpi);
            // Resets and saves again so later tests and runs start without these values.
            TPSettings.dpi = 0;
            TPSettings.OVPrice = null;
            TPSettings.Save();
        }
    }
}
