/*
 * Exercises how PrinterSettings turns incoming status bytes into log lines and sounds, how it
 * splits long log lines, and the byte layout of graphic and font downloads. Each test builds its
 * own FrmMain and reads the private lstResult or TxtStatus through reflection. Sounds are checked
 * through the log file named by TP_SOUND_LOG, and downloads through the same output-file mark the
 * other classes use.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TicketPrinter;
using Xunit;
using static TicketPrinter.Tests.Helpers;

namespace TicketPrinter.Tests
{
    public class StatusRuleTests
    {
        [Fact]
        public void StatusBytesBecomeMessagesTextRunsAndSounds()
        {
            using (FrmMain main = new FrmMain())
            {
                PrinterSettings ps = main.Printer;
                ListBox list = Get<ListBox>(ps, "lstResult");
                string log = Environment.GetEnvironmentVariable("TP_SOUND_LOG");
                // Records the sound log's length first so only this test's sounds are compared. A
                // missing log counts as length 0.
                long before = File.Exists(log) ? new FileInfo(log).Length : 0;
                list.Items.Clear();
                // One buffer mixes control bytes and text. Each recognised byte becomes its own
                // message, and the text between them is logged as it stands.
                ps.incoming = "\u0006OK\u0010\u0011";
                ps.Establish_Status();
                Assert.Equal(new object[] { "Ticket ACK", "OK", "Out of Tickets", "X-On" }, list.Items.Cast<object>().ToArray());
                // Establish_Status consumes the whole buffer.
                Assert.Equal("", ps.incoming);
                string played = File.ReadAllText(log).Substring((int)before);
                // Only two of the four messages play a sound.
                Assert.Equal("load.wav\nthanks.wav\n", played);

                // With OptOff checked, the jam writes nothing to the sound log, so its length is
                // unchanged. OptOn is checked again afterwards.
                Get<RadioButton>(ps, "OptOff").Checked = true;
                ps.Establish_Status_new("\u0018");
                Assert.Equal("Ticket Jam", list.Items.Cast<object>().Last());
                Assert.Equal(played.Length + before, new FileInfo(log).Length);
                Get<RadioButton>(ps, "OptOn").Checked = true;
            }
        }

        [Fact]
        public void ReadingBeforeAnyPortFindsNoData()
        {
            using (FrmMain main = new FrmMain())
            {
                // An empty Current_Port means no port, so Receive reports No Data Read.
                main.Printer.Current_Port = "";
                main.Printer.Receive();
                Assert.Equal("No Data Read", Get<TextBox>(main.Printer, "TxtStatus").Text);
            }
        }

        [Fact]
        public void LongMessagesSplitOnceAtASpace()
        {
            using (FrmMain main = new FrmMain())
            {
                ListBox list = Get<ListBox>(main.Printer, "lstResult");
                list.Items.Clear();
                // 145 letters, a space, then tail end. The message is split at that space into two
                // entries, and the first keeps all 145 letters.
                string first = new string('a', 145);
                main.Printer.Display_Text(first + " tail end");
                Assert.Equal(new object[] { first, "tail end" }, list.Items.Cast<object>().ToArray());
            }
        }

        [Fact]
        public void DownloadPacketsCarryTheirHeaderAndTail()
        {
            using (FrmMain main = new FrmMain())
            {
                PrinterSettings ps = main.Printer;
                string file = Path.GetTempFileName();
                File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
                // With a three-byte file, bmp with 0 is wrapped in ESC and given a <G3> byte
                // count. Pcx with 1 has no ESC and ends with <p>, and the TTF download is prefixed
                // <ttf3>.
                byte[] sent = Capture(ps, () => ps.download_graphic_file(file, "bmp", 0));
                Assert.Equal("\u001b<bmp><G3>\u0001\u0002\u0003\u001b", Encoding.GetEncoding(28591).GetString(sent));
                sent = Capture(ps, () => ps.download_graphic_file(file, "pcx", 1));
                Assert.Equal("<pcx><G3>\u0001\u0002\u0003<p>", Encoding.GetEncoding(28591).GetString(sent));
                sent = Capture(ps, () => ps.download_ttf_file(file));
                Assert.Equal("<ttf3>\u0001\u0002\u0003", Encoding.GetEncoding(28591).GetString(sent));
            }
        }

        static byte[] Capture(PrinterSettings ps, Action send)
        {
            // Routes the send through the parallel port LPT3, so the bytes can be read back from
            // the output file after the mark.
            ps.Current_Port = "PAR";
            ps.Current_Port_Name = "LPT3";
            long mark = PrinterMark();
            send();
            // Converts back through code page 28591, so each char becomes its original byte.
            return Encoding.GetEncoding(28591).GetBytes(PrintedSince(mark));
        }
    }
}
