/*
 * Estimates text sizes for printer fonts and builds ZPL commands that place text and boxes on a
 * label. Prop gives each font the width and height written into the font command (w, h) and the
 * width and height used to measure text (bw, bh). PrintStr measures a string and steps down
 * through Smaller until it fits its box. If the text still does not fit, PrintStr cuts characters
 * off the end. It then aligns the text for the given rotation, returns the field command, and
 * reports the far-edge offsets and the font actually used.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TicketPrinter
{
	public class clZPLFonts
	{
		public double w;
		public double h;
        public double bw;
        public double bh;
        public bool scalable;
        
		/// <summary>
		/// The scalable fonts P to V have both widths divided by 2.82 in the constructor, so P
		/// measures 23 / 2.82, about 8.16 dots per character, while heights stay as listed.
		/// </summary>
		public static Dictionary<TPZPLFont, clZPLFonts> Prop = new Dictionary<TPZPLFont, clZPLFonts>()
		{
			{TPZPLFont.A, new clZPLFonts(5, 9, 6, 9, false)}, 
			{TPZPLFont.B, new clZPLFonts(7, 11, 9, 11)}, 
			{TPZPLFont.C, new clZPLFonts(10, 18, 12, 18)}, 
			{TPZPLFont.D, new clZPLFonts(10, 18, 12, 18)}, 
			{TPZPLFont.E, new clZPLFonts(15, 28, 20, 28)}, 
			{TPZPLFont.F, new clZPLFonts(13, 26, 16, 26)}, 
			{TPZPLFont.G, new clZPLFonts(40, 60, 48, 60)}, 
			{TPZPLFont.H, new clZPLFonts(13, 21, 19, 21)}, 
			{TPZPLFont.O, new clZPLFonts(12, 15, 15, 15)}, 
            {TPZPLFont.P, new clZPLFonts(18 , 20, 23, 20, true)},
            {TPZPLFont.Q, new clZPLFonts(24 , 28, 31, 28, true)},
            {TPZPLFont.R, new clZPLFonts(31 , 35, 39, 35, true)},
            {TPZPLFont.S, new clZPLFonts(35 , 40, 43, 40, true)},
            {TPZPLFont.T, new clZPLFonts(42 , 48, 50, 48, true)},
            {TPZPLFont.U, new clZPLFonts(53 , 59, 63, 59, true)},
            {TPZPLFont.V, new clZPLFonts(71 , 80, 80, 80, true)},
		 };

        public static TPZPLFont Smallest = TPZPLFont.P;

        /// <summary>
        /// Fixed fonts step down in chains such as G, E, H, F, D, A, and the scalable ones step
        /// from V down to P. None ends a chain, and a font missing from the switch throws.
        /// </summary>
        public static TPZPLFont Smaller(TPZPLFont f)
        {
            switch (f)
            {
                case TPZPLFont.A: return TPZPLFont.None;
                case TPZPLFont.B: return TPZPLFont.A;
                case TPZPLFont.C: return TPZPLFont.A;
                case TPZPLFont.D: return TPZPLFont.A;
                case TPZPLFont.E: return TPZPLFont.H;
                case TPZPLFont.F: return TPZPLFont.D;
                case TPZPLFont.G: return TPZPLFont.E;
                case TPZPLFont.H: return TPZPLFont.F;
                case TPZPLFont.O: return TPZPLFont.None;

                case TPZPLFont.V: return TPZPLFont.U;
                case TPZPLFont.U: return TPZPLFont.T;
                case TPZPLFont.T: return TPZPLFont.S;
                case TPZPLFont.S: return TPZPLFont.R;
                case TPZPLFont.R: return TPZPLFont.Q;
                case TPZPLFont.Q: return TPZPLFont.P;
                case TPZPLFont.P: return TPZPLFont.None;

                default: throw new Exception("Invalid Font");
            }
        }


		/// <summary>
		/// With only two sizes given, the measuring sizes equal the printed ones.
		/// </summary>
		public clZPLFonts (int w, int h) : this(w, h, w, h) { }
		public clZPLFonts (int w, int h, int bw, int bh, bool scalable = false)	
		{
            double scalableRatio = scalable ? 2.82 : 1.0;
			this.w = w / scalableRatio;
			this.h = h;
			this.bw = bw / scalableRatio;
			this.bh = bh;
            this.scalable = scalable;
		}


        public static void MeasureStr(string s, TPZPLFont font, out int w, out int h)
        {
            if (font == TPZPLFont.None)
                throw new Exception("None is not a valid font in MeasureStr");

            // "Hello" in font B measures 5 × 9 = 45 dots; its one capital in five letters adds 45
            // / 30 = 1.5, giving 46, and the height is 11.
            w = (int)(s.Length * Prop[font].bw);
            int capitals = s.Where(c => Char.IsUpper(c)).Count();
            // Widens the estimate by one sixth times the share of capital letters, so an
            // all-capitals string measures 7/6 of the base width. An empty string keeps width 0.
            if (s.Length > 0) w = (int)(w + capitals * 1.0 / s.Length / 6.0 * w);
            h = (int)Prop[font].bh;

        }


        /// <summary>
        /// maxL is the room along the text and maxH the room across it, so with Left or Right
        /// rotation horizontal alignment uses maxH and vertical alignment uses maxL. deltaX and
        /// deltaY give the distance from (x, y) to the far corner of the placed text. Blank or null
        /// text returns an empty command with zero deltas and the requested font.
        /// </summary>
        public static string PrintStr(string s, int x, int y, int maxL, double maxH, TPZPLFont font, Allignment hAlign, AllignmentVertical vAlign, Rotation rotation, out int deltaX, out int deltaY, int fontWMultiplier, int fontHMultiplier, out TPZPLFont usedFont, bool inverse = false)
		{

            usedFont = font;

            if (s == null || s.Trim() == "")
            {
                deltaX = 0;
                deltaY = 0;
                return "";
            }

			int l, h;
            int xx = 0;
            int yy = 0;
            int hM = fontWMultiplier;
            int vM = fontHMultiplier;

            // The printed font is multiplied, so its measured size is too.
            MeasureStr(s, font, out l, out h);
            h *= fontHMultiplier;
            l *= fontWMultiplier;

            // Shrinking stops at the last font of the chain so Smaller never returns None into
            // MeasureStr.
            while ((l > maxL || h > maxH) && Smaller(font) != TPZPLFont.None)
            {
                font = Smaller(font);
                MeasureStr(s, font, out l, out h);
                h *= fontHMultiplier;
                l *= fontWMultiplier;
            }

            // If even the last font of the chain is too wide, characters are dropped from the end
            // one at a time until the text fits; height is not rechecked here.
            while (l > maxL && s.Length > 0)
            {
                s = s.Substring(0, s.Length - 1);
                MeasureStr(s, font, out l, out h);
                h *= fontHMultiplier;
                l *= fontWMultiplier;

            }


            // Turned text runs down the label, so its measured height becomes its width on the
            // label. For example, centered text with maxL 300 and a measured length of 200 starts
            // 50 dots from the edge of the box.
            if (rotation == Rotation.Left || rotation == Rotation.Right)
            {
                xx = x + (hAlign == Allignment.Right ? (int)(maxH - h) : (hAlign == Allignment.Left ? 0 : (int)((maxH - h) / 2.0)));
                yy = y + (vAlign == AllignmentVertical.Bottom ? maxL - l : (vAlign == AllignmentVertical.Top ? 0 : (maxL - l) / 2));
                deltaX = xx + h - x;
                deltaY = yy + l - y;
            }
			else
            {
				xx = x + (hAlign == Allignment.Right ? maxL - l : (hAlign == Allignment.Left ? 0 : (maxL - l) / 2));
				yy = y + (vAlign == AllignmentVertical.Bottom ? (int)(maxH - h) : (vAlign == AllignmentVertical.Top ? 0 : (int)((maxH - h) / 2.0)));
                deltaX = xx + l - x;
                deltaY = yy + h - y;
            }

			usedFont = font;

            
			string fmt1 = "";

			if (inverse)
			{
				// The box spans the whole field area at (x, y), not just the text, with width and
				// height swapped for Left and Right rotation and a line one dot thinner than the
				// shorter side.
				fmt1 = "^FO" + x + "," + y + "^GB" + (rotation == Rotation.Left || rotation == Rotation.Right ? maxH : maxL) + "," + (rotation == Rotation.Left || rotation == Rotation.Right ? maxL : maxH) + "," + (Math.Min(maxL, maxH) - 1) + "^FS";
			}


            // Sizes are written with a point whatever the machine's culture, as the printer reads them.
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "^LRY{0}^FO{1},{2}^A{3}{4},{5},{6}^FH_^FD{7}^FS", fmt1, xx, yy, font, rotation == Rotation.None ? "N" : (rotation == Rotation.Right ? "B" : (rotation == Rotation.Left ? "R" : "I")), Prop[font].h * vM, Prop[font].w * hM, EscapeFieldData(s));

        }

        private static string EscapeFieldData(string s)
        {
            // With ^FH_ in the command an underscore starts a hex escape, so underscores are
            // replaced first; doing it later would also change the _5E and _7E already written.
            return s.Replace("_", "_5F").Replace("^", "_5E").Replace("~", "_7E");
        }

       
        public static string printBox(int x, int y, int w, int h, int lineWidth)
        {
            // A lineWidth of 0 gives a line one less than the shorter side, so printBox(10, 10,
            // 100, 40, 0) uses thickness 39; sizes are written as given, unscaled.
            return string.Format("^LRY^FO{0},{1}^GB{2},{3},{4}^FS", x, y, w, h, lineWidth == 0 ?  Math.Min(w, h) - 1 : lineWidth);
        }
    
    }

}
