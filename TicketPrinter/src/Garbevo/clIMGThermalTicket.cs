/*
 * Renders one ticket into a bitmap whose pixel size is the paper size in inches times the
 * configured dpi. PrintTicket picks the layout. Wider paper goes to PrintVertical, which stacks
 * the header, titles, a date box with location lines beside it, notes, venue, address and a Code
 * 128 barcode from top to bottom, then crops the bitmap to the height it used. Narrower paper gets
 * the header across the top, then the Graphics is rotated 90 degrees so the body is laid out
 * sideways in the same reading order. It is rotated back for the barcode and an optional stub
 * section. Every string goes through PrintString, which uses FitString to step the font in half
 * points until the text fits its box, and draws with the static StringFormat objects built in the
 * static constructor.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Web;
using AlbeDex;
using System.Windows.Forms;
using System.Drawing.Text;
using System.Linq;
using BarcodeLib;
using ThoughtWorks.QRCode.Codec;
using System.Drawing.Drawing2D;
using Garbevo;
using TicketPrinter;

namespace Garbevo
{
    /// <summary>
    /// Stateless apart from static fields, so all members are static except FitString2Lines.
    /// PrintTicket is the entry point and returns an Image that the caller owns and must dispose.
    /// </summary>
    public class clIMGThermalTicket
    {
        static bool DevMode = false;

        /// <summary>
        /// Built once by the static constructor and shared by every call. PrintString draws every
        /// string with sfCenter: centred across the box, top-aligned, on one line. FitString
        /// measures with sfCenterWrap only when wrapping is asked for.
        /// </summary>
        static StringFormat sfCenter;
        static StringFormat sfNear;
        static StringFormat sfFar;
        static StringFormat sfNearWrap;
        static StringFormat sfCenterWrap;

        /// <summary>
        /// Created lazily by Barcode on its first call and returned from then on.
        /// </summary>
        static NSBarcode barcode = null;

        /// <summary>
        /// Filled in by the first call to Barcode, together with the cached barcode; they stay null
        /// until then.
        /// </summary>
        public static PrivateFontCollection pfc;
        public static FontFamily family;
        public static Font BarcodeFont;
        /// <summary>
        /// Runs once, before the first use of the class, so the formats exist before PrintString or
        /// FitString read them.
        /// </summary>
        static clIMGThermalTicket()
        {
            sfCenter = new StringFormat();
            sfCenter.Alignment = StringAlignment.Center;
            sfCenter.FormatFlags = StringFormatFlags.NoWrap;
            sfCenter.LineAlignment = StringAlignment.Near;

            sfCenterWrap = new StringFormat();
            sfCenterWrap.Alignment = StringAlignment.Center;
            sfCenterWrap.LineAlignment = StringAlignment.Near;

            sfNear = new StringFormat();
            sfNear.Alignment = StringAlignment.Near;
            sfNear.FormatFlags = StringFormatFlags.NoWrap;
            sfNear.LineAlignment = StringAlignment.Near;

            sfFar = new StringFormat();
            sfFar.Alignment = StringAlignment.Far;
            sfFar.FormatFlags = StringFormatFlags.NoWrap;
            sfFar.LineAlignment = StringAlignment.Near;

            sfNearWrap = new StringFormat();
            sfNearWrap.Alignment = StringAlignment.Near;
            sfNearWrap.LineAlignment = StringAlignment.Near;
        }

        /// <summary>
        /// Draws the sideways layout for narrow paper, or hands wide paper to PrintVertical. Fonts
        /// and the Graphics are disposed before returning, and the bitmap itself goes to the
        /// caller.
        /// </summary>
        public static Image PrintTicket(clPrintableTicket t, clBoxOfficeSettings settings)
        {
            // Set first, before PrintVertical or any size below reads clHelper.Instance.
            clHelper.Instance.DPI = settings.dpi;
            // paperWidth and paperHeight are in inches, since they are multiplied by dpi to get
            // pixels. For example, 3.0 goes to PrintVertical and 2.0 stays here.
            if (settings.paperWidth > 2.99M)//NORMAL Print
            {
                return PrintVertical(t, settings);
            }

            // Reserves 1.5 inches at the top for a stub, only when a stub is printed and comes
            // first. At 203 dpi this is 304.5, truncated to 304 when added to yMargin.
            var stubMargin = clHelper.Instance.DPI * 1.5;
            if (!settings.hasStub || !settings.stubFirst)
                stubMargin = 0;

            var xMargin1 = 10;
            var yMargin = 20 + (int)stubMargin;

            // A paperHeight of 0 is treated as 4 inches.
            var s = settings.paperHeight == 0 ? 4 : settings.paperHeight;

            // Room kept for the Code 128 barcode that is drawn unrotated below the rotated body.
            // It is 0 when there is no barcode number.
            var barcodeHeight = (int)((t.Barcode > 0 ? 100 : 0) * clHelper.Instance.DPIMultiplier);

            var p = new Pen(Color.Black, 1);
            
            // For example, 2 x 4 inches at 203 dpi gives a 406 x 812 bitmap. width leaves 10 px on
            // each side.
            var bMAP = new Bitmap((int)(settings.paperWidth * settings.dpi), (int)(s * settings.dpi), PixelFormat.Format32bppPArgb);
            var width = bMAP.Width - (2 * 10);

            var g = Graphics.FromImage(bMAP);

            // Fills the whole bitmap so the ticket has a white background rather than the new
            // bitmap's initial pixels.
            g.FillRectangle(new SolidBrush(Color.White), new Rectangle(0, 0, bMAP.Width, bMAP.Height));


            #region [++ STATIC ++]
            // Created on each call and disposed at the end. PrintString works on copies, so these
            // stay intact for every string.
            var textF2 = new Font("Arial", 7, FontStyle.Regular);

            var titleF = new Font("Times New Roman", 14, FontStyle.Bold);
            var normalF = new Font("Tahoma", 11, FontStyle.Regular);
            var arialF = new Font("Arial", 11, FontStyle.Regular);
            var PortalF = new Font("Arial", 13, FontStyle.Bold);
            var textF = new Font("Arial", 18, FontStyle.Bold);
            #endregion [++ END _STATIC ++]


            /*******************/ //start HEADER COMPANY NAME//**************/


            SizeF size;

            // The company name is drawn white on a black band, with y as the top edge (isYBottom
            // false). Each following line advances by the fitted height, rounded up.
            PrintString(g, t.CompanyName, xMargin1, yMargin, width, (int)(26 * clHelper.Instance.DPIMultiplier), titleF, out size, inverse: true, isYBottom: false);

            yMargin += (int)Math.Ceiling(size.Height);
            PrintString(g, t.Website, xMargin1, yMargin, width, (int)(20 * clHelper.Instance.DPIMultiplier), arialF, out size, isYBottom: false);

            yMargin += (int)Math.Ceiling(size.Height);

            // Margin between header and description!
            yMargin += (int)(10 * clHelper.Instance.DPIMultiplier);


            // The physical y where the header ends, kept for placing the barcode under the rotated
            // body once the transform is undone.
            int originalY = yMargin;
            //rotate the page
            var rotatedHeight = 4 * clHelper.Instance.DPI - yMargin + (int)stubMargin - barcodeHeight;
            // The three transforms map a point (x, y) to pixel (Width - y, x). x therefore runs
            // down the page, y = Width is the left edge and y = 0 the right edge, and text reads
            // top to bottom with its tops facing right. In rotatedHeight, the stubMargin term
            // cancels the one already in yMargin. The body therefore spans from the header bottom
            // to stubMargin + 4 * DPI - barcodeHeight, measured against 4 inches rather than s.
            g.TranslateTransform(bMAP.Width / 2, bMAP.Height / 2);
            g.RotateTransform(90);
            g.TranslateTransform(-bMAP.Height / 2, -bMAP.Width / 2);
            // After rotation, x is the physical distance down the page and y = Width - 10 is the
            // physical left margin. Subtracting heights from yMargin moves each new line
            // rightward, which is upward as the rotated text reads.
            xMargin1 = yMargin;
            yMargin = bMAP.Width - 10;


            if (!string.IsNullOrWhiteSpace(t.Address))
            {
                // With the default isYBottom, y is the box's bottom edge in the rotated frame.
                // Address is therefore the lowest line as read, with Venue and Notes stacked above
                // it, the same order PrintVertical uses.
                PrintString(g, t.Address, xMargin1, yMargin, rotatedHeight, (int)(35 * clHelper.Instance.DPIMultiplier), arialF, out size);
                yMargin -= (int)Math.Ceiling(size.Height);
            }

            /*******************/ //END HEADER//**************/


            /*******************/ //start DESCRIPTION FIRST COL//**************/
            if (!string.IsNullOrWhiteSpace(t.Venue))
            {
                PrintString(g, t.Venue, xMargin1, yMargin, rotatedHeight, (int)(35 * clHelper.Instance.DPIMultiplier), arialF, out size);
                yMargin -= (int)Math.Ceiling(size.Height);
            }

            if (!string.IsNullOrWhiteSpace(t.Notes))
            {
                PrintString(g, t.Notes, xMargin1, yMargin, rotatedHeight, (int)(35 * clHelper.Instance.DPIMultiplier), arialF, out size);
                yMargin -= (int)Math.Ceiling(size.Height);
            }

            /*******************/ //END DESCRIPTION FIRST COL//**************/



            /*******************/ //start LOCATION COL//*/



            //extract this to be re-used later
            var firstXMargin = xMargin1;
            // The rotated x where the body starts, before any QR shift. The QR image and the
            // titles are placed from it later.
            var firstYMargin = xMargin1;

            Image barcodeImg = null;
            var barcodeImgWidth = 0;
            if (t.Barcode > 0)
            {
                // The QR code sits at the start of the row. The date box and the location lines
                // are pushed along x by its width plus a 13-unit gap.
                barcodeImg = GetQRCodeImage(t.Barcode.ToString());
                barcodeImgWidth = barcodeImg.Width;
                xMargin1 = xMargin1 + barcodeImgWidth + (int)(13 * clHelper.Instance.DPIMultiplier);

                firstXMargin = xMargin1;
            }

            // Margin between header and day-month
            yMargin -= (int)(7 * clHelper.Instance.DPIMultiplier);
            // The highest y of the date box, which is its lower edge as the rotated text reads.
            var top = yMargin;


            //============DATE============
            xMargin1 += 5;
            var labelWidth = (int)(140 * clHelper.Instance.DPIMultiplier);

            // The date lines go in with decreasing y, so they stack upward as read: time at the
            // bottom, then year, day, and weekday with month on top. This matches the vertical
            // layout's order.
            PrintString(g, t.Time, xMargin1, yMargin, labelWidth, (int)(26 * clHelper.Instance.DPIMultiplier), arialF, out size, inverse: true);
            yMargin -= (int)Math.Ceiling(size.Height);


            PrintString(g, t.Year, xMargin1, yMargin, labelWidth, (int)(26 * clHelper.Instance.DPIMultiplier), textF2, out size);
            yMargin -= (int)Math.Ceiling(size.Height);

            PrintString(g, t.Day, xMargin1, yMargin, labelWidth, (int)(40 * clHelper.Instance.DPIMultiplier), titleF, out size);
            yMargin -= (int)Math.Ceiling(size.Height);
            

            PrintString(g, t.dayOfWeek + ", " + t.Month, xMargin1, yMargin, labelWidth, (int)(26 * clHelper.Instance.DPIMultiplier), arialF, out size, inverse: true);
            yMargin -= (int)Math.Ceiling(size.Height);


            // Spans from the last line's y up to top. The box is drawn around all four date lines.
            var rectHeight = top - yMargin;
            g.DrawRectangle(Pens.Black, xMargin1, yMargin, labelWidth, rectHeight);
            //============END DATE============
            


            if (t.Barcode > 0)//create barcode
            {
                var paddingBottom = 10 + barcodeImg.Height + 10;

                var barcodeWidth = barcodeImg.Width;

                // The QR image is centred across the date box's height. For example, a box 120
                // high and a QR 100 high gives an offset of 10. When the QR is taller, the offset
                // is 0 and it starts at the box edge.
                g.DrawImageUnscaled(barcodeImg, firstYMargin, yMargin + Math.Max(0, (rectHeight - barcodeImg.Height) / 2), barcodeImg.Width, barcodeImg.Height);
                barcodeImg.Dispose();
            }

            /*******************/ //END DATE//*/

            /*******************/ //START LOCATION SECOND COL//*/
            xMargin1 = xMargin1 + labelWidth + (int)(13 * clHelper.Instance.DPIMultiplier);

            //Side-padding right for 100 + QR Code
            var canvasEnd = rotatedHeight - labelWidth - barcodeImgWidth - (int)(31 * clHelper.Instance.DPIMultiplier);

            // canvasEnd is the row length left after the date box, the QR and a 31-unit margin. n
            // counts the non-blank location and price lines, and each gets rectHeight / n as its
            // height limit. For example, a box 120 high with 3 lines gives 40 each.
            var n = (string.IsNullOrWhiteSpace(t.Location1) ? 0 : 1) + (string.IsNullOrWhiteSpace(t.Location2) ? 0 : 1) + (string.IsNullOrWhiteSpace(t.Location3) ? 0 : 1) + (string.IsNullOrWhiteSpace(t.Location4) ? 0 : 1) + (string.IsNullOrWhiteSpace(t.PriceAndSC) ? 0 : 1);
            // This is the date box's smallest y, its upper edge as read. The location lines use
            // isYBottom false and increasing y, so they fill the box from there downward beside
            // the date.
            yMargin = top - rectHeight;

            if (!string.IsNullOrWhiteSpace(t.Location1))
            {
                PrintString(g, t.Location1, xMargin1, yMargin, canvasEnd, rectHeight / n, arialF, out size, isYBottom: false);
                yMargin += (int)Math.Ceiling(size.Height);
            }

            if (!string.IsNullOrWhiteSpace(t.Location2))
            {
                PrintString(g, t.Location2, xMargin1, yMargin, canvasEnd, rectHeight / n, arialF, out size, isYBottom: false);
                yMargin += (int)Math.Ceiling(size.Height);
            }

            if (!string.IsNullOrWhiteSpace(t.Location3))
            {
                PrintString(g, t.Location3, xMargin1, yMargin, canvasEnd, rectHeight / n, arialF, out size, isYBottom: false);
                yMargin += (int)Math.Ceiling(size.Height);
            }

            if (!string.IsNullOrWhiteSpace(t.Location4))
            {
                PrintString(g, t.Location4, xMargin1, yMargin, canvasEnd, rectHeight / n, arialF, out size, isYBottom: false);
                yMargin += (int)Math.Ceiling(size.Height);
            }

            if (!string.IsNullOrWhiteSpace(t.PriceAndSC))
            {
                PrintString(g, t.PriceAndSC, xMargin1, yMargin, canvasEnd, rectHeight / n, arialF, out size, isYBottom: false);
                yMargin += (int)Math.Ceiling(size.Height);
            }
            /*******************/ //END LOCATION SECOND COL//*/

            /*******************/ //START DESCRIPTION All COL//*/
            

            //Count remaining info lines
            var m = (string.IsNullOrWhiteSpace(t.Title) ? 0 : 1) + (string.IsNullOrWhiteSpace(t.Title2) ? 0 : 1);
            // The space between the y = 0 side and the date box's upper edge, less a 20-unit gap,
            // is shared between the one or two titles.
            var titleHeight = top - rectHeight - (int)(20 * clHelper.Instance.DPIMultiplier);

            xMargin1 = firstYMargin;
            // Titles start 14 scaled units from y = 0, the physical right edge, which is the top
            // as the rotated text reads. They span the full rotatedHeight.
            yMargin = (int)(14 * clHelper.Instance.DPIMultiplier);


            // Stays null if Title is blank. Otherwise it holds Title's fitted point size, so
            // Title2 cannot grow past it.
            float? maxFontSize = null;

            if (!string.IsNullOrWhiteSpace(t.Title))
            {
                maxFontSize = PrintString(g, t.Title, xMargin1, yMargin, rotatedHeight, titleHeight / m, arialF, out size, isYBottom: false);

                yMargin += (int)Math.Ceiling(size.Height);
            }

            if (!string.IsNullOrWhiteSpace(t.Title2))
            {

                PrintString(g, t.Title2, xMargin1, yMargin, rotatedHeight, titleHeight / m, arialF, out size, isYBottom: false, maxFontSize: maxFontSize);
                yMargin += (int)Math.Ceiling(size.Height);
            }
            /*******************/ //END DESCRIPTION All COL//*/


            //rotate page again
            g.TranslateTransform(bMAP.Height / 2, bMAP.Width / 2);
            // Together with the translations around it, this reverses the earlier three transforms
            // exactly, so everything below is drawn in plain bitmap pixels.
            g.RotateTransform(-90f);
            g.TranslateTransform(-bMAP.Width / 2, -bMAP.Height / 2);


            if (t.Barcode > 0)
            {
                // Draws a Code 128 barcode with its number as the label plus the gate. The label
                // size depends on dpi: above 250 gives 20 pt, above 150 gives 16 pt, and anything
                // else 6 pt. At 203 dpi it is 16. The barcode is Width - 66 units wide and 70
                // units high.
                BarcodeLib.Barcode b = new BarcodeLib.Barcode();
                b.Alignment = BarcodeLib.AlignmentPositions.CENTER;
                b.IncludeLabel = true;
                b.RotateFlipType = RotateFlipType.RotateNoneFlipNone;
                b.LabelPosition = BarcodeLib.LabelPositions.BOTTOMCENTER;
                b.LabelAppend = "     " + t.Gate;
                b.LabelFont = new Font(arialF.FontFamily, settings.dpi > 250 ? 20 : settings.dpi > 150  ? 16 : 6, FontStyle.Regular);
                var barCodeImg = b.Encode(
                    BarcodeLib.TYPE.CODE128, t.Barcode.ToString(),
                    Color.Black, Color.White,
                    bMAP.Width - (int)(66 * clHelper.Instance.DPIMultiplier), (int)(70 * clHelper.Instance.DPIMultiplier));


                // Placed 33 units from the left, which centres the Width - 66 barcode, and 5 px
                // below where the rotated body ends.
                g.DrawImageUnscaled(barCodeImg, (int)(33 * clHelper.Instance.DPIMultiplier), originalY + rotatedHeight + 5);
                barCodeImg.Dispose();
            }

            //*/ START HANDLE STUB
            if (settings.hasStub)
            {
                // The stub starts at the top when stubFirst, or 4 inches down otherwise, plus 15
                // px. For example, at 203 dpi with the stub second it starts at 827.
                originalY = (settings.stubFirst ? 0 : 4) * settings.dpi + 15;

                //+"Header+" desc first col
                if (!string.IsNullOrWhiteSpace(t.Title))
                {
                    // In the stub the titles run unrotated at full width with x = 10. maxFontSize
                    // again limits Title2 to Title's fitted size.
                    maxFontSize = PrintString(g, t.Title, 10, originalY, bMAP.Width - 20, (int)(33 * clHelper.Instance.DPIMultiplier), arialF, out size, isYBottom: false);
                    originalY += (int)Math.Ceiling(size.Height);
                }
                if (!string.IsNullOrWhiteSpace(t.Title2))
                {
                    PrintString(g, t.Title2, 10, originalY, bMAP.Width - 20, (int)(33 * clHelper.Instance.DPIMultiplier), arialF, out size, isYBottom: false, maxFontSize: maxFontSize);
                    originalY += (int)Math.Ceiling(size.Height);
                }
                originalY += 5;
                top = originalY;
                //-"Header+" desc first col


                var leftMargin = 10;
                

                // The stub's date box is stacked top-down in unrotated coordinates. The order from
                // the top is weekday and month, day, year, time.
                labelWidth = (int)(140 * clHelper.Instance.DPIMultiplier);
                xMargin1 = leftMargin;

                PrintString(g, t.dayOfWeek + ", " + t.Month, xMargin1, originalY, labelWidth, (int)(26 * clHelper.Instance.DPIMultiplier), arialF, out size, inverse: true, isYBottom: false);
                originalY += (int)Math.Ceiling(size.Height);


                PrintString(g, t.Day, xMargin1, originalY, labelWidth, (int)(40 * clHelper.Instance.DPIMultiplier), titleF, out size, isYBottom: false);
                originalY += (int)Math.Ceiling(size.Height);


                PrintString(g, t.Year, xMargin1, originalY, labelWidth, (int)(26 * clHelper.Instance.DPIMultiplier), textF2, out size, isYBottom: false);
                originalY += (int)Math.Ceiling(size.Height);

                
                PrintString(g, t.Time, xMargin1, originalY, labelWidth, (int)(26 * clHelper.Instance.DPIMultiplier), arialF, out size, inverse: true, isYBottom: false);
                originalY += (int)Math.Ceiling(size.Height);

                // Runs from the first stub date line to below the last. It is also the height the
                // location lines share.
                rectHeight = originalY - top;
                g.DrawRectangle(Pens.Black, xMargin1, top, labelWidth, rectHeight);





                //+desc 2nd col
                xMargin1 = xMargin1 + labelWidth + 10;
                // The location lines fill the width from after the date box to 10 px from the
                // right edge. They reuse n from the main body, so each gets rectHeight / n.
                canvasEnd = bMAP.Width - 10 - xMargin1;
                originalY = top;
                if (!string.IsNullOrWhiteSpace(t.Location1))
                {
                    PrintString(g, t.Location1, xMargin1, originalY, canvasEnd, rectHeight / n, arialF, out size, isYBottom: false);
                    originalY += (int)Math.Ceiling(size.Height);
                }

                if (!string.IsNullOrWhiteSpace(t.Location2))
                {
                    PrintString(g, t.Location2, xMargin1, originalY, canvasEnd, rectHeight / n, arialF, out size, isYBottom: false);
                    originalY += (int)Math.Ceiling(size.Height);
                }

                if (!string.IsNullOrWhiteSpace(t.Location3))
                {
                    PrintString(g, t.Location3, xMargin1, originalY, canvasEnd, rectHeight / n, arialF, out size, isYBottom: false);
                    originalY += (int)Math.Ceiling(size.Height);
                }

                if (!string.IsNullOrWhiteSpace(t.Location4))
                {
                    PrintString(g, t.Location4, xMargin1, originalY, canvasEnd, rectHeight / n, arialF, out size, isYBottom: false);
                    originalY += (int)Math.Ceiling(size.Height);
                }

                if (!string.IsNullOrWhiteSpace(t.PriceAndSC))
                {
                    PrintString(g, t.PriceAndSC, xMargin1, originalY, canvasEnd, rectHeight / n, arialF, out size, isYBottom: false);
                    originalY += (int)Math.Ceiling(size.Height);
                }
                //-desc 2nd col

                if (t.Barcode > 0)
                {
                    // Places the stub barcode 10 px below the stub's date box.
                    yMargin = top + rectHeight + 10;

                    BarcodeLib.Barcode b = new BarcodeLib.Barcode();
                    b.Alignment = BarcodeLib.AlignmentPositions.CENTER;
                    b.IncludeLabel = true;
                    b.RotateFlipType = RotateFlipType.RotateNoneFlipNone;
                    b.LabelPosition = BarcodeLib.LabelPositions.BOTTOMCENTER;
                    b.LabelAppend = "     " + t.Gate;
                    b.LabelFont = new Font(arialF.FontFamily, settings.dpi > 250 ? 20 : settings.dpi > 150 ? 16 : 6, FontStyle.Regular);
                    // The height is what remains of the 1.5-inch stub below the barcode's offset
                    // within the stub, less 30, and never below 30. For example, at 203 dpi with
                    // the stub first and yMargin 250: 304 - 250 - 30 = 24, so 30 is used.
                    var barCodeImg = b.Encode(
                        BarcodeLib.TYPE.CODE128, t.Barcode.ToString(),
                        Color.Black, Color.White,
                        bMAP.Width - (int)(66 * clHelper.Instance.DPIMultiplier),
                        Math.Max(30, (int)(1.5 * settings.dpi) - (yMargin - (settings.stubFirst ? 0 : 4 * settings.dpi)) - 30));


                    g.DrawImageUnscaled(barCodeImg, (int)(33 * clHelper.Instance.DPIMultiplier), yMargin);
                    barCodeImg.Dispose();
                }
            }//*/ END HANDLE STUB


            // The Graphics is released so the bitmap can be handed back. bMAP itself is not
            // disposed, because the caller receives it.
            if (g != null) g.Dispose();

            titleF.Dispose();
            normalF.Dispose();
            arialF.Dispose();
            PortalF.Dispose();
            textF2.Dispose();
            textF.Dispose();


            return bMAP;
        }


        /// <summary>
        /// Top-to-bottom layout for wide paper. It draws on a full-height canvas, then returns a
        /// copy cut to the height actually used.
        /// </summary>
        private static Image PrintVertical(clPrintableTicket t, clBoxOfficeSettings settings)
        {
            // The header and the date row use a 15 px margin on each side, so width is Width - 30.
            var xMargin1 = 15;
            var yMargin = 20;

            var s = settings.paperHeight == 0 ? 4 : settings.paperHeight;

            var barcodeHeight = (int)((t.Barcode > 0 ? 100 : 0) * clHelper.Instance.DPIMultiplier);

            var p = new Pen(Color.Black, 1);
            
            // Sized like PrintTicket's canvas: paper width by paper height (4 inches when 0), in
            // pixels at settings.dpi.
            var bMAP = new Bitmap((int)(settings.paperWidth * settings.dpi), (int)(s * settings.dpi), PixelFormat.Format32bppPArgb);
            var width = bMAP.Width - (2 * 15);

            var g = Graphics.FromImage(bMAP);

            g.FillRectangle(new SolidBrush(Color.White), new Rectangle(0, 0, bMAP.Width, bMAP.Height));


            #region [++ STATIC ++]
            var textF2 = new Font("Arial", 7, FontStyle.Regular);

            var titleF = new Font("Times New Roman", 14, FontStyle.Bold);
            var normalF = new Font("Tahoma", 11, FontStyle.Regular);
            var arialF = new Font("Arial", 11, FontStyle.Regular);
            var PortalF = new Font("Arial", 13, FontStyle.Bold);
            var textF = new Font("Arial", 18, FontStyle.Bold);
            #endregion [++ END _STATIC ++]


            /*******************/ //start HEADER COMPANY NAME//**************/


            SizeF size;

            // The company name is white on a black band, followed by the website. Each line moves
            // yMargin down by its fitted height, rounded up.
            PrintString(g, t.CompanyName, xMargin1, yMargin, width, (int)(26 * clHelper.Instance.DPIMultiplier), titleF, out size, inverse: true, isYBottom: false);

            yMargin += (int)Math.Ceiling(size.Height);

            PrintString(g, t.Website, xMargin1, yMargin, width, (int)(20 * clHelper.Instance.DPIMultiplier), arialF, out size, isYBottom: false);

            yMargin += (int)Math.Ceiling(size.Height);

            // Margin between header and description!
            yMargin += (int)(15 * clHelper.Instance.DPIMultiplier);


            /*******************/ //END HEADER//**************/


            /*******************/ //start DESCRIPTION FIRST COL//**************/

            var descMarginH = (int)(60 * clHelper.Instance.DPIMultiplier);

            // Each title may be up to 60 scaled units high. Title2 is capped at Title's fitted
            // size so it does not come out larger.
            float? maxFontSize = null;

            if (!string.IsNullOrWhiteSpace(t.Title))
            {
                maxFontSize = PrintString(g, t.Title, xMargin1, yMargin, width, descMarginH, arialF, out size, isYBottom: false);

                yMargin += (int)Math.Ceiling(size.Height);
            }

            if (!string.IsNullOrWhiteSpace(t.Title2))
            {
                PrintString(g, t.Title2, xMargin1, yMargin, width, descMarginH, arialF, out size, isYBottom: false, maxFontSize: maxFontSize);
                yMargin += (int)Math.Ceiling(size.Height);
            }


            /*******************/ //END DESCRIPTION FIRST COL//**************/

            /*******************/ //start DESCRIPTION SECOND COL//**************/
            yMargin += (int)(15 * clHelper.Instance.DPIMultiplier);


            /*******************/ //END DESCRIPTION SECOND COL//**************/



            /*******************/ //start LOCATION COL//*/



            //extract this to be re-used later
            var firstXMargin = xMargin1;
            // The left margin of the date row. The QR image is drawn here, and the date box shifts
            // right of it when there is a barcode.
            var firstYMargin = xMargin1;

            Image barcodeImg = null;
            var barcodeImgWidth = 0;
            if (t.Barcode > 0)
            {
                // QR width plus a 13-unit gap is added to the x of the date box and the location
                // lines.
                barcodeImg = GetQRCodeImage(t.Barcode.ToString());
                barcodeImgWidth = barcodeImg.Width;
                xMargin1 = xMargin1 + barcodeImgWidth + (int)(13 * clHelper.Instance.DPIMultiplier);

                firstXMargin = xMargin1;
            }

            // The y where the date box and the location lines both begin.
            var top = yMargin;


            //============DATE============

            var labelWidth = (int)(140 * clHelper.Instance.DPIMultiplier);

            // Each date line advances yMargin by its fitted height, so rectHeight below is the sum
            // of the four heights.
            PrintString(g, t.dayOfWeek + ", " + t.Month, xMargin1, yMargin, labelWidth, (int)(26 * clHelper.Instance.DPIMultiplier), arialF, out size, inverse: true, isYBottom: false);
            yMargin += (int)Math.Ceiling(size.Height);


            PrintString(g, t.Day, xMargin1, yMargin, labelWidth, (int)(40 * clHelper.Instance.DPIMultiplier), titleF, out size, isYBottom: false);
            yMargin += (int)Math.Ceiling(size.Height);


            PrintString(g, t.Year, xMargin1, yMargin, labelWidth, (int)(26 * clHelper.Instance.DPIMultiplier), textF2, out size, isYBottom: false);
            yMargin += (int)Math.Ceiling(size.Height);


            PrintString(g, t.Time, xMargin1, yMargin, labelWidth, (int)(26 * clHelper.Instance.DPIMultiplier), arialF, out size, inverse: true, isYBottom: false);
            yMargin += (int)Math.Ceiling(size.Height);


            var rectHeight = yMargin - top;
            g.DrawRectangle(Pens.Black, xMargin1, top, labelWidth, rectHeight);
            //============END DATE============



            if (t.Barcode > 0)//create barcode
            {
                var paddingBottom = 10 + barcodeImg.Height + 10;

                var barcodeWidth = barcodeImg.Width;
                // The QR image is centred beside the date box. The offset is clamped at 0 when the
                // QR is taller than the box.
                g.DrawImageUnscaled(barcodeImg, firstYMargin, top + Math.Max(0, (rectHeight - barcodeImg.Height) / 2), barcodeImg.Width, barcodeImg.Height);
                barcodeImg.Dispose();
            }

            /*******************/ //END DATE//*/

            /*******************/ //START LOCATION SECOND COL//*/
            xMargin1 = xMargin1 + labelWidth + (int)(13 * clHelper.Instance.DPIMultiplier);

            //Side-padding right for 100 + QR Code
            var canvasEnd = width - labelWidth - barcodeImgWidth - (int)(31 * clHelper.Instance.DPIMultiplier);

            // canvasEnd is what remains of width after the date box, the QR and a 31-unit margin.
            // n non-blank lines share rectHeight, each limited to rectHeight / n.
            var n = (string.IsNullOrWhiteSpace(t.Location1) ? 0 : 1) + (string.IsNullOrWhiteSpace(t.Location2) ? 0 : 1) + (string.IsNullOrWhiteSpace(t.Location3) ? 0 : 1) + (string.IsNullOrWhiteSpace(t.Location4) ? 0 : 1) + (string.IsNullOrWhiteSpace(t.PriceAndSC) ? 0 : 1);
            // Location lines start level with the date box's top. After them, yMargin sits below
            // the last one, not below the box.
            yMargin = top;

            if (!string.IsNullOrWhiteSpace(t.Location1))
            {
                PrintString(g, t.Location1, xMargin1, yMargin, canvasEnd, rectHeight / n, arialF, out size, isYBottom: false);
                yMargin += (int)Math.Ceiling(size.Height);
            }

            if (!string.IsNullOrWhiteSpace(t.Location2))
            {
                PrintString(g, t.Location2, xMargin1, yMargin, canvasEnd, rectHeight / n, arialF, out size, isYBottom: false);
                yMargin += (int)Math.Ceiling(size.Height);
            }

            if (!string.IsNullOrWhiteSpace(t.Location3))
            {
                PrintString(g, t.Location3, xMargin1, yMargin, canvasEnd, rectHeight / n, arialF, out size, isYBottom: false);
                yMargin += (int)Math.Ceiling(size.Height);
            }

            if (!string.IsNullOrWhiteSpace(t.Location4))
            {
                PrintString(g, t.Location4, xMargin1, yMargin, canvasEnd, rectHeight / n, arialF, out size, isYBottom: false);
                yMargin += (int)Math.Ceiling(size.Height);
            }

            if (!string.IsNullOrWhiteSpace(t.PriceAndSC))
            {
                PrintString(g, t.PriceAndSC, xMargin1, yMargin, canvasEnd, rectHeight / n, arialF, out size, isYBottom: false);
                yMargin += (int)Math.Ceiling(size.Height);
            }

            yMargin += (int)(15* clHelper.Instance.DPIMultiplier);
            // Notes, venue and address run from x = 10 at full width, each up to 35 scaled units
            // high.
            xMargin1 = 10;


            if (!string.IsNullOrWhiteSpace(t.Notes))
            {
                PrintString(g, t.Notes, xMargin1, yMargin, width, (int)(35 * clHelper.Instance.DPIMultiplier), arialF, out size, isYBottom: false);
                yMargin += (int)Math.Ceiling(size.Height);
            }

            if (!string.IsNullOrWhiteSpace(t.Venue))
            {
                PrintString(g, t.Venue, xMargin1, yMargin, width, (int)(35 * clHelper.Instance.DPIMultiplier), arialF, out size, isYBottom: false);
                yMargin += (int)Math.Ceiling(size.Height);
            }

            if (!string.IsNullOrWhiteSpace(t.Address))
            {
                PrintString(g, t.Address, xMargin1, yMargin, width, (int)(35 * clHelper.Instance.DPIMultiplier), arialF, out size, isYBottom: false);
                yMargin += (int)Math.Ceiling(size.Height);
            }
            /*******************/ //END LOCATION SECOND COL//*/


            if (t.Barcode > 0)
            {
                // The Code 128 barcode is 15 units below the text, width - 40 units wide and 70
                // high. It is centred horizontally, and its height is added to yMargin.
                yMargin += (int)(15 * clHelper.Instance.DPIMultiplier);

                BarcodeLib.Barcode b = new BarcodeLib.Barcode();
                b.Alignment = BarcodeLib.AlignmentPositions.CENTER;
                b.IncludeLabel = true;
                b.RotateFlipType = RotateFlipType.RotateNoneFlipNone;
                b.LabelPosition = BarcodeLib.LabelPositions.BOTTOMCENTER;
                b.LabelAppend = "     " + t.Gate;
                b.LabelFont = new Font(arialF.FontFamily,settings.dpi > 250 ? 20 : settings.dpi > 150 ? 16 : 6, FontStyle.Regular);
                var barCodeImg = b.Encode(
                    BarcodeLib.TYPE.CODE128, t.Barcode.ToString(),
                    Color.Black, Color.White,
                    width - (int)(40 * clHelper.Instance.DPIMultiplier), (int)(70 * clHelper.Instance.DPIMultiplier));

                g.DrawImageUnscaled(barCodeImg, (bMAP.Width - barCodeImg.Width) / 2, yMargin);
                yMargin += barCodeImg.Height;
                barCodeImg.Dispose();
            }

            // 20 px of blank space below the last item, included in the crop.
            yMargin += 20;


            // Copies only the rows that were drawn into a new bitmap. This copy is what gets
            // returned, so the full-height canvas can be disposed.
            var bMAPPoint = bMAP.Clone(new Rectangle(0, 0, bMAP.Width, yMargin), bMAP.PixelFormat);

            if (g != null) g.Dispose();
            if (bMAP != null) bMAP.Dispose();

            titleF.Dispose();
            normalF.Dispose();
            arialF.Dispose();
            PortalF.Dispose();
            textF2.Dispose();
            textF.Dispose();


            return bMAPPoint;
        }


        /// <summary>
        /// On the first call, loads a font file from a path under the web application's root, takes
        /// the first family it contains, and builds a Code 39 barcode renderer with a 36 pt barcode
        /// font, 11 pt Arial text and a height of 30. Later calls return the cached instance and do
        /// not read context.
        /// </summary>
        static NSBarcode Barcode(HttpContext context)
        {
            if (barcode == null)
            {
                pfc = new PrivateFontCollection();
                pfc.AddFontFile(context.Server.MapPath("~/fonts/FREE3OF9.TTF"));
                family = new FontFamily(pfc.Families[0].Name, pfc);
                BarcodeFont = new Font(family, 36);


                barcode = new NSBarcode39(
                    BarcodeFont,                    //BarcodeFont
                    new Font("Arial", 11, FontStyle.Regular),   //BarcodeTextFont
                    30     // how tall to make barcode
                    );
            }
            return barcode;
        }

        /// <summary>
        /// Fits s on one line first. If the fitted size is not below the starting size, it keeps
        /// that result. Otherwise it splits s near the middle and fits each half from the original
        /// size. It uses the smaller of the two sizes for both lines, joined with CRLF, and
        /// measures the joined text again into size.
        /// </summary>
        void FitString2Lines(Graphics g, ref string s, SizeF maxSize, ref Font f, out SizeF size)
        {
            // Copies taken before the first FitString call, which may dispose f. They let each
            // half start again from the original size.
            var maxF = new Font(f.FontFamily, f.Size, f.Style);
            var minF = new Font(f.FontFamily, f.Size, f.Style);

            FitString(g, s, maxSize, ref f, out size);
            if (f.Size >= maxF.Size)
                return; //It fits in one line already
            string s1, s2;
            SplitWord(s, out s1, out s2);
            FitString(g, s1, maxSize, ref maxF, out size);
            FitString(g, s2, maxSize, ref minF, out size);

            f = new Font(f.FontFamily, Math.Min(maxF.Size, minF.Size), f.Style);
            s = s1 + "\r\n" + s2;
            size = g.MeasureString(s, f);
        }

        /// <summary>
        /// Searches outward from index Length / 2 for a space-class separator, trying the right
        /// side before the left at each distance. For example, "Summer Gala Night" (length 17)
        /// finds the space at 6, giving "Summer" and "Gala Night". The character at splitPoint goes
        /// into neither half.
        /// </summary>
        private static void SplitWord(string s, out string s1, out string s2)
        {
            int mid = s.Length;
            int splitPoint = mid / 2;

            for (int i = 0; i < mid / 2; i++)
            {
                if (Char.IsSeparator(s[mid / 2 + i]))
                {
                    splitPoint = mid / 2 + i;
                    break;
                }
                if (Char.IsSeparator(s[mid / 2 - i]))
                {
                    splitPoint = mid / 2 - i;
                    break;
                }
            }

            s1 = s.Substring(0, splitPoint);
            s2 = s.Substring(splitPoint + 1);
        }

        /// <summary>
        /// Fits s into width x height starting from a copy of f, so the caller's font is never
        /// disposed by FitString. It draws with that font and returns its point size, which callers
        /// pass on as maxFontSize.
        /// </summary>
        private static float PrintString(Graphics g, string s, int x, int y, int width, int height, Font f, out SizeF size, bool wrap = false,
            bool inverse = false, bool isYBottom = true, float? maxFontSize = null)
        {
            var minF = new Font(f, f.Style);

            FitString(g, s, new SizeF(width, height), ref minF, out size, maxFontSize: maxFontSize);
            // When isYBottom is true, y is the bottom edge, so the box is moved up by the fitted
            // height.
            if (isYBottom)
                y -= (int)size.Height;

            // The black band spans the full width but only the fitted text height. The text is
            // then drawn white on it.
            if (inverse)
                g.FillRectangle(Brushes.Black, x, y, width, size.Height);

            // Drawn into the full width x height box with sfCenter: centred horizontally,
            // top-aligned, on a single line.
            g.DrawString(s, minF, inverse ? Brushes.White : Brushes.Black, new RectangleF(x, y, width, height), sfCenter);

            var fSize = minF.Size;
            minF.Dispose();
            return fSize;
        }

        /// <summary>
        /// Adjusts f in 0.5 point steps so that s fits maxSize. If the first measure overflows, the
        /// font shrinks until it fits. Otherwise it grows while both dimensions stay strictly below
        /// the limit, and while the size is at or below maxFontSize when one is given. The fonts
        /// passed over are disposed, the one passed in among them.
        /// </summary>
        private static void FitString(Graphics g, string s, SizeF maxSize, ref Font f, out SizeF size, bool wrap = false, float? maxFontSize = null)
        {
            // Step size in points. It is negated below when the font has to shrink.
            float minSize = 0.5f;

            // Measured with the starting font. When wrap is set, it is measured at the box width,
            // so only the height can overflow.
            size = wrap ? g.MeasureString(s, f, (int)maxSize.Width, sfCenterWrap) : g.MeasureString(s, f);

            // For blank text, the font is left as passed and size holds its measurement.
            if (s.Trim() == "")
                return;

            // Shrink branch. For example, 11 pt text measuring 130 px in a 120 px box tries 10.5,
            // 10 and so on until both width and height fit.
            if (size.Width > maxSize.Width || size.Height > maxSize.Height)
            {
                minSize = -minSize;
                do
                {
                    Font larger = f;
                    f = new Font(f.FontFamily, f.Size + minSize, f.Style);
                    larger.Dispose();

                    size = wrap ? g.MeasureString(s, f, (int)maxSize.Width, sfCenterWrap) : g.MeasureString(s, f);
                } while (size.Width > maxSize.Width || size.Height > maxSize.Height);
            }
            else
            {
                // Grow branch. Each step must stay strictly inside the box, and the next size must
                // not exceed maxFontSize. Starting at 11 with a cap of 12, it tries 11.5, 12 and
                // 12.5, then keeps 12.
                var next = size;
                Font fits = f;
                while (next.Width < maxSize.Width && next.Height < maxSize.Height && (maxFontSize == null || f.Size <= maxFontSize.Value))
                {
                    // size and fits keep the last measurement and font that fitted, while f has
                    // already moved to the next step.
                    size = next;
                    if (fits != f) fits.Dispose();
                    fits = f;
                    f = new Font(f.FontFamily, f.Size + minSize, f.Style);

                    next = wrap ? g.MeasureString(s, f, (int)maxSize.Width, sfCenterWrap) : g.MeasureString(s, f);
                }
                // The step that no longer fits is dropped: the text is drawn with the font that fitted.
                if (fits != f) { f.Dispose(); f = fits; }
            }
        }

        /// <summary>
        /// Encodes the barcode digits as a version 3 QR code in alphanumeric mode with error
        /// correction M. The module scale is 4 times DPIMultiplier, so 8 when it is 2. The caller
        /// draws the image and then disposes it.
        /// </summary>
        private static Image GetQRCodeImage(string barcode)
        {
            QRCodeEncoder qrCodeEncoder = new QRCodeEncoder();
            qrCodeEncoder.QRCodeEncodeMode = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ENCODE_MODE.ALPHA_NUMERIC;
            qrCodeEncoder.QRCodeScale = (int)(4 * clHelper.Instance.DPIMultiplier);
            qrCodeEncoder.QRCodeVersion = 3;
            qrCodeEncoder.QRCodeErrorCorrect = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ERROR_CORRECTION.M;
            var qrCodeImage = qrCodeEncoder.Encode(barcode);

            return qrCodeImage;
        }
    }
}
