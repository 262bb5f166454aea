/*
 * Checks the three ticket renderers and their text-fitting helpers without any port. FGL and ZPL
 * write command strings into a StringBuilder, and the image renderer returns a bitmap. The
 * theories run each language at two paper widths. The font tests call PrintStr and MeasureStr, or
 * the private FitString through reflection, to confirm that text first drops to a smaller font and
 * is cut when that is not enough.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Garbevo;
using TicketPrinter;
using Xunit;
using static TicketPrinter.Tests.Helpers;

namespace TicketPrinter.Tests
{
    public class LayoutTests
    {
        [Theory]
        [InlineData(2)]
        [InlineData(3.25)]
        public void FglTicketCarriesItsFieldsInFglFontsAndEndsWithPrint(double width)
        {
            StringBuilder sb = new StringBuilder();
            // FGL is rendered at 300 dpi, and the theory supplies widths of 2 in and 3.25 in.
            FGL.PrintTicket(Ticket(), sb, Paper((decimal)width, 300));
            string s = sb.ToString();
            Assert.EndsWith("<p>", s);
            Assert.Contains("Acme Tickets", s);
            Assert.Contains("Grand Concert", s);
            Assert.Contains("Orchestra", s);
            // The company line must be selected in font F6 or F12 with an HW scale command,
            // followed directly by the bare name.
            Assert.Matches(new Regex("<F(6|12)><HW\\d+,\\d+>Acme Tickets"), s);
            // Every text lies along the 5.5 in ticket: lines advance by their height, not their length.
            Assert.All(Regex.Matches(s, "<RC-?\\d+,(\\d+)><F").Cast<Match>(), m => Assert.InRange(int.Parse(m.Groups[1].Value), 0, 5.5 * 300));
        }

        [Theory]
        [InlineData(2)]
        [InlineData(3.25)]
        public void ZplTicketCarriesItsFieldsInZplFontsBetweenStartAndEnd(double width)
        {
            StringBuilder sb = new StringBuilder();
            // ZPL is rendered at 203 dpi.
            ZPL.PrintTicket(Ticket(), sb, Paper((decimal)width, 203));
            string s = sb.ToString();
            Assert.StartsWith("^XA", s);
            // TrimEnd allows trailing whitespace after the closing ^XZ.
            Assert.EndsWith("^XZ", s.TrimEnd());
            // The title must follow an ^A font selection with its orientation, height and width,
            // then ^FH_, which makes underscore the hex-escape marker for the field data.
            Assert.Matches(new Regex("\\^A[A-HO-V][NRIB],[\\d.]+,[\\d.]+\\^FH_\\^FDGrand Concert\\^FS"), s);
            Assert.Contains("^FDOrchestra^FS", s);
        }

        [Theory]
        [InlineData(2)]
        [InlineData(3.25)]
        public void TicketWithoutLocationOrPriceLinesStillPrints(double width)
        {
            // A ticket with serial 0, no assigned seats, a GA section and empty section, row,
            // price and service charge, so the optional blocks of the layout have nothing to
            // print.
            clPrintableTicket bare = new clPrintableTicket(0, "Acme", "acme.example", "Hall", "1 Main St", "Open Day", "", new DateTime(2026, 5, 1),
                false, (int)clPrintableTicket.SectionTypes.GA, "", "", 0, "", "", 0, "3", "", "");
            StringBuilder fgl = new StringBuilder(), zpl = new StringBuilder();
            FGL.PrintTicket(bare, fgl, Paper((decimal)width, 300));
            ZPL.PrintTicket(bare, zpl, Paper((decimal)width, 203));
            Assert.EndsWith("<p>", fgl.ToString());
            Assert.EndsWith("^XZ", zpl.ToString().TrimEnd());
            Assert.DoesNotContain(",-", zpl.ToString()); // the lines after the empty block stay on the label
        }

        [Fact]
        public void ImageTextGrowsOnlyAsFarAsItFits()
        {
            // FitString is private and static, so it is fetched by reflection and invoked with a
            // null target. Its changed font is read back from args[3] after the call.
            MethodInfo fit = typeof(clIMGThermalTicket).GetMethod("FitString", BindingFlags.NonPublic | BindingFlags.Static);
            using (Bitmap b = new Bitmap(10, 10))
            using (Graphics g = Graphics.FromImage(b))
            {
                // Starting at 8 pt in a 120 x 30 box, the font must grow while the text still
                // measures inside the box.
                object[] args = { g, "Seat 12", new SizeF(120, 30), new Font(FontFamily.GenericSansSerif, 8), null, false, null };
                fit.Invoke(null, args);
                SizeF size = g.MeasureString("Seat 12", (Font)args[3]);
                Assert.True(((Font)args[3]).Size > 8 && size.Width < 120 && size.Height < 30, size + " at " + ((Font)args[3]).Size);
                // With 10f as the last argument and a 1000 x 1000 box, the font ends at exactly 10
                // instead of growing to fill the box.
                args = new object[] { g, "Seat 12", new SizeF(1000, 1000), new Font(FontFamily.GenericSansSerif, 8), null, false, 10f };
                fit.Invoke(null, args);
                Assert.Equal(10f, ((Font)args[3]).Size);
            }
        }

        [Fact]
        public void ImageTicketIsDrawnAtThePaperSize()
        {
            // Paper(2, 203) gives a width of 2 in × 203 dpi = 406 pixels, and a height of 5.5 in ×
            // 203 = 1116.5, which comes out as 1116.
            using (Image img = clIMGThermalTicket.PrintTicket(Ticket(), Paper(2, 203)))
            {
                Assert.Equal(new Size(406, 1116), img.Size);
                Bitmap b = (Bitmap)img;
                bool anyDark = false;
                // Samples every second pixel in both directions and stops at the first with
                // brightness under 0.5, which shows that something was drawn.
                for (int x = 0; x < b.Width && !anyDark; x += 2)
                    for (int y = 0; y < b.Height && !anyDark; y += 2)
                        anyDark = b.GetPixel(x, y).GetBrightness() < 0.5;
                Assert.True(anyDark);
            }
        }

        [Fact]
        public void EmptyZplTicketIsEmptyForNoPaperHeight()
        {
            // A paper height of 0 yields an empty string instead of a label. With the 5.5 in
            // height from Paper, the label starts with ^XA and ends with the Aligning paper field.
            Assert.Equal("", ZPL.EmptyTicket(new clBoxOfficeSettings { dpi = 203, paperWidth = 2, paperHeight = 0 }));
            Assert.StartsWith("^XA", ZPL.EmptyTicket(Paper(2, 203)));
            Assert.EndsWith("Aligning paper^FS^XZ", ZPL.EmptyTicket(Paper(2, 203)));
        }

        [Fact]
        public void FglTextShrinksThenIsCutToFit()
        {
            int dx, dy;
            TPFGLFont used;
            // Ten letters in Large do not fit 50 dots. The font steps down to Font1 and the text
            // is still cut to ABCDEFG, and the font chosen comes back through used.
            string s = clFGLFonts.PrintStr("ABCDEFGHIJ", 0, 0, 50, 100, TPFGLFont.Large, Allignment.Left, AllignmentVertical.Top, Rotation.None, out dx, out dy, 1, out used);
            Assert.Equal(TPFGLFont.Font1, used);
            Assert.Contains("<F1><HW1,1>ABCDEFG", s);
            Assert.DoesNotContain("ABCDEFGH", s);
            // Text made only of spaces yields no command at all.
            Assert.Equal("", clFGLFonts.PrintStr("  ", 0, 0, 100, 100, TPFGLFont.Large, Allignment.Left, AllignmentVertical.Top, Rotation.None, out dx, out dy));
        }

        [Fact]
        public void ZplTextShrinksThenIsCutToFit()
        {
            int dx, dy;
            TPZPLFont used;
            // Font V is too wide for 60 dots, so PrintStr reports another font through used, and
            // the output must name that font after ^A.
            string wide = clZPLFonts.PrintStr("A LONG TITLE LINE", 0, 0, 60, 100, TPZPLFont.V, Allignment.Left, AllignmentVertical.Top, Rotation.None, out dx, out dy, 1, 1, out used);
            Assert.NotEqual(TPZPLFont.V, used);
            Assert.Contains("^A" + used, wide);
            Assert.DoesNotContain("A LONG TITLE LINE", wide);
            // A font with no smaller one is kept, and the text is cut.
            string fixedFont = clZPLFonts.PrintStr("A LONG TITLE LINE", 0, 0, 60, 100, TPZPLFont.A, Allignment.Left, AllignmentVertical.Top, Rotation.None, out dx, out dy, 1, 1, out used);
            Assert.Equal(TPZPLFont.A, used);
            Assert.DoesNotContain("A LONG TITLE LINE", fixedFont);
        }

        [Fact]
        public void ZplFontCommandIsMultipliedAndWrittenWithAPoint()
        {
            // Switches the thread to de-DE, whose decimal separator is a comma, so the regex
            // proves the width is written with a point. The finally block restores the culture
            // because these tests share the thread.
            CultureInfo was = CultureInfo.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                int dx, dy, l, h;
                TPZPLFont used;
                // With multipliers 2 and 2 on font P, the command must carry height 40 and a
                // decimal width, and dx and dy must be twice the length and height MeasureStr
                // gives.
                string s = clZPLFonts.PrintStr("Seat", 0, 0, 1000, 1000, TPZPLFont.P, Allignment.Left, AllignmentVertical.Top, Rotation.None, out dx, out dy, 2, 2, out used);
                Assert.Matches(new Regex("\\^APN,40,\\d+\\.\\d+\\^FH_"), s);
                clZPLFonts.MeasureStr("Seat", TPZPLFont.P, out l, out h);
                Assert.Equal(new[] { 2 * l, 2 * h }, new[] { dx, dy });
            }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = was; }
        }
    }
}
