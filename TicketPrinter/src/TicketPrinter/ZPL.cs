/*
 * Builds ZPL label text for one ticket in a caller-supplied StringBuilder, choosing between two
 * layouts by paper width. PrintTicket handles narrow paper itself: most body text is rotated and
 * laid out as columns along a 4in body, with an optional stub printed before or after it. Wider
 * paper goes to PrintVertical, which stacks unrotated rows from the top down. Both layouts set the
 * DPI on the shared clHelper instance before any geometry is computed, and they measure each field
 * through clZPLFonts.PrintStr. Its out width and height move a cursor onward. EmptyTicket returns
 * a short one-field label, or an empty string.
 */
using System;
using System.Windows.Forms;
using System.Text;
using Garbevo;

namespace TicketPrinter
{
    // ^XA is at the start of the ticket
    // ^XZ _in pair_ with ^XA, ^XZ marks the end of the ticket
    // ^FO absolute location of a field on the ticket
    public class ZPL
    {

        /// <summary>
        /// When true, each finished ticket's ZPL is also copied to the Windows clipboard, and
        /// EmptyTicket returns an empty string. Clipboard.SetText needs an STA thread, so turning
        /// this on ties PrintTicket to such a thread.
        /// </summary>
        private static bool DevMode = false;
        /// <summary>
        /// Print ticket based on the receipt width price ticket
        /// </summary>
        /// <param name="t">Ticket to be printed</param>
        /// <param name="sb">String Builder</param>
        public static void PrintTicket(clPrintableTicket t, StringBuilder sb, clBoxOfficeSettings settings)
        {

            // Must come first: DPI and DPIMultiplier feed every size and position below, and they
            // live on a shared singleton, so a previous call's DPI would otherwise leak in.
            clHelper.Instance.DPI = settings.dpi;

            // Paper width is in inches: 3.0 or more takes the vertical layout, while for example
            // 2.0 falls through to the rotated narrow layout below.
            if (settings.paperWidth > 2.99m)
            {
                // PrintVertical writes its own ^XA and ^XZ, so nothing further is appended on this
                // path.
                PrintVertical(t, sb, settings);
            }
            else
            {
                // the stub takes 1.5in when it is printed first
                int stubOffset = settings.hasStub && settings.stubFirst ? (int)(clHelper.Instance.DPI * 1.5) : 0;
                // With a stub printed first, the body is pushed down by the stub's length. For
                // example, at DPI 203, (int)(203 * 1.5) = 304, so marginTop starts at 324 instead
                // of 20.
                int paddingFormLeft = 10;
                int marginTop = 20 + stubOffset;
                // temporary locations outs
                int elementWidth, elementHeight;
                // height of the bar code
                int barHeight = (int)((t.Barcode > 0 ? 130 : 0) * clHelper.Instance.DPIMultiplier);
                // size of the QR code box
                int barWidth = (int)(100 * clHelper.Instance.DPIMultiplier);

                // returns from PrintStr
                TPZPLFont usedFont;
                // The narrow layout assumes 2in paper whatever paperWidth says, minus a 10-dot
                // margin on each side: at DPI 203 this is 386.
                int widthOfATicket = 2 * clHelper.Instance.DPI - 20;
                // cursor Starting Position
                sb.Append($"^XA");

                // Print the CompanyName
                sb.Append(clZPLFonts.PrintStr(t.CompanyName, paddingFormLeft, marginTop, widthOfATicket,
                            clZPLFonts.Prop[TPZPLFont.G].bh /* height */, TPZPLFont.T,
                            Allignment.Center, AllignmentVertical.Center, Rotation.None,
                            out elementWidth, out elementHeight, 1, 1, out usedFont));

                // print box with height of last printed item
                sb.Append(clZPLFonts.printBox(0, marginTop, widthOfATicket + 20, elementHeight, 0));
                // The box is drawn at x 0 with widthOfATicket + 20, so it spans the full 2in
                // rather than the padded text area.
                marginTop += elementHeight;


                // Repeat for the website
                sb.Append(clZPLFonts.PrintStr(t.Website, paddingFormLeft, marginTop, widthOfATicket,
                             clZPLFonts.Prop[TPZPLFont.G].bh /* hegith */, TPZPLFont.T,
                             Allignment.Center, AllignmentVertical.Center, Rotation.None,
                             out elementWidth, out elementHeight, 1, 1, out usedFont));
                // The website gets no box; the cursor simply moves below it, plus a 20-dot gap.
                marginTop += elementHeight;
                marginTop += 20;
                // fromTop remembers where the body starts; the titles and the serial number are
                // placed back at this y later.
                int fromTop = marginTop;
                // 4in of paper less what is already used and the bar code
                int availableSpace = 4 * clHelper.Instance.DPI - marginTop + stubOffset - barHeight;

                // Print Address Venue Notes in that order if they exsit
                if (!string.IsNullOrWhiteSpace(t.Address))
                {
                    // The rotated Address, Venue and Notes are given availableSpace as their
                    // length along the paper. Each call's returned width then moves
                    // paddingFormLeft right, so the present fields end up as side-by-side columns.
                    // Example with DPI 203, multiplier 1 and header heights of 40 each: marginTop
                    // = 20 + 40 + 40 + 20 = 120 and availableSpace = 812 - 120 - 130 = 562.
                    sb.Append(clZPLFonts.PrintStr(t.Address, paddingFormLeft, marginTop,
                            availableSpace, clZPLFonts.Prop[TPZPLFont.Q].bh /* height */, TPZPLFont.Q,
                            Allignment.Center, AllignmentVertical.Center, Rotation.Left,
                            out elementWidth, out elementHeight, 1, 1, out usedFont));
                    // An empty field adds no column, so later columns move left to close the gap.
                    paddingFormLeft += elementWidth;
                }

                if (!string.IsNullOrWhiteSpace(t.Venue))
                {
                    sb.Append(clZPLFonts.PrintStr(t.Venue, paddingFormLeft, marginTop,
                            availableSpace, clZPLFonts.Prop[TPZPLFont.Q].bh /* height */, TPZPLFont.Q,
                            Allignment.Center, AllignmentVertical.Center, Rotation.Left,
                            out elementWidth, out elementHeight, 1, 1, out usedFont));
                    paddingFormLeft += elementWidth; 
                }

                if (!string.IsNullOrWhiteSpace(t.Notes))
                {
                    sb.Append(clZPLFonts.PrintStr(t.Notes, paddingFormLeft, marginTop,
                            availableSpace, clZPLFonts.Prop[TPZPLFont.Q].bh /* height */, TPZPLFont.Q,
                            Allignment.Center, AllignmentVertical.Center, Rotation.Left,
                            out elementWidth, out elementHeight, 1, 1, out usedFont));
                    paddingFormLeft += elementWidth; 
                }

                //Print the barcodes 
                // we print them only if the barcode is non-zero
                int barHeightTop = marginTop;
                // barHeight is 0 when Barcode is 0, so availableSpace above reserves no strip for
                // it in that case.
                if (t.Barcode > 0)
                {
                    sb.Append($"^FO{20},{4 * clHelper.Instance.DPI - 20 - barHeight / 2 + stubOffset}^BY2,3.0,70^BCI,70,Y,N,N,C^FD{t.Barcode}^FS");
                    // Moves the date block past the QR code, which is later drawn at barHeightTop,
                    // so along the paper the QR sits just before the date block.
                    marginTop = marginTop + barWidth + 20;
                }

                // fromLeftAfterBox is the x just past the Address/Venue/Notes columns. The QR
                // code, the location lines and the titles are all positioned relative to it.
                int fromLeftAfterBox = paddingFormLeft;
                paddingFormLeft += 5;
                // dateWidth is the length of the date block along the paper and the height of its
                // border box.
                int dateWidth = (int)(160 * clHelper.Instance.DPIMultiplier);
                // dateHeight is what remains of availableSpace after the date block, the QR code
                // and 40 dots of gaps. It becomes the length given to each location line. With
                // availableSpace 562, dateWidth 160 and barWidth 100 at multiplier 1, it is 262.
                int dateHeight = availableSpace - dateWidth - barWidth - 40;

                // print time
                sb.Append(clZPLFonts.PrintStr(t.Time, paddingFormLeft, marginTop,
                        dateWidth, clZPLFonts.Prop[TPZPLFont.R].bh /* height */, TPZPLFont.R,
                        Allignment.Center, AllignmentVertical.Center, Rotation.Left,
                        out elementWidth, out elementHeight, 1, 1, out usedFont, true));
                // Each date part is a separate rotated column: time, year, day, then weekday and
                // month, left to right.
                paddingFormLeft += elementWidth;

                // print year
                int borderBegin = paddingFormLeft;
                // borderBegin was taken before the year and borderEnd is taken after the day, so
                // the box drawn below encloses only the year and day columns.
                sb.Append(clZPLFonts.PrintStr(t.Year, paddingFormLeft, marginTop,
                        dateWidth, clZPLFonts.Prop[TPZPLFont.R].bh /* height */, TPZPLFont.R,
                        Allignment.Center, AllignmentVertical.Center, Rotation.Left,
                        out elementWidth, out elementHeight, 1, 1, out usedFont, false));
                // Year and day pass false as the last argument, as the serial number does; time
                // and weekday/month pass true.
                paddingFormLeft += elementWidth;

                // print day
                sb.Append(clZPLFonts.PrintStr(t.Day, paddingFormLeft, marginTop,
                        dateWidth, clZPLFonts.Prop[TPZPLFont.U].bh /* height */, TPZPLFont.U,
                        Allignment.Center, AllignmentVertical.Center, Rotation.Left,
                        out elementWidth, out elementHeight, 1, 1, out usedFont, false));
                // The day uses the larger U font, so its column is normally the widest of the
                // four.
                paddingFormLeft += elementWidth;

                //print weaek month
                int borderEnd = paddingFormLeft;
                // dayOfWeek and Month are joined into one string, so they share one column.
                sb.Append(clZPLFonts.PrintStr(t.dayOfWeek + ", " + t.Month, paddingFormLeft, marginTop,
                        dateWidth, clZPLFonts.Prop[TPZPLFont.R].bh /* height */, TPZPLFont.R,
                        Allignment.Center, AllignmentVertical.Center, Rotation.Left,
                        out elementWidth, out elementHeight, 1, 1, out usedFont, true));
                // The extra 5 matches the 5 added at the start, so the block has a 5-dot pad on
                // each side.
                paddingFormLeft = paddingFormLeft + elementWidth + 5;

                // lastTimeBox is the full across-paper span of the date block, pads included. It
                // is used to center the QR code and as the budget for the location lines.
                int lastTimeBox = paddingFormLeft - fromLeftAfterBox;
                // border around year and day
                sb.Append(clZPLFonts.printBox(borderBegin, marginTop, borderEnd - borderBegin, dateWidth, 1));

                // The QR code carries the same Barcode value as the Code 128 drawn earlier.
                if (t.Barcode > 0)
                {
                    // The x offset centers the QR code over the date block. Example: with
                    // lastTimeBox 180 and barWidth 100 the offset is 40; when the block is
                    // narrower than the code, Math.Max clamps it to 0 so it starts at the block's
                    // edge.
                    paddingFormLeft = fromLeftAfterBox;
                    // QR Code Model 2, magnification 5, centered beside the date block
                    sb.Append($"^FO{paddingFormLeft + Math.Max(0, (lastTimeBox - barWidth) / 2) /*center code*/},{barHeightTop}^BY2,3.0,0^BQN,2,5^FDMMA,{t.Barcode}^FS");

                }

                // finish up this box and move past it
                marginTop = marginTop + dateWidth + 20;

                // Name of Locoation
                int itemLocations =
                    (!string.IsNullOrWhiteSpace(t.Location1) ? 1 : 0) +
                    (!string.IsNullOrWhiteSpace(t.Location2) ? 1 : 0) +
                    (!string.IsNullOrWhiteSpace(t.Location3) ? 1 : 0) +
                    (!string.IsNullOrWhiteSpace(t.Location4) ? 1 : 0) +
                    (!string.IsNullOrWhiteSpace(t.PriceAndSC) ? 1 : 0);

                // start with the largest font, shrink as needed until all lines fit
                TPZPLFont bestFont = TPZPLFont.S;
                // The location lines stack across the paper beside the date block, so their
                // combined font heights must fit in lastTimeBox. Example: five lines and a
                // lastTimeBox of 180 need a font with bh of 36 or less. With no lines present the
                // product is 0 and the loop never runs.
                while (itemLocations * clZPLFonts.Prop[bestFont].bh > lastTimeBox)
                {
                    // clZPLFonts.Smaller supplies the next font size to try.
                    bestFont = clZPLFonts.Smaller(bestFont);
                }
                // max vertical padding applied to all gaps
                int maxVerticalPadding = (int)((lastTimeBox - (itemLocations * clZPLFonts.Prop[bestFont].bh)) / Math.Max(1, itemLocations));

                // The leftover span is split evenly: with lastTimeBox 180, five lines and bh 30,
                // the padding is (180 - 150) / 5 = 6, applied before the first line and after each
                // one. Math.Max(1, ...) avoids dividing by zero when no lines exist.
                paddingFormLeft = fromLeftAfterBox + maxVerticalPadding;

                // if there exsists a price and seat section print it
                if (!string.IsNullOrWhiteSpace(t.PriceAndSC))
                {

                    // The order here is PriceAndSC, then Location4 down to Location1, the reverse
                    // of the order PrintVertical uses.
                    sb.Append(clZPLFonts.PrintStr(t.PriceAndSC, paddingFormLeft, marginTop,
                                                  dateHeight, clZPLFonts.Prop[bestFont].bh, bestFont,
                                                  Allignment.Center, AllignmentVertical.Center, Rotation.Left,
                                                  out elementWidth, out elementHeight, 1, 1, out usedFont));
                    // Only present lines move the cursor, so absent ones leave no blank slot.
                    paddingFormLeft = paddingFormLeft + elementWidth + maxVerticalPadding;
                }
                // Each location line reuses bestFont and dateHeight, so all of them share one
                // size.
                if (!string.IsNullOrWhiteSpace(t.Location4))
                {

                    sb.Append(clZPLFonts.PrintStr(t.Location4, paddingFormLeft, marginTop,
                                                  dateHeight, clZPLFonts.Prop[bestFont].bh, bestFont,
                                                  Allignment.Center, AllignmentVertical.Center, Rotation.Left,
                                                  out elementWidth, out elementHeight, 1, 1, out usedFont));
                    // Same step as above: the cursor moves by the line's measured width plus the
                    // shared padding.
                    paddingFormLeft = paddingFormLeft + elementWidth + maxVerticalPadding;
                }

                // Same pattern for Location3.
                if (!string.IsNullOrWhiteSpace(t.Location3))
                {

                    sb.Append(clZPLFonts.PrintStr(t.Location3, paddingFormLeft, marginTop,
                                                  dateHeight, clZPLFonts.Prop[bestFont].bh, bestFont,
                                                  Allignment.Center, AllignmentVertical.Center, Rotation.Left,
                                                  out elementWidth, out elementHeight, 1, 1, out usedFont));
                    // Same step as above.
                    paddingFormLeft = paddingFormLeft + elementWidth + maxVerticalPadding;
                }
                // Same pattern for Location2.
                if (!string.IsNullOrWhiteSpace(t.Location2))
                {

                    sb.Append(clZPLFonts.PrintStr(t.Location2, paddingFormLeft, marginTop,
                                                  dateHeight, clZPLFonts.Prop[bestFont].bh, bestFont,
                                                  Allignment.Center, AllignmentVertical.Center, Rotation.Left,
                                                  out elementWidth, out elementHeight, 1, 1, out usedFont));
                    // Same step as above.
                    paddingFormLeft = paddingFormLeft + elementWidth + maxVerticalPadding;
                }
                // Location1 comes last and so sits furthest right.
                if (!string.IsNullOrWhiteSpace(t.Location1))
                {

                    sb.Append(clZPLFonts.PrintStr(t.Location1, paddingFormLeft, marginTop,
                                                  dateHeight, clZPLFonts.Prop[bestFont].bh, bestFont,
                                                  Allignment.Center, AllignmentVertical.Center, Rotation.Left,
                                                  out elementWidth, out elementHeight, 1, 1, out usedFont));
                    // Same step as above; the x is reset right after, past the whole date block.
                    paddingFormLeft = paddingFormLeft + elementWidth + maxVerticalPadding;
                }

                // move past the date box and the locations
                paddingFormLeft = fromLeftAfterBox + lastTimeBox + 10;
                // titleSpace is the across-paper room left for the titles. It stops one P-font
                // height short of the right edge, which is where the serial number is placed.
                int titleSpace = (int)(widthOfATicket - paddingFormLeft - clZPLFonts.Prop[TPZPLFont.P].bh);
                // twoFields counts the non-empty titles and divides the space for them.
                int twoFields = (string.IsNullOrWhiteSpace(t.Title) ? 0 : 1) + (string.IsNullOrWhiteSpace(t.Title2) ? 0 : 1);
                //ensure the title fits in the given line height
                TPZPLFont fittingTT;
                //getting the fitting font from PrintStr
                clZPLFonts.PrintStr(t.Title, paddingFormLeft, marginTop,
                                    availableSpace, titleSpace / twoFields, TPZPLFont.V,
                                    Allignment.Center, AllignmentVertical.Center, Rotation.Left,
                                    out elementWidth, out elementHeight, 1, 1, out fittingTT);
                // The measuring call above appends nothing; only its out width and fittingTT are
                // used. Example: titleSpace 120, a measured width of 40 and two titles give (120 -
                // 80) / 2 = 20 between the titles, with half of that, 10, before the first.
                int gapBetween2tts = (titleSpace - (elementWidth * twoFields)) / twoFields; // computaint the gap we got to add...
                // The half-gap before the first title, with the same gap between titles, centers
                // the pair within titleSpace.
                paddingFormLeft += gapBetween2tts / 2;

                // The titles start at the body's top y, not below the date block, because they
                // occupy their own columns to the right.
                marginTop = fromTop; // back to the top of the body
                if (!string.IsNullOrWhiteSpace(t.Title2))
                {
                    // Title2 is printed before Title, so it takes the column nearer the date
                    // block. Its call overwrites fittingTT, and Title below is printed in whatever
                    // font this call reports.
                    sb.Append(clZPLFonts.PrintStr(t.Title2, paddingFormLeft, marginTop,
                                                  availableSpace, clZPLFonts.Prop[fittingTT].bh,
                                                  fittingTT, Allignment.Center, AllignmentVertical.Center, Rotation.Left,
                                                  out elementWidth, out elementHeight, 1, 1, out fittingTT));
                    // The cursor moves by the measured width plus the full gap so Title lands in
                    // the next slot.
                    paddingFormLeft = paddingFormLeft + elementWidth + gapBetween2tts;
                }

                if (!string.IsNullOrWhiteSpace(t.Title))
                {
                    // Title's out font goes into usedFont, so fittingTT stays as set by the calls
                    // above.
                    sb.Append(clZPLFonts.PrintStr(t.Title, paddingFormLeft, marginTop,
                                                   availableSpace, clZPLFonts.Prop[fittingTT].bh,
                                                   fittingTT,
                                                   Allignment.Center, AllignmentVertical.Center, Rotation.Left,
                                                   out elementWidth, out elementHeight, 1, 1, out usedFont));
                }

                // The assignment inside the argument list also moves paddingFormLeft to the
                // reserved right-edge column: widthOfATicket - 5 - the P font height.
                if (t.SerialNumber != 0)
                {
                    sb.Append(clZPLFonts.PrintStr("NO.: " + t.SerialNumber,
                          paddingFormLeft = (int)(widthOfATicket - 5 - clZPLFonts.Prop[TPZPLFont.P].bh), fromTop,
                          fromTop, clZPLFonts.Prop[TPZPLFont.P].bh, TPZPLFont.P,
                          Allignment.Left, AllignmentVertical.Top, Rotation.Left,
                          out elementWidth, out elementHeight, 1, 1, out usedFont, false));//not shrinking the font...
                }

                // print stubs if exists
                if (settings.hasStub)
                {
                    // stubFirst comes form parameters
                    if (settings.stubFirst) marginTop = 0; else marginTop = 4 * clHelper.Instance.DPI;
                    // The stub starts 30 dots into its area: at y 30 when it is printed first, or
                    // at 4 * DPI + 30 after the body (842 at DPI 203).
                    marginTop += 30;
                    // The stub uses unrotated rows, so x returns to the left margin and marginTop
                    // becomes a plain downward cursor.
                    paddingFormLeft = 10;
                    // inStubPadding is the width each stub row may use: 366 at DPI 203.
                    int inStubPadding = widthOfATicket - 20;
                    if (t.SerialNumber != 0)
                    {
                        // This serial-number string uses "NO." without the colon and space used on
                        // the body and in PrintVertical.
                        sb.Append(clZPLFonts.PrintStr("NO." + t.SerialNumber, paddingFormLeft, marginTop,
                               inStubPadding, clZPLFonts.Prop[TPZPLFont.P].bh, TPZPLFont.P,
                               Allignment.Left, AllignmentVertical.Top, Rotation.None,
                               out elementWidth, out elementHeight, 1, 1, out usedFont, false));//not shrinking the font...
                        // Every stub row moves the cursor down by the height PrintStr reports.
                        marginTop += elementHeight;
                    }

                    // The stub titles use the smaller Q font at full stub width, unlike the fitted
                    // font used on the body.
                    if (!string.IsNullOrWhiteSpace(t.Title))
                    {
                        sb.Append(clZPLFonts.PrintStr(t.Title, paddingFormLeft, marginTop,
                               inStubPadding, clZPLFonts.Prop[TPZPLFont.Q].bh, TPZPLFont.Q,
                               Allignment.Center, AllignmentVertical.Center, Rotation.None,
                               out elementWidth, out elementHeight, 1, 1, out usedFont));
                        // Same step: the cursor moves down by the title's height.
                        marginTop += elementHeight;
                    }
                    // Same pattern for Title2.
                    if (!string.IsNullOrWhiteSpace(t.Title2))
                    {
                        sb.Append(clZPLFonts.PrintStr(t.Title2, paddingFormLeft, marginTop,
                               inStubPadding, clZPLFonts.Prop[TPZPLFont.Q].bh, TPZPLFont.Q,
                               Allignment.Center, AllignmentVertical.Center, Rotation.None,
                               out elementWidth, out elementHeight, 1, 1, out usedFont));
                        // Same step as above.
                        marginTop += elementHeight;
                    }

                    // Draw The Stub Date box
                    int stubDateWidth = 130;
                    // itopDateBox marks the top of the date column; the location column on the
                    // right starts at this same y.
                    int itopDateBox = marginTop;
                    // The date column is a fixed 130 dots wide, not scaled by DPI.
                    sb.Append(clZPLFonts.PrintStr(t.dayOfWeek + ", " + t.Month,
                         paddingFormLeft, marginTop,
                         stubDateWidth, clZPLFonts.Prop[TPZPLFont.Q].bh, TPZPLFont.Q,
                         Allignment.Center, AllignmentVertical.Center, Rotation.None,
                         out elementWidth, out elementHeight, 1, 1, out usedFont, true));
                    // The weekday/month row sits above the border box.
                    marginTop += elementHeight;

                    // itopDayMonBox is the top edge of the border box, which begins at the day
                    // row.
                    int itopDayMonBox = marginTop;
                    // The day gets no larger font on the stub; it uses Q like the surrounding
                    // rows.
                    sb.Append(clZPLFonts.PrintStr(t.Day,
                          paddingFormLeft, marginTop,
                          stubDateWidth, clZPLFonts.Prop[TPZPLFont.Q].bh, TPZPLFont.Q,
                          Allignment.Center, AllignmentVertical.Center, Rotation.None,
                          out elementWidth, out elementHeight, 1, 1, out usedFont, false));
                    // Same step: the cursor moves below the day row.
                    marginTop += elementHeight;

                    // The year alone uses the P font on the stub.
                    sb.Append(clZPLFonts.PrintStr(t.Year,
                          paddingFormLeft, marginTop,
                          stubDateWidth, clZPLFonts.Prop[TPZPLFont.P].bh, TPZPLFont.P,
                          Allignment.Center, AllignmentVertical.Center, Rotation.None,
                          out elementWidth, out elementHeight, 1, 1, out usedFont, false));
                    // Same step: the cursor moves below the year row.
                    marginTop += elementHeight;

                    // iBottomDateBox is the bottom edge of the border box, so the box encloses the
                    // day and year rows and leaves the time row outside it.
                    int iBottomDateBox = marginTop;
                    // The time row is printed below the box.
                    sb.Append(clZPLFonts.PrintStr(t.Time,
                          paddingFormLeft, marginTop,
                          stubDateWidth, clZPLFonts.Prop[TPZPLFont.Q].bh, TPZPLFont.Q,
                          Allignment.Center, AllignmentVertical.Center, Rotation.None,
                          out elementWidth, out elementHeight, 1, 1, out usedFont, true));
                    // Same step: the cursor moves below the time row.
                    marginTop += elementHeight;

                    // border for the dates
                    sb.Append(clZPLFonts.printBox(paddingFormLeft, itopDayMonBox, stubDateWidth,
                            iBottomDateBox - itopDayMonBox, 1));

                    // Item Location 
                    int itemSpace = widthOfATicket - 10 - 20 - stubDateWidth;
                    // Back to the top of the date column so the location rows sit beside the date
                    // rows.
                    marginTop = itopDateBox;
                    // The location column starts 10 dots to the right of the date column, and
                    // itemSpace gives it the rest of the width.
                    paddingFormLeft = paddingFormLeft + stubDateWidth + 10;

                    // Unlike the body, the stub prints all five location rows without checking for
                    // blanks, always in the order 1 to 4 and then PriceAndSC.
                    sb.Append(clZPLFonts.PrintStr(t.Location1,
                       paddingFormLeft, marginTop,
                       itemSpace, clZPLFonts.Prop[TPZPLFont.Q].bh, TPZPLFont.Q,
                       Allignment.Center, AllignmentVertical.Center, Rotation.None,
                       out elementWidth, out elementHeight, 1, 1, out usedFont));
                    // Each location row moves the cursor down by its returned height.
                    marginTop += elementHeight;

                    // Same pattern for Location2.
                    sb.Append(clZPLFonts.PrintStr(t.Location2,
                          paddingFormLeft, marginTop,
                          itemSpace, clZPLFonts.Prop[TPZPLFont.Q].bh, TPZPLFont.Q,
                          Allignment.Center, AllignmentVertical.Center, Rotation.None,
                          out elementWidth, out elementHeight, 1, 1, out usedFont));
                    // Same step as above.
                    marginTop += elementHeight;

                    // Same pattern for Location3.
                    sb.Append(clZPLFonts.PrintStr(t.Location3,
                          paddingFormLeft, marginTop,
                          itemSpace, clZPLFonts.Prop[TPZPLFont.Q].bh, TPZPLFont.Q,
                          Allignment.Center, AllignmentVertical.Center, Rotation.None,
                          out elementWidth, out elementHeight, 1, 1, out usedFont));
                    // Same step as above.
                    marginTop += elementHeight;

                    // Same pattern for Location4.
                    sb.Append(clZPLFonts.PrintStr(t.Location4,
                          paddingFormLeft, marginTop,
                          itemSpace, clZPLFonts.Prop[TPZPLFont.Q].bh, TPZPLFont.Q,
                          Allignment.Center, AllignmentVertical.Center, Rotation.None,
                          out elementWidth, out elementHeight, 1, 1, out usedFont));
                    // Same step as above.
                    marginTop += elementHeight;

                    // PriceAndSC is the last row of the location column.
                    sb.Append(clZPLFonts.PrintStr(t.PriceAndSC,
                          paddingFormLeft, marginTop,
                          itemSpace, clZPLFonts.Prop[TPZPLFont.Q].bh, TPZPLFont.Q,
                          Allignment.Center, AllignmentVertical.Center, Rotation.None,
                          out elementWidth, out elementHeight, 1, 1, out usedFont));
                    // After this, marginTop is the bottom of the location column, not of the date
                    // column.
                    marginTop += elementHeight;

                    // Barcode if exists
                    if (t.Barcode > 0)
                    {
                        // The stub's Code 128 is placed 60 dots below the location column, with a
                        // bar height of 30 against 70 on the body. It is also rotated 180°.
                        sb.Append($"^FO{20},{marginTop + 60 }^BY2,3.0,70^BCI,30,Y,N,N,C^FD{t.Barcode}^FS");
                    }
                }

                // ^XZ closes the ^XA opened at the start; everything appended in between is one
                // label.
                sb.Append($"^XZ"); // write an end to the file
                // The clipboard receives the whole builder, including anything the caller put in
                // it before this call.
                if (DevMode)
                    Clipboard.SetText(sb.ToString());
            }
        }

        /// <summary>
        /// Lays out wide paper as unrotated rows: serial number, header, titles, then a row made of
        /// a QR code, a date block and location lines side by side, followed by notes, venue,
        /// address and a Code 128 barcode.
        /// </summary>
        private static void PrintVertical(clPrintableTicket t, StringBuilder sb, clBoxOfficeSettings settings)
        {
            // Set again here because PrintTicket passes control before any narrow-layout geometry
            // runs.
            clHelper.Instance.DPI = settings.dpi;

            int paddingFormLeft = 10;
            // fromtop is the downward cursor. fullWidth converts inches to dots less a 10-dot
            // margin on each side: 4.0in at DPI 203 gives 812 - 20 = 792.
            int fromtop = 10;
            // printable width area with margin offset
            int fullWidth = (int)(settings.paperWidth * clHelper.Instance.DPI) - 20;
            int elementwidth, elementheight;
            // size of the QR code box
            int barWidth = (int)(100 * clHelper.Instance.DPIMultiplier);

            sb.Append($"^XA");

            TPZPLFont usedFont;
            // A serial number of 0 means no number row and no space taken for it.
            if (t.SerialNumber != 0)
            {
                sb.Append(clZPLFonts.PrintStr("NO.: " + t.SerialNumber,
                     paddingFormLeft, fromtop, fullWidth,
                     clZPLFonts.Prop[TPZPLFont.P].bh, TPZPLFont.P,
                     Allignment.Left, AllignmentVertical.Top, Rotation.None,
                     out elementwidth, out elementheight, 1, 1, out usedFont, false));//not shrinking the font...
                // Each printed row moves fromtop down by the height PrintStr reports.
                fromtop += elementheight;
            }
            // company name
            sb.Append(clZPLFonts.PrintStr(t.CompanyName,
                paddingFormLeft, fromtop, fullWidth,
                clZPLFonts.Prop[TPZPLFont.T].bh, TPZPLFont.T,
                Allignment.Center, AllignmentVertical.Center, Rotation.None,
                out elementwidth, out elementheight, 1, 1, out usedFont, true));

            // Same step: the cursor moves below the company name.
            fromtop += elementheight;
            // website
            sb.Append(clZPLFonts.PrintStr(t.Website, paddingFormLeft, fromtop, fullWidth,
                            clZPLFonts.Prop[TPZPLFont.T].bh, TPZPLFont.T,
                            Allignment.Center, AllignmentVertical.Top, Rotation.None,
                            out elementwidth, out elementheight, 1, 1, out usedFont));
            // Same step: the cursor moves below the website.
            fromtop += elementheight;

            // event title
            TPZPLFont eventfont = TPZPLFont.U;
            // The title is passed false as the final argument, as the serial number and the day
            // and year rows are. Whatever font PrintStr settles on comes back in usedFont.
            sb.Append(clZPLFonts.PrintStr(t.Title, paddingFormLeft, fromtop, fullWidth,
                            clZPLFonts.Prop[eventfont].bh, eventfont,
                            Allignment.Center, AllignmentVertical.Center, Rotation.None,
                            out elementwidth, out elementheight, 1, 1, out usedFont, false));
            // Unlike the narrow layout, the title is printed even when it is blank.
            fromtop += elementheight;

            // Add eventsub if Exeists, with the font the title ended up with
            if (!string.IsNullOrEmpty(t.Title2))
            {
                // usedFont is the font the title was printed in, so the subtitle matches it even if
                // the title was shrunk.
                sb.Append(clZPLFonts.PrintStr(t.Title2, paddingFormLeft, fromtop, fullWidth, clZPLFonts.Prop[usedFont].bh, usedFont,
                             Allignment.Center, AllignmentVertical.Center, Rotation.None,
                             out elementwidth, out elementheight, 1, 1, out usedFont, false));
                // The subtitle row adds height only when Title2 is non-empty.
                fromtop += elementheight;
            }

            // barcode and price & seat start
            int fromleft = paddingFormLeft;
            // leave room on the left for the QR code
            if (t.Barcode > 0)
            {
                // Shifts the date block right past a 100-dot (times multiplier) QR column and a
                // 20-dot gap; with no barcode, the date block starts at the margin.
                paddingFormLeft = paddingFormLeft + barWidth + 20;
            }

            // fborderTopBegin is the top of the date block; the QR code and the location lines are
            // aligned against it.
            int fborderTopBegin = fromtop;
            // The same 5-dot pad the narrow layout uses before its date block.
            paddingFormLeft += 5;
            int dateWidth = (int)(160 * clHelper.Instance.DPIMultiplier);
            // locationWidth always subtracts barWidth, even when no QR code is printed. With
            // fullWidth 792, dateWidth 160 and barWidth 100, it is 492.
            int locationWidth = fullWidth - dateWidth - barWidth - 40;

            // day of the week and month
            sb.Append(clZPLFonts.PrintStr(t.dayOfWeek + ", " + t.Month,
                    paddingFormLeft, fromtop, dateWidth,
                    clZPLFonts.Prop[TPZPLFont.R].bh, TPZPLFont.R,
                    Allignment.Center, AllignmentVertical.Center, Rotation.None,
                    out elementwidth, out elementheight, 1, 1, out usedFont, true));
            // Same step: the cursor moves below the weekday/month row.
            fromtop += elementheight;

            // day of the month
            int itopDayBox = fromtop;
            // itopDayBox, taken just above, is the top edge of the border box drawn later.
            sb.Append(clZPLFonts.PrintStr(t.Day,
                    paddingFormLeft, fromtop, dateWidth,
                    clZPLFonts.Prop[TPZPLFont.U].bh /* height */, TPZPLFont.U,
                    Allignment.Center, AllignmentVertical.Center, Rotation.None,
                    out elementwidth, out elementheight, 1, 1, out usedFont, false));
            // Same step: the cursor moves below the day row.
            fromtop += elementheight;

            // year
            sb.Append(clZPLFonts.PrintStr(t.Year,
                    paddingFormLeft, fromtop, dateWidth,
                    clZPLFonts.Prop[TPZPLFont.R].bh /* height */, TPZPLFont.R,
                    Allignment.Center, AllignmentVertical.Center, Rotation.None,
                    out elementwidth, out elementheight, 1, 1, out usedFont, false));
            // Same step: the cursor moves below the year row.
            fromtop += elementheight;

            // time
            int iBottomDateBox = fromtop;
            // iBottomDateBox was taken before the time row, so the border covers only the day and
            // year rows.
            sb.Append(clZPLFonts.PrintStr(t.Time,
                    paddingFormLeft, fromtop, dateWidth,
                    clZPLFonts.Prop[TPZPLFont.R].bh /* height */, TPZPLFont.R,
                    Allignment.Center, AllignmentVertical.Center, Rotation.None,
                    out elementwidth, out elementheight, 1, 1, out usedFont, true));
            // Same step: the cursor moves below the time row.
            fromtop += elementheight;

            // dateBlockHeight spans all four date rows, and the QR code and location lines are
            // fitted to it.
            int dateBlockHeight = fromtop - fborderTopBegin;
            // border around day and year
            sb.Append(clZPLFonts.printBox(paddingFormLeft, itopDayBox, dateWidth, iBottomDateBox - itopDayBox, 1));

            // The QR code is centered vertically on the date block. Example: a top of 200, a
            // height of 160 and barWidth 100 give y = 200 + 30 = 230. Math.Max keeps y at 0 or
            // more.
            if (t.Barcode > 0)
            {
                // QR Code Model 2, magnification 5, centered beside the date block
                sb.Append($"^FO{fromleft},{Math.Max(0, fborderTopBegin + (dateBlockHeight - barWidth) / 2)}^BY2,3.0,0^BQN,2,5^FDMMA,{t.Barcode}^FS");
            }

            // seat locations
            paddingFormLeft = paddingFormLeft + dateWidth + 20;
            // Only non-blank location fields count, and only these are printed below.
            int itemLocations =
                (!string.IsNullOrWhiteSpace(t.Location1) ? 1 : 0) +
                (!string.IsNullOrWhiteSpace(t.Location2) ? 1 : 0) +
                (!string.IsNullOrWhiteSpace(t.Location3) ? 1 : 0) +
                (!string.IsNullOrWhiteSpace(t.Location4) ? 1 : 0) +
                (!string.IsNullOrWhiteSpace(t.PriceAndSC) ? 1 : 0);

            // start with the largest font, shrink as needed until all lines fit beside the date
            TPZPLFont sectorfont = TPZPLFont.S;
            // Same shrinking rule as the narrow layout, but here the budget is the date block's
            // height. With no lines the loop does not run.
            while (itemLocations * clZPLFonts.Prop[sectorfont].bh > dateBlockHeight)
            {
                // clZPLFonts.Smaller supplies the next font size to try.
                sectorfont = clZPLFonts.Smaller(sectorfont);
            }
            // Example: a dateBlockHeight of 160 with four lines of bh 30 gives (160 - 120) / 4 =
            // 10.
            int verticalPadding = (int)((dateBlockHeight - (itemLocations * clZPLFonts.Prop[sectorfont].bh)) / Math.Max(1, itemLocations));

            // The first line starts one padding below the block top, and each later line adds its
            // height plus the same padding.
            fromtop = fborderTopBegin + verticalPadding;
            if (!string.IsNullOrWhiteSpace(t.Location1))
            {
                // The order here is Location1 to Location4 and then PriceAndSC, each centered
                // within locationWidth.
                sb.Append(clZPLFonts.PrintStr(t.Location1, paddingFormLeft, fromtop,
                                              locationWidth, clZPLFonts.Prop[sectorfont].bh, sectorfont,
                                              Allignment.Center, AllignmentVertical.Center, Rotation.None,
                                              out elementwidth, out elementheight, 1, 1, out usedFont));
                // Same step: the cursor moves down by the line's height plus the padding.
                fromtop = fromtop + elementheight + verticalPadding;
            }
            // Same pattern for Location2.
            if (!string.IsNullOrWhiteSpace(t.Location2))
            {
                // Location2 uses the same shared font and width as the first line.
                sb.Append(clZPLFonts.PrintStr(t.Location2, paddingFormLeft, fromtop,
                                              locationWidth, clZPLFonts.Prop[sectorfont].bh, sectorfont,
                                              Allignment.Center, AllignmentVertical.Center, Rotation.None,
                                              out elementwidth, out elementheight, 1, 1, out usedFont));
                // Same step as above.
                fromtop = fromtop + elementheight + verticalPadding;
            }
            // Same pattern for Location3.
            if (!string.IsNullOrWhiteSpace(t.Location3))
            {
                // Location3 uses the same shared font and width.
                sb.Append(clZPLFonts.PrintStr(t.Location3, paddingFormLeft, fromtop,
                                              locationWidth, clZPLFonts.Prop[sectorfont].bh, sectorfont,
                                              Allignment.Center, AllignmentVertical.Center, Rotation.None,
                                              out elementwidth, out elementheight, 1, 1, out usedFont));
                // Same step as above.
                fromtop = fromtop + elementheight + verticalPadding;
            }
            // Same pattern for Location4.
            if (!string.IsNullOrWhiteSpace(t.Location4))
            {
                // Location4 uses the same shared font and width.
                sb.Append(clZPLFonts.PrintStr(t.Location4, paddingFormLeft, fromtop,
                                              locationWidth, clZPLFonts.Prop[sectorfont].bh, sectorfont,
                                              Allignment.Center, AllignmentVertical.Center, Rotation.None,
                                              out elementwidth, out elementheight, 1, 1, out usedFont));
                // Same step as above.
                fromtop = fromtop + elementheight + verticalPadding;
            }
            // PriceAndSC is the last line of the location column.
            if (!string.IsNullOrWhiteSpace(t.PriceAndSC))
            {
                // PriceAndSC uses the same shared font and width.
                sb.Append(clZPLFonts.PrintStr(t.PriceAndSC, paddingFormLeft, fromtop,
                                              locationWidth, clZPLFonts.Prop[sectorfont].bh, sectorfont,
                                              Allignment.Center, AllignmentVertical.Center, Rotation.None,
                                              out elementwidth, out elementheight, 1, 1, out usedFont));
                // After the loop, fromtop may lie above or below the date block's bottom,
                // depending on the font and padding.
                fromtop = fromtop + elementheight + verticalPadding;
            }

            // back to the left edge
            paddingFormLeft = 10;
            // notes
            sb.Append(clZPLFonts.PrintStr(t.Notes,
                    paddingFormLeft, fromtop,
                    fullWidth, clZPLFonts.Prop[TPZPLFont.Q].bh /* height */, TPZPLFont.Q,
                    Allignment.Center, AllignmentVertical.Center, Rotation.None,
                    out elementwidth, out elementheight, 1, 1, out usedFont));
            // Notes, venue and address are printed even when blank, in the reverse of the narrow
            // layout's order.
            fromtop += elementheight;

            // venue
            sb.Append(clZPLFonts.PrintStr(t.Venue,
                    paddingFormLeft, fromtop,
                    fullWidth, clZPLFonts.Prop[TPZPLFont.Q].bh /* height */, TPZPLFont.Q,
                    Allignment.Center, AllignmentVertical.Center, Rotation.None,
                    out elementwidth, out elementheight, 1, 1, out usedFont));
            // Same step: the cursor moves below the venue row.
            fromtop += elementheight;

            // address
            sb.Append(clZPLFonts.PrintStr(t.Address,
                    paddingFormLeft, fromtop,
                    fullWidth, clZPLFonts.Prop[TPZPLFont.Q].bh /* height */, TPZPLFont.Q,
                    Allignment.Center, AllignmentVertical.Center, Rotation.None,
                    out elementwidth, out elementheight, 1, 1, out usedFont));
            // Same step: the cursor moves below the address row.
            fromtop += elementheight;

            // print barcode
            if (t.Barcode > 0)
            {
                // Unrotated Code 128 (N orientation) with 50-dot bars, offset 200 dots left of
                // center: 792 / 2 - 200 = 196.
                sb.Append($"^FO{fullWidth / 2 - 200},{fromtop}^BY2,3.0,70^BCN,50,Y,N,N,C^FD{t.Barcode}^FS");
            }
            // ^XZ closes this layout's label.
            sb.Append($"^XZ");
            // barcode and ticket end
            if (DevMode)
                Clipboard.SetText(sb.ToString());
        }

        /// <summary>
        /// Returns either an empty string, when DevMode is on or paperHeight is at most 0.1in, or
        /// one complete label with the text "Aligning paper" at 20,20 in the P font.
        /// </summary>
        internal static string EmptyTicket(clBoxOfficeSettings settings)
        {
            // The m suffix makes .1m a decimal literal, matching the decimal paperHeight.
            if (DevMode||settings.paperHeight <= .1m)
                return "";
            // These locals only receive PrintStr's out values.
            int fromLeft, fromTop;
            TPZPLFont font;

            // The width comes from clHelper's WidthMain rather than the settings. The measured
            // outputs are discarded and only the text between ^XA and ^XZ is returned.
            return "^XA" + clZPLFonts.PrintStr("Aligning paper", 20, 20, clHelper.Instance.WidthMain, clZPLFonts.Prop[TPZPLFont.P].bh, TPZPLFont.P, Allignment.Left, AllignmentVertical.Top, Rotation.None, out fromLeft, out fromTop, 1, 1, out font) + "^XZ";

        }
    }
}
