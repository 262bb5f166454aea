/*
 * Builds the fixtures the other test classes share: a ticket whose fields can each be overridden,
 * box-office paper settings, and reflection helpers that read a field or call a method whatever
 * its access. PrinterMark and PrintedSince work as a pair. A test takes the length of the file
 * named by TP_PRINTER_OUT before an action, then reads back only the bytes appended after that
 * mark.
 */
using System;
using System.Reflection;
using Garbevo;
using TicketPrinter;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TicketPrinter.Tests
{
    static class Helpers
    {
        /// <summary>
        /// Every parameter has a default, so Ticket() always builds the same ticket and a test
        /// overrides only the field it checks. The company name passed on keeps its embedded double
        /// quotes.
        /// </summary>
        public static clPrintableTicket Ticket(long barcode = 123456789, string title = "Grand Concert", string section = "Orchestra",
                                               string row = "A", int seat = 12, string serviceCharge = "1.50", string batchSize = "",
                                               int sectionType = 0)
        {
            return new clPrintableTicket(100, "\"Acme Tickets\"", "acme.example", "City Hall", "1 Main St", title, "Evening",
                new DateTime(2026, 5, 1, 20, 0, 0), true, sectionType, section, row, seat, "25.00", serviceCharge, barcode, "3", "No refunds", batchSize);
        }

        public static clBoxOfficeSettings Paper(decimal width, int dpi)
        {
            return new clBoxOfficeSettings { dpi = dpi, paperWidth = width, paperHeight = 5.5m, hasStub = true };
        }

        public static T Get<T>(object o, string name)
        {
            // Walks up the base types until one declares the field, because GetField on a derived
            // type does not return private fields declared in a base class. A name found nowhere
            // leaves t null, and the loop then throws a NullReferenceException.
            Type t = o.GetType();
            while (t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public) == null) t = t.BaseType;
            return (T)t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
        }

        /// <summary>Where the stand-in printer's output file ends now.</summary>
        public static long PrinterMark()
        {
            return new System.IO.FileInfo(Environment.GetEnvironmentVariable("TP_PRINTER_OUT")).Length;
        }

        /// <summary>What the stand-in printer received since the mark.</summary>
        public static string PrintedSince(long mark)
        {
            // Waits before reading, giving the printer side time to append what was just sent.
            System.Threading.Thread.Sleep(400);
            // FileShare.ReadWrite lets the file be read while another process still holds it open
            // for writing.
            using (var f = System.IO.File.Open(Environment.GetEnvironmentVariable("TP_PRINTER_OUT"), System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
            {
                f.Position = mark;
                byte[] b = new byte[f.Length - mark];
                f.Read(b, 0, b.Length);
                // Code page 28591 maps each byte to the char of the same value, so control bytes
                // such as ESC survive for string comparison.
                return System.Text.Encoding.GetEncoding(28591).GetString(b);
            }
        }

        public static object Call(object o, string name, params object[] args)
        {
            // Finds the method by name on the runtime type, public or private. Tests pass null and
            // EventArgs.Empty here to raise a click handler directly.
            return o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);
        }
    }
}
