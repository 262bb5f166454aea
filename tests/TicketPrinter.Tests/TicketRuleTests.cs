/*
 * Checks how clPrintableTicket lays out its printed lines and how clTicketProvider reads a CSV
 * into numbered tickets. Layout tests build a ticket through the Ticket helper with a field or two
 * changed; the provider test writes a Sample CSV to a temporary file and reads records by
 * one-based index.
 */
using TicketPrinter;
using Xunit;
using static TicketPrinter.Tests.Helpers;

namespace TicketPrinter.Tests
{
    public class TicketRuleTests
    {
        [Fact]
        public void LongTitlesAndSectionsSplitAtABreak()
        {
            // Both texts are too long for one line, so each breaks at a space rather than
            // mid-word.
            clPrintableTicket t = Ticket(title: "The Magnificent Seven Returns", section: "Upper Balcony Left Wing");
            Assert.Equal("The Magnificent", t.Title);
            Assert.Equal("Seven Returns", t.Title2);
            Assert.Equal("Upper Balcony", t.Location1);
            Assert.Equal("Left Wing", t.Location2);
            // With no space to break at, the 36-character title is cut after 31 characters,
            // leaving 5 for Title2.
            clPrintableTicket hard = Ticket(title: "ABCDEFGHIJKLMNOPQRSTUVWXYZABCDEFGHIJ");
            Assert.Equal("ABCDEFGHIJKLMNOPQRSTUVWXYZABCDE", hard.Title);
            Assert.Equal("FGHIJ", hard.Title2);
        }

        [Fact]
        public void RowAndSeatShareALineOnlyWhenShort()
        {
            Assert.Equal("Row: A/12", Ticket(row: "A").Location3);
            clPrintableTicket longRow = Ticket(row: "AAAAA");
            Assert.Equal("Row: AAAAA", longRow.Location3);
            Assert.Equal("Seat: 12", longRow.Location4);
            clPrintableTicket table = Ticket(sectionType: (int)clPrintableTicket.SectionTypes.table);
            Assert.Equal("", table.Location3);
            Assert.Equal("Seat: 12", table.Location4);
        }

        [Fact]
        public void PriceShowsServiceChargeOnlyWhenNotZero()
        {
            Assert.Equal("25.00 + 1.50", Ticket().PriceAndSC);
            Assert.Equal("25.00", Ticket(serviceCharge: "$0.00").PriceAndSC);
        }

        [Fact]
        public void BatchTicketWithoutBarcodeCountsTheOthers()
        {
            // With barcode 0 the row text stands as given and Location4 counts the batch less this
            // ticket: 5 − 1 = 4.
            clPrintableTicket t = Ticket(barcode: 0, row: "Rows 1-5", batchSize: "5");
            Assert.Equal("Rows 1-5", t.Location3);
            Assert.Equal("4 tickets", t.Location4);
            Assert.Equal("Grand Concert", t.Title);
            Assert.Equal("Evening", t.Title2);
        }

        [Fact]
        public void SerialNumbersCountDownFromTheStart()
        {
            // The provider is one shared instance, so its records and serial counter carry over
            // between calls.
            clTicketProvider p = clTicketProvider.Instance;
            string file = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(file, Sample.Csv(3));
            // Serials run downwards: with 3 records from 500, record 1 gets 500 + 3 − 1 = 502.
            Assert.True(p.OpenFile(file, 1, 500));
            Assert.Equal(3, p.TotalRecord);
            Assert.Equal(502, p.Get(1).SerialNumber);
            Assert.Equal(500, p.Get(3).SerialNumber);
            Assert.Null(p.Get(4));
            p.CurrentSerialNumber = 700;
            Assert.Equal(700, p.CurrentSerialNumber);
            // A file that fails to open leaves no records of the one before.
            Assert.False(p.OpenFile(file + ".missing", 1, 500));
            Assert.Null(p.Get(1));
        }
    }

    static class Sample
    {
        public const string Header = "Title,CompanyName,url,Venue,address,Title2,Date,assignedSeats,sectionType,Section,row,seat,Price,ServiceCharge,Barcode,G,Notes";

        public static string Csv(int rows)
        {
            string s = Header + "\n";
            for (int i = 1; i <= rows; i++)
                s += "Show " + i + ",Acme,acme.example,\"Hall, North\",1 Main St,Evening,\"2026-05-01 20:00\",1,0,Orchestra,A," + i + ",25.00,1.50," + (1000 + i) + ",3,No refunds\n";
            return s;
        }
    }
}
