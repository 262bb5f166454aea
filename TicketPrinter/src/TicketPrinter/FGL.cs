/*
 * Builds printer command text for one event ticket and appends it to a caller-supplied
 * StringBuilder. FGL.PrintTicket lays out narrow paper and hands paper wider than 2.99 to
 * PrintVertical. Each layout writes a header, then places the ticket's fields one after another by
 * moving running coordinates v and h by the distances each call reports, then writes "<p>".
 * clFGLFonts supplies the shared per-font size table Prop, the shrink chain Smaller and PrintStr,
 * which fits a string into a box and returns both its commands and how far it moved. DPI and
 * StubFirst are written to clHelper.Instance before any layout work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Garbevo;

namespace TicketPrinter
{
  /// <summary>
  /// Holds no state of its own; each method reads the ticket and settings and only appends to the
  /// StringBuilder it is given.
  /// </summary>
  public class FGL
  {
    /// <summary>
    /// Narrow layout: company name and website run rotated along v, then address, venue and notes,
    /// a boxed date block, location lines, the titles and an optional stub, each placed from the
    /// offsets earlier calls returned.
    /// </summary>
    public static void PrintTicket(clPrintableTicket t, StringBuilder sb, clBoxOfficeSettings settings) 
    {
      // Stored before the width check so both layouts share it, and before
      // clHelper.Instance.DPIMultiplier is read for vh below.
      clHelper.Instance.DPI = settings.dpi;

      if (settings.paperWidth > 2.99m )
      {
        // PrintVertical does its own setup and writes its own header and "<p>", so returning here
        // keeps this layout from adding a second ticket.
        PrintVertical(t, sb, settings);
        return;
      }

      int LinesSpace = 8;

      // True only when a stub exists and is printed first; a stubFirst setting with no stub is
      // ignored.
      clHelper.Instance.StubFirst = settings.hasStub && settings.stubFirst;

      Char c = '\x1c';

      // The header goes out once, before any field; the "<p>" at the end closes the ticket.
      sb.AppendFormat("<n><DA>{0}", c); 

      const int top = 25;

      // With a leading stub, the body starts 4 * dpi further along v to leave room for the stub,
      // which is drawn from v = 35. At 300 dpi the body starts at 25 + 1200 = 1225.
      int v = top + (settings.stubFirst && settings.hasStub ? 4 * settings.dpi : 0);
      
      int h = 10;
      // Sizes below are tuned for 300 dpi and scaled by this factor: 1.0 at 300 dpi, about 0.667
      // at 200 dpi.
      double wFactor = settings.dpi / 300.0;

      int dX, dY;
      // Barcode margin along v: 130 at 300 dpi, (int)86.7 = 86 at 200 dpi, and 0 when the ticket
      // has no barcode.
      int vm = (t.Barcode > 0 ? (int)(130 * wFactor) : 0);
      int vh = (t.Barcode > 0 ? (int)(100 * wFactor * clHelper.Instance.DPIMultiplier) : 0);
      // Usable width from paper width times dpi, less 34: a 2-unit paper at 300 dpi gives 600 - 34
      // = 566. vMax is 4 * (300 + 8) = 1232 at the same dpi.
      int hw = (int)(settings.paperWidth * settings.dpi) - 34;
      int vMax = (4 * (settings.dpi + LinesSpace));
      // Rotated Left and centred, so the returned dY is the text's own length and v moves just
      // past it.
      sb.Append(clFGLFonts.PrintStr(t.CompanyName, v, 10, hw - 20, clFGLFonts.Prop[TPFGLFont.Large].bh, TPFGLFont.Large, Allignment.Center, AllignmentVertical.Center, Rotation.Left, out dY, out dX, 1, true));
      v += dY;

      sb.Append(clFGLFonts.PrintStr(t.Website, v, h, hw - 20, clFGLFonts.Prop[TPFGLFont.Large].bh, TPFGLFont.Large, Allignment.Center, AllignmentVertical.Center, Rotation.Left, out dY, out dX, 1));
      v += dY + 5;

      int hAddress = h;
      int vAddress = v;
      // Length left for the address column from its start to vMax, less the barcode margin.
      int hwAddress = vMax - vAddress - vm;
      h = hw - 20;
      // Address, Venue and Notes share the start vAddress and sit side by side from h = hw - 20,
      // each moving h down by the dX it reports; a blank field reports 0 and takes no room.
      sb.Append(clFGLFonts.PrintStr(t.Address, vAddress, h, hwAddress, clFGLFonts.Prop[TPFGLFont.Default].bh, TPFGLFont.Default, Allignment.Center, AllignmentVertical.Top, Rotation.None, out dY, out dX));
      h -= dX;

      sb.Append(clFGLFonts.PrintStr(t.Venue, vAddress, h, hwAddress, clFGLFonts.Prop[TPFGLFont.Default].bh, TPFGLFont.Default, Allignment.Center, AllignmentVertical.Top, Rotation.None, out dY, out dX));
      h -= dX;

      sb.Append(clFGLFonts.PrintStr(t.Notes, vAddress, h, hwAddress, clFGLFonts.Prop[TPFGLFont.Default].bh, TPFGLFont.Default, Allignment.Center, AllignmentVertical.Top, Rotation.None, out dY, out dX));
      h -= dX;

      int hBarcode = v;
      int vBarcode = v;

      if (t.Barcode > 0)
      {
        // Linear barcode near the far end of the body at vMax - 10. Magnification is (int)(4 *
        // wFactor): 4 at 300 dpi, 2 at 200 dpi.
        sb.AppendFormat("<RC{0},{1}><X{3}><BI><OL9>^{2}^", 20, vMax - 10, t.Barcode, (int)(4 * wFactor));
        // Pushes the date block past the space the QR code will take at vBarcode.
        v = v + vh + 20;
        if (settings.dpi == 200) v += 30;
        hBarcode = h;
      }

      h -= 10;

      // hTime2 marks where the date block starts in h; hTime1 is measured from it.
      int hTime2 = h;
      // Date block length: 210 at 300 dpi, 140 at 200 dpi.
      int hh = (int)(210 * wFactor);
      sb.Append(clFGLFonts.PrintStr(t.Time, v, h, hh, (int)(wFactor * clFGLFonts.Prop[TPFGLFont.Large].bh), TPFGLFont.Large, Allignment.Center, AllignmentVertical.Center, Rotation.None, out dY, out dX, 1, true));
      h -= dX;
      int hDate = h;
      h -= 3;
      sb.Append(clFGLFonts.PrintStr(t.Year, v, h, hh, (int)(wFactor * clFGLFonts.Prop[TPFGLFont.Default].bh), TPFGLFont.Large, Allignment.Center, AllignmentVertical.Center, Rotation.None, out dY, out dX));
      h -= dX;
      sb.Append(clFGLFonts.PrintStr(t.Day, v, h, hh, (int)(wFactor * clFGLFonts.Prop[TPFGLFont.Orator].bh), TPFGLFont.Orator, Allignment.Center, AllignmentVertical.Center, Rotation.None, out dY, out dX));

      h = h - dX - 3;
      // Drawn after Year and Day so that its extent, hDate - h, covers both of them.
      sb.Append(clFGLFonts.printBox(v, h, hh, hDate - h, 1));
      sb.Append(clFGLFonts.PrintStr(t.dayOfWeek + ", " + t.Month, v, h, hh, (int)(wFactor * clFGLFonts.Prop[TPFGLFont.Large].bh), TPFGLFont.Large, Allignment.Center, AllignmentVertical.Center, Rotation.None, out dY, out dX, 1, true));     
      h -= dX;

      int hTime = h;

      // Total h span used by time, year, day and weekday/month. It is the height budget for the
      // location lines and the span the QR code is centred in.
      int hTime1 = hTime2 - hTime;

      int vlocation = v + hh + 20;

      if (t.Barcode > 0)
      {
        v = vBarcode;
        // The doubled braces emit literal braces around the barcode value. The offset centres the
        // code in hTime1: hTime1 = 300 and vh = 100 give 100, and Math.Max stops a code larger
        // than the span from moving outside it. Size is (int)(6 * wFactor): 6 at 300 dpi, 4 at 200
        // dpi.
        sb.AppendFormat("<QRV2><RC{0},{1}><QR{3}>{{{2}}}",
          h + Math.Max(0, (hTime1 - vh) / 2), v, t.Barcode, (int)(6 * wFactor));
      }

      v = vlocation;

      int hwLocation = hwAddress - vh - hh - (int)(60 * wFactor);
      // Counts the non-blank location fields so one font and spacing can be chosen for all of
      // them.
      int lines = (String.IsNullOrWhiteSpace(t.Location1) ? 0 : 1) +
                  (String.IsNullOrWhiteSpace(t.Location2) ? 0 : 1) +
                  (String.IsNullOrWhiteSpace(t.Location3) ? 0 : 1) +
                  (String.IsNullOrWhiteSpace(t.Location4) ? 0 : 1) +
                  (String.IsNullOrWhiteSpace(t.PriceAndSC) ? 0 : 1);

      TPFGLFont locationFont = TPFGLFont.Large;

      // Steps down the Smaller chain until every line fits in hTime1. With 3 lines and hTime1 =
      // 150, Large needs 168, so Default (99) is used. If Font1 still does not fit, Smaller
      // returns None, which has no entry in Prop, and the lookup throws.
      while (lines * clFGLFonts.Prop[locationFont].bh > hTime1)
      {
        locationFont = clFGLFonts.Smaller(locationFont);
      }

      // Leftover span shared as gaps: (150 - 99) / 3 = 17. Math.Max stops the division from
      // failing when every field is blank.
      int space = (hTime1 - lines * clFGLFonts.Prop[locationFont].bh) / Math.Max(1, lines);

      // Starts half a gap in, so the gaps are split around the group.
      h = hTime2 - (space / 2);


      // Lines go from PriceAndSC back to Location1. Each moves h by a fixed bh + space rather than
      // by its reported dX, so every line lands on the same grid.
      if (!String.IsNullOrEmpty(t.PriceAndSC))
      {
        sb.Append(clFGLFonts.PrintStr(t.PriceAndSC, v, h, hwLocation, clFGLFonts.Prop[locationFont].bh, locationFont, Allignment.Center,
                                      AllignmentVertical.Top, Rotation.None, out dY, out dX));
        h = h - clFGLFonts.Prop[locationFont].bh - space;
      }

      if (!String.IsNullOrEmpty(t.Location4))
      {
        sb.Append(clFGLFonts.PrintStr(t.Location4, v, h, hwLocation, clFGLFonts.Prop[locationFont].bh, locationFont, Allignment.Center,
                                      AllignmentVertical.Top, Rotation.None, out dY, out dX));
        h = h - clFGLFonts.Prop[locationFont].bh - space;
      }

      if (!String.IsNullOrEmpty(t.Location3))
      {
        sb.Append(clFGLFonts.PrintStr(t.Location3, v, h, hwLocation, clFGLFonts.Prop[locationFont].bh, locationFont, Allignment.Center,
                                      AllignmentVertical.Top, Rotation.None, out dY, out dX));
        h = h - clFGLFonts.Prop[locationFont].bh - space;
      }

      if (!String.IsNullOrEmpty(t.Location2))
      {
        sb.Append(clFGLFonts.PrintStr(t.Location2, v, h, hwLocation, clFGLFonts.Prop[locationFont].bh, locationFont, Allignment.Center,
                                      AllignmentVertical.Top, Rotation.None, out dY, out dX));
        h = h - clFGLFonts.Prop[locationFont].bh - space;
      }

      if (!String.IsNullOrEmpty(t.Location1))
      {
        sb.Append(clFGLFonts.PrintStr(t.Location1, v, h, hwLocation, clFGLFonts.Prop[locationFont].bh, locationFont, Allignment.Center,
                                          AllignmentVertical.Top, Rotation.None, out dY, out dX));
        h = h - clFGLFonts.Prop[locationFont].bh - space;
      }

      h = hTime - 20;
      // Budget for the title lines; a printed serial number takes another 10 from it.
      int hTicketNo = h - 5;

      v = vBarcode;

      if (t.SerialNumber != 0)
      {
        // Placed at a fixed y of Default.bh - 3 = 30, apart from the running h.
        sb.Append(clFGLFonts.PrintStr("NO. " + t.SerialNumber, v, clFGLFonts.Prop[TPFGLFont.Default].bh - 3,
                                      hwAddress, (int)(wFactor * clFGLFonts.Prop[TPFGLFont.Default].bh), TPFGLFont.Default, Allignment.Left, AllignmentVertical.Top, Rotation.None, out dY, out dX));
        hTicketNo -= 10;
      }

      // At least one of Title and Title2 must be non-blank: with both blank lines2 is 0 and the
      // divisions below throw.
      int lines2 = (String.IsNullOrWhiteSpace(t.Title) ? 0 : 1) + (String.IsNullOrWhiteSpace(t.Title2) ? 0 : 1);

      TPFGLFont tFont = TPFGLFont.Orator;
      // Its returned string is discarded. The call only finds the font PrintStr settles on for
      // Title within an equal share of hTicketNo. If Title is blank, tFont stays Orator.
      clFGLFonts.PrintStr(t.Title, v, h, hwAddress, hTicketNo / lines2, TPFGLFont.Orator, Allignment.Center,
                                      AllignmentVertical.Center, Rotation.Left, out dY, out dX, 1, out tFont);

      // Gap per title line: hTicketNo = 300 with two Large lines (bh 56) gives (300 - 112) / 2 =
      // 94, and h starts 47 in.
      int spc = (hTicketNo - clFGLFonts.Prop[tFont].bh * lines2) / lines2;

      h -= (spc / 2);

      // Title2 is placed before Title, each moving h by bh + spc.
      if (!String.IsNullOrEmpty(t.Title2))
      {
        sb.Append(clFGLFonts.PrintStr(t.Title2, v, h, hwAddress, clFGLFonts.Prop[tFont].bh, tFont, Allignment.Center,
                                      AllignmentVertical.Center, Rotation.None, out dY, out dX));
        h = h - clFGLFonts.Prop[tFont].bh - spc;
      }

      if (!String.IsNullOrEmpty(t.Title))
      {
        sb.Append(clFGLFonts.PrintStr(t.Title, v, h, hwAddress, clFGLFonts.Prop[tFont].bh, tFont, Allignment.Center,
                                      AllignmentVertical.Center, Rotation.None, out dY, out dX));
        h = h - clFGLFonts.Prop[tFont].bh - spc;
      }

      #region Stub
      if (settings.hasStub)
      {
        // The stub is drawn at the start when it comes first, otherwise just past the body's 4 *
        // (dpi + 8) length.
        v = 35 + (settings.stubFirst ? 0 : 4 * (settings.dpi + LinesSpace));
        h = 10;
        if (t.SerialNumber != 0)
        {
          sb.Append(clFGLFonts.PrintStr("NO." + t.SerialNumber, v, h, hw - 20,
                                        clFGLFonts.Prop[TPFGLFont.Small].bh, TPFGLFont.Small, Allignment.Left, AllignmentVertical.Bottom, Rotation.Left, out dY, out dX));
          v += dY;
        }

        // Large when the stub shows one title, Default when it must fit two.
        TPFGLFont f2 = (string.IsNullOrWhiteSpace(t.Title2)? TPFGLFont.Large : TPFGLFont.Default);

        sb.AppendFormat("{0}", clFGLFonts.PrintStr(t.Title, v, h, hw - 20,
                                      clFGLFonts.Prop[f2].bh, f2, Allignment.Left, AllignmentVertical.Center, Rotation.Left, out dY, out dX));
        v += dY;

        sb.AppendFormat("{0}", clFGLFonts.PrintStr(t.Title2, v, h, hw - 20,
                                      clFGLFonts.Prop[f2].bh, f2, Allignment.Left, AllignmentVertical.Center, Rotation.Left, out dY, out dX));
        v += dY;
        v += 5;

        vAddress = v;

        // Stub date column: 180 at 300 dpi, 120 at 200 dpi.
        hh = (int)(180 * wFactor);

        sb.Append(clFGLFonts.PrintStr(t.dayOfWeek + ", " + t.Month, v, h, hh, (int)(wFactor * clFGLFonts.Prop[TPFGLFont.Default].bh), TPFGLFont.Default, Allignment.Left, AllignmentVertical.Center, Rotation.Left, out dY, out dX, 1, true));
        v += dY;

        int vDate = v;

        v += 5;

        sb.Append(clFGLFonts.PrintStr(t.Day, v, h, hh, (int)(wFactor * clFGLFonts.Prop[TPFGLFont.Large].bh), TPFGLFont.Large, Allignment.Left, AllignmentVertical.Center, Rotation.Left, out dY, out dX));
        v += dY;
        sb.Append(clFGLFonts.PrintStr(t.Year, v, h, hh, (int)(wFactor * clFGLFonts.Prop[TPFGLFont.Default].bh), TPFGLFont.Default, Allignment.Left, AllignmentVertical.Center, Rotation.Left, out dY, out dX));
        v += dY + 5;

        // The box spans from vDate to the end of Year, framing day and year.
        sb.Append(clFGLFonts.printBox(vDate, h, v - vDate, hh, 1));
        sb.Append(clFGLFonts.PrintStr(t.Time, v, h, hh, (int)(wFactor * clFGLFonts.Prop[TPFGLFont.Default].bh), TPFGLFont.Default, Allignment.Left, AllignmentVertical.Center, Rotation.Left, out dY, out dX, 1, true));
        v += dY;

        // Location lines restart beside the date column. At 300 dpi h = 200 and hwLocation = 566 -
        // 200 - 10 = 356.
        v = vAddress;
        h = hh + 20;
        hwLocation = hw - h - 10;

        if (!String.IsNullOrEmpty(t.Location1))
        {
          sb.AppendFormat("{0}", clFGLFonts.PrintStr(t.Location1, v, h, hwLocation, clFGLFonts.Prop[TPFGLFont.Default].bh, TPFGLFont.Default, Allignment.Left, AllignmentVertical.Center, Rotation.Left, out dY, out dX));
          v += dY;
        }

        if (!String.IsNullOrEmpty(t.Location2))
        {
          sb.AppendFormat("{0}", clFGLFonts.PrintStr(t.Location2, v, h, hwLocation, clFGLFonts.Prop[TPFGLFont.Default].bh, TPFGLFont.Default, Allignment.Left, AllignmentVertical.Center, Rotation.Left, out dY, out dX)); 
          v += dY;
        }

        if (!String.IsNullOrEmpty(t.Location3))
        {
          sb.AppendFormat("{0}", clFGLFonts.PrintStr(t.Location3, v, h, hwLocation, clFGLFonts.Prop[TPFGLFont.Default].bh, TPFGLFont.Default, Allignment.Left, AllignmentVertical.Center, Rotation.Left, out dY, out dX));
          v += dY;
        }

        if (!String.IsNullOrEmpty(t.Location4))
        {
          sb.AppendFormat("{0}", clFGLFonts.PrintStr(t.Location4, v, h, hwLocation, clFGLFonts.Prop[TPFGLFont.Default].bh, TPFGLFont.Default, Allignment.Left, AllignmentVertical.Center, Rotation.Left, out dY, out dX));
          v += dY;
        }

        if (!String.IsNullOrEmpty(t.PriceAndSC))
        {
          sb.AppendFormat("{0}", clFGLFonts.PrintStr(t.PriceAndSC, v, h, hwLocation, clFGLFonts.Prop[TPFGLFont.Default].bh, TPFGLFont.Default, Allignment.Left, AllignmentVertical.Center, Rotation.Left, out dY, out dX));
          v += dY;
        }

        // Stub barcode at 5.5 * (dpi + 8) - 10 along v: 1684 at 300 dpi.
        if (t.Barcode > 0)
          sb.AppendFormat("<RC{0},{1}><X{3}><BI><OL9>^{2}^", 20, 5.5 * (settings.dpi + LinesSpace) - 10, t.Barcode, (int)(4 * wFactor));
      }
      #endregion

      // Ends the ticket; nothing may be appended for it after this.
      sb.Append("<p>");    
    }

    /// <summary>
    /// Wide-paper layout. Fields stack along v, mostly rotated Left: header text, serial number,
    /// titles, a boxed date column beside location lines and a QR code, then notes, venue, address
    /// and an optional linear barcode. Sizes are fixed and not scaled by dpi.
    /// </summary>
    public static void PrintVertical(clPrintableTicket t, StringBuilder sb, clBoxOfficeSettings settings)
    {
      clHelper.Instance.DPI = settings.dpi;
      int LinesSpace = 8;

      clHelper.Instance.StubFirst = settings.hasStub && settings.stubFirst;

      Char c = '\x1c';

      sb.AppendFormat("<n><DA>{0}", c);

      const int top = 25;

      int v = top + (settings.stubFirst && settings.hasStub ? 4 * settings.dpi : 0);

      int h = 10;
      int dX, dY;
      // Unlike PrintTicket, the margin is a fixed 130 with no dpi scaling.
      int vm = (t.Barcode > 0 ? 130 : 0);
      int vh = (t.Barcode > 0 ? (int)(100 * clHelper.Instance.DPIMultiplier) : 0);
      // Width margin is 50: 4-unit paper at 300 dpi gives 1200 - 50 = 1150.
      int hw = (int)(settings.paperWidth * settings.dpi) - 50;
      int vMax = (4 * (settings.dpi + LinesSpace));

      sb.Append(clFGLFonts.PrintStr(t.CompanyName, v, 10, hw, clFGLFonts.Prop[TPFGLFont.Large].bh, TPFGLFont.Large, Allignment.Center, AllignmentVertical.Center, Rotation.Left, out dY, out dX, 1, true));
      v += dY;

      sb.Append(clFGLFonts.PrintStr(t.Website, v, h, hw, clFGLFonts.Prop[TPFGLFont.Large].bh, TPFGLFont.Large, Allignment.Center, AllignmentVertical.Center, Rotation.Left, out dY, out dX));
      v += dY + 5;

      if (t.SerialNumber != 0)
      {
        sb.Append(clFGLFonts.PrintStr("NO. " + t.SerialNumber, v, h, hw, clFGLFonts.Prop[TPFGLFont.Default].bh, TPFGLFont.Default, Allignment.Left, AllignmentVertical.Bottom, Rotation.Left, out dY, out dX));
        v += dY;
      }

      TPFGLFont tFont = TPFGLFont.Orator;
      if (!String.IsNullOrEmpty(t.Title))
      {
        // Passing tFont as the out argument lets Title2 below reuse whatever font Title shrank to,
        // so both titles match.
        sb.Append(clFGLFonts.PrintStr(t.Title, v, h, hw, clFGLFonts.Prop[tFont].bh, tFont, Allignment.Center,
                                      AllignmentVertical.Center, Rotation.Left, out dY, out dX, 1, out tFont));
        v += dY;
      }

      if (!String.IsNullOrEmpty(t.Title2))
      {
        sb.Append(clFGLFonts.PrintStr(t.Title2, v, h, hw, clFGLFonts.Prop[tFont].bh, tFont, Allignment.Center,
                                      AllignmentVertical.Center, Rotation.Left, out dY, out dX));
        v += dY;
      }

      v += 20;
      // hDate is where the date column starts along v; the location lines and the QR code are
      // aligned to it.
      int hDate = v;
      int hh = 210;
      sb.Append(clFGLFonts.PrintStr(t.dayOfWeek + ", " + t.Month, v, h, hh, clFGLFonts.Prop[TPFGLFont.Large].bh, TPFGLFont.Large, Allignment.Left, AllignmentVertical.Center, Rotation.Left, out dY, out dX, 1, true));
      v += dY;
      int vDate = v;
      v += 5;
      sb.Append(clFGLFonts.PrintStr(t.Day, v, h, hh, clFGLFonts.Prop[TPFGLFont.Orator].bh, TPFGLFont.Orator, Allignment.Left, AllignmentVertical.Center, Rotation.Left, out dY, out dX));
      v += dY;
      sb.Append(clFGLFonts.PrintStr(t.Year, v, h, hh, clFGLFonts.Prop[TPFGLFont.Default].bh, TPFGLFont.Default, Allignment.Left, AllignmentVertical.Center, Rotation.Left, out dY, out dX));
      v += dY + 5;

      sb.Append(clFGLFonts.printBox(vDate, h, v - vDate, hh, 1));
      sb.Append(clFGLFonts.PrintStr(t.Time, v, h, hh, clFGLFonts.Prop[TPFGLFont.Large].bh, TPFGLFont.Large, Allignment.Left, AllignmentVertical.Center, Rotation.Left, out dY, out dX, 1, true));
      v += dY;

      // Length of the whole date column, used as the height budget for the location lines.
      int hLocation = v - hDate;
      v = hDate;

      h = hh + 20;

      // Room between the date column (h = 230) and the QR code: 1150 - 230 - 10 - 0 - 20 = 890
      // with no barcode.
      int hwLocation = hw - h - 10 - vh - 20;

      int lines = (String.IsNullOrWhiteSpace(t.Location1) ? 0 : 1) +
                  (String.IsNullOrWhiteSpace(t.Location2) ? 0 : 1) +
                  (String.IsNullOrWhiteSpace(t.Location3) ? 0 : 1) +
                  (String.IsNullOrWhiteSpace(t.Location4) ? 0 : 1) +
                  (String.IsNullOrWhiteSpace(t.PriceAndSC) ? 0 : 1);

      TPFGLFont locationFont = TPFGLFont.Large;

      // Same shrink rule as PrintTicket. If even Font1 fails, the None lookup in Prop throws.
      while (lines * clFGLFonts.Prop[locationFont].bh > hLocation)
      {
        locationFont = clFGLFonts.Smaller(locationFont);
      }

      int space = (hLocation - lines * clFGLFonts.Prop[locationFont].bh) / Math.Max(1, lines);

      // Here the order runs Location1 to PriceAndSC, moving v by bh + space each time.
      if (!String.IsNullOrEmpty(t.Location1))
      {
        sb.AppendFormat("{0}", clFGLFonts.PrintStr(t.Location1, v, h, hwLocation, clFGLFonts.Prop[locationFont].bh, locationFont, Allignment.Left, AllignmentVertical.Center, Rotation.Left, out dY, out dX));
        v += clFGLFonts.Prop[locationFont].bh + space;
      }

      if (!String.IsNullOrEmpty(t.Location2))
      {
        sb.AppendFormat("{0}", clFGLFonts.PrintStr(t.Location2, v, h, hwLocation, clFGLFonts.Prop[locationFont].bh, locationFont, Allignment.Left, AllignmentVertical.Center, Rotation.Left, out dY, out dX));
        v += clFGLFonts.Prop[locationFont].bh + space;
      }

      if (!String.IsNullOrEmpty(t.Location3))
      {
        sb.AppendFormat("{0}", clFGLFonts.PrintStr(t.Location3, v, h, hwLocation, clFGLFonts.Prop[locationFont].bh, locationFont, Allignment.Left, AllignmentVertical.Center, Rotation.Left, out dY, out dX));
        v += clFGLFonts.Prop[locationFont].bh + space;
      }

      if (!String.IsNullOrEmpty(t.Location4))
      {
        sb.AppendFormat("{0}", clFGLFonts.PrintStr(t.Location4, v, h, hwLocation, clFGLFonts.Prop[locationFont].bh, locationFont, Allignment.Left, AllignmentVertical.Center, Rotation.Left, out dY, out dX));
        v += clFGLFonts.Prop[locationFont].bh + space;
      }

      if (!String.IsNullOrEmpty(t.PriceAndSC))
      {
        sb.AppendFormat("{0}", clFGLFonts.PrintStr(t.PriceAndSC, v, h, hwLocation, clFGLFonts.Prop[locationFont].bh, locationFont, Allignment.Left, AllignmentVertical.Center, Rotation.Left, out dY, out dX));
        v += clFGLFonts.Prop[locationFont].bh + space;
      }

      if (t.Barcode > 0)
      {
        // Placed 10 + vh past the location column and centred on the date column's length;
        // Math.Max stops it from starting before hDate.
        sb.AppendFormat("<QRV2><RC{0},{1}><QR6>{{{2}}}", h + hwLocation + 10 + vh, hDate + Math.Max(0, (hLocation - vh) / 2),
                        t.Barcode);
      } 
     
      // Resumes 10 past the date column, whatever the location lines used.
      v = hDate + hLocation + 10;
      
      sb.Append(clFGLFonts.PrintStr(t.Notes, v, 10, hw, clFGLFonts.Prop[TPFGLFont.Default].bh, TPFGLFont.Default, Allignment.Center, AllignmentVertical.Center, Rotation.Left, out dY, out dX));
      v += dY;

      sb.Append(clFGLFonts.PrintStr(t.Venue, v, 10, hw, clFGLFonts.Prop[TPFGLFont.Default].bh, TPFGLFont.Default, Allignment.Center, AllignmentVertical.Center, Rotation.Left, out dY, out dX));
      v += dY;

      sb.Append(clFGLFonts.PrintStr(t.Address, v, 10, hw, clFGLFonts.Prop[TPFGLFont.Default].bh, TPFGLFont.Default, Allignment.Center, AllignmentVertical.Center, Rotation.Left, out dY, out dX));
      v += dY;

      if (t.Barcode > 0)
        sb.AppendFormat("<RC{0},{1}><X{3}><BI><OL9>^{2}^", 20, v += vm, t.Barcode, 4);

      sb.Append("<p>");    
    }
  }

  /// <summary>
  /// Static font helpers and the shared size table. Instances only carry one font's sizes.
  /// </summary>
  public class clFGLFonts
  {
    /// <summary>
    /// bw and bh are read as per-character width and line height by MeasureStr and both layouts;
    /// the two-argument constructor copies w and h into them.
    /// </summary>
    public int w;
    public int h;
    public int bw;
    public int bh;

    /// <summary>
    /// Shrink chain used by the fitting loops. From Orator it runs Large, Default, Small, Font2,
    /// Font1, then None. Script and None have no case and throw.
    /// </summary>
    public static TPFGLFont Smaller(TPFGLFont f)
    {
      switch (f)
      {
        case TPFGLFont.Font1:
          return TPFGLFont.None;
        case TPFGLFont.Font2:
          return TPFGLFont.Font1;
        case TPFGLFont.Default:
          return TPFGLFont.Small;
        case TPFGLFont.Font4:
          return TPFGLFont.Font1;
        case TPFGLFont.Large:
          return TPFGLFont.Default;
        case TPFGLFont.Font7:
          return TPFGLFont.Small;
        case TPFGLFont.Courier:
          return TPFGLFont.Default;
        case TPFGLFont.Small:
          return TPFGLFont.Font2;
        case TPFGLFont.Prestige:
          return TPFGLFont.Default;
        case TPFGLFont.Orator:
          return TPFGLFont.Large;
        case TPFGLFont.CourierWide:
          return TPFGLFont.Courier;
      }
      throw new Exception("Invalid Font");
    }

    public clFGLFonts(int w, int h) : this(w, h, w, h) { }
    public clFGLFonts(int w, int h, int bw, int bh)
    {
      this.w = w;
      this.h = h;
      this.bw = bw;
      this.bh = bh;
    }

    /// <summary>
    /// Width is character count times bw, with no per-glyph widths: "NO. 12" in Default gives 6 *
    /// 20 = 120 by 33.
    /// </summary>
    public static void MeasureStr(string s, TPFGLFont font, out int w, out int h)
    {
      if (font == TPFGLFont.None)
        throw new Exception("None is not a valid font in MeasureStr");
      w = s.Length * Prop[font].bw;
      h = Prop[font].bh;
    }

    /// <summary>
    /// Overload for callers that do not need the chosen font.
    /// </summary>
    public static string PrintStr(string s, int x, int y, int maxL, int maxH, TPFGLFont font, Allignment hAlign,
                                  AllignmentVertical vAlign, Rotation rotation, out int deltaX, out int deltaY, int maxRatio = 1, bool inverse = false)
    {
      TPFGLFont t;
      return PrintStr(s, x, y, maxL, maxH, font, hAlign, vAlign, rotation, out deltaX, out deltaY, maxRatio, out t, inverse);
    }

    /// <summary>
    /// Fits s in a maxL-by-maxH box, first by shrinking the font and then by cutting characters off
    /// the end. It returns the positioning and text commands. deltaX and deltaY report how far a
    /// caller should advance, and usedFont reports the final font.
    /// </summary>
    public static string PrintStr(string s, int x, int y, int maxL, int maxH, TPFGLFont font, Allignment hAlign, 
      AllignmentVertical vAlign, Rotation rotation, out int deltaX, out int deltaY, int maxRatio, out TPFGLFont usedFont, bool inverse = false)
    {
      usedFont = font;

      // Blank text prints nothing and reports zero movement, so callers skip it without extra
      // checks.
      if (s == null || s.Trim() == "")
      {
        deltaX = 0;
        deltaY = 0;
        return "";
      }
      int w, h;
      int v = 0, vv = 0;
      int hh = x, hw = y;
      int HW = 1, hw2 = 1;

      MeasureStr(s, font, out w, out h);
      // Shrinking stops at Smallest, so this loop never reaches None.
      while ((w > maxL || h > maxH) && font != Smallest)
      {
        font = Smaller(font);
        MeasureStr(s, font, out w, out h);
      }
      // If the smallest font is still too long, characters are removed from the end until it fits.
      while (w > maxL && s.Length > 0)
      {
        s = s.Substring(0, s.Length - 1);
        MeasureStr(s, font, out w, out h);
      }

      // Integer magnification capped by maxRatio. With maxRatio 2, maxL 200 and w 60, 200 / 60 =
      // 3, so HW = 2.
      HW = Math.Min(maxRatio, maxL / w);
      hw2 = Math.Min(maxRatio, maxH / h);

      // For rotated text, the string's length lies along the vertical axis, so maxL and maxH swap
      // roles below.
      bool horizontal = rotation == Rotation.Left || rotation == Rotation.Right;
      int freeSpaceV = (horizontal ? HW * w : hw2 * h);
      int maxHVertical = horizontal ? maxL : maxH;

      // Example: "ABC" in Default rotated Left with maxL 200 centres at y + (200 - 60) / 2 = y +
      // 70, then moves 60 to the text's far end, y + 130, with deltaY = 60.
      vv = y + (vAlign == AllignmentVertical.Top ? 0 : (vAlign == AllignmentVertical.Bottom ? maxHVertical - freeSpaceV : (maxHVertical - freeSpaceV) / 2));
      if ((rotation) == Rotation.Left)
        vv += freeSpaceV;

      // Centred text reports only its own extent. Top or Bottom reports the whole span in that
      // direction (maxH, or maxL for rotated text), so a caller advancing by it moves a full slot.
      deltaY = (vAlign == AllignmentVertical.Center ? freeSpaceV : maxHVertical);

      int freeSpaceH = (!horizontal ? HW * w : hw2 * h);
      int maxHHorizontal = !horizontal ? maxL : maxH;

      v = x + (hAlign == Allignment.Left ? 0 : (hAlign == Allignment.Right ? maxHHorizontal - freeSpaceH : (maxHHorizontal - freeSpaceH) / 2));

      // Upside-down text is anchored at its far edge, so both the text start and the inverse box
      // start shift by its extent.
      if ((rotation) == Rotation.Upside)
      {
        v += freeSpaceH;
        hh += freeSpaceH;
      }

      // The same rule applies across: centred text gives its used extent, while Left or Right
      // gives the full span (maxL, or maxH for rotated text).
      deltaX = (hAlign == Allignment.Center ? freeSpaceH : maxHHorizontal);
      usedFont = font;

      // Unrotated or upside text is pulled back by its own height, so the anchor ends up at the
      // opposite corner from the rotated case.
      if (!horizontal)
      {
        vv -= deltaY;
        hw -= deltaY;
      }

      string inverseStart = "";
      string inverseEnd = "";

      // Inverse text is wrapped in a filled block sized to the whole box, not just the text. <DI>
      // closes it after the string.
      if (inverse)
      {
        inverseStart = String.Format("<RC{0},{1}><LT{2}><VX{3}><EI>", hw, hh, horizontal ? maxH : maxL, horizontal ? maxL : maxH);
        inverseEnd = "<DI>";
      }

      // Rotation maps Left to RL, None to NR, Right to RR, and anything else to RU.
      return String.Format("{7}<{6}><RC{0},{1}><F{2}><HW{3},{4}>{5}{8}", vv, v, (int)font, hw2, HW, s,
                           (rotation == Rotation.Left ? "RL" :
                            (rotation == Rotation.None ? "NR" : (rotation == Rotation.Right ? "RR" : "RU"))),inverseStart,inverseEnd);
    }

    /// <summary>
    /// Takes (x, y) but writes y first, as PrintStr does. A lineWidth of 0 uses half the smaller
    /// side, rounded up: w = 10 and h = 7 give 4.
    /// </summary>
    public static string printBox(int x, int y, int w, int h, int lineWidth)
    {
      return String.Format("<RC{0},{1}><LT{2}><BX{3},{4}>", y, x, lineWidth == 0 ? Math.Ceiling(Math.Min(w, h)/2.0) : lineWidth, h, w);
    }


    /// <summary>
    /// Floor of PrintStr's shrink loop.
    /// </summary>
    public static TPFGLFont Smallest = TPFGLFont.Font1;
    /// <summary>
    /// Keyed by font; None and any font missing here throw on lookup.
    /// </summary>
    public static Dictionary<TPFGLFont, clFGLFonts> Prop = new Dictionary<TPFGLFont, clFGLFonts>
                                                             {
                                                               {TPFGLFont.Font1, new clFGLFonts(5, 7, 7, 8)},
                                                               {TPFGLFont.Font2, new clFGLFonts(8, 16, 10, 18)},
                                                               {TPFGLFont.Default, new clFGLFonts(17, 31, 20, 33)},
                                                               {TPFGLFont.Font4, new clFGLFonts(5, 9, 7, 11)},
                                                               {TPFGLFont.Large, new clFGLFonts(30, 52, 34, 56)},
                                                               {TPFGLFont.Font7, new clFGLFonts(15, 29, 20, 31)},
                                                               {TPFGLFont.Courier, new clFGLFonts(20, 33, 20, 40)},
                                                               {TPFGLFont.Small, new clFGLFonts(13, 20, 13, 22)},
                                                               {TPFGLFont.Prestige, new clFGLFonts(25, 41, 28, 41)},
                                                               {TPFGLFont.Script, new clFGLFonts(25, 49, 26, 49)},
                                                               {TPFGLFont.Orator, new clFGLFonts(46, 80, 47, 80)},
                                                               {TPFGLFont.CourierWide, new clFGLFonts(20, 40, 20, 42)},
                                                             };
  }
}
