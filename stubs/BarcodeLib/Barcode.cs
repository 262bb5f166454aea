// Stand-in for the BarcodeLib package (not served here): the members that clIMGThermalTicket
// calls, with the bars drawn by ZXing.Net.
using System.Drawing;
using ZXing;
using ZXing.Common;
using ZXing.Rendering;

namespace BarcodeLib
{
    public enum TYPE { CODE128 }
    public enum AlignmentPositions { CENTER }
    public enum LabelPositions { BOTTOMCENTER }

    public class Barcode
    {
        public AlignmentPositions Alignment { get; set; }
        public bool IncludeLabel { get; set; }
        public RotateFlipType RotateFlipType { get; set; }
        public LabelPositions LabelPosition { get; set; }
        public string LabelAppend { get; set; }
        public Font LabelFont { get; set; }

        /// <summary>
        /// An image of width by height: the bars centred, and with IncludeLabel the data and
        /// LabelAppend under them.
        /// </summary>
        public Image Encode(TYPE type, string data, Color foreColor, Color backColor, int width, int height)
        {
            string label = data + (LabelAppend ?? "");
            Font font = LabelFont ?? new Font(FontFamily.GenericSansSerif, 8);
            int labelHeight = IncludeLabel ? font.Height : 0;
            // The type argument is ignored, so every code is CODE 128, and Alignment and
            // LabelPosition are never read, so the bars are always centred with the label below
            // them; in BarcodeLib these choose the symbology and the placement.
            BarcodeWriter writer = new BarcodeWriter
            {
                Format = BarcodeFormat.CODE_128,
                Options = new EncodingOptions { Width = width, Height = System.Math.Max(1, height - labelHeight), Margin = 0, PureBarcode = true },
                Renderer = new BitmapRenderer { Foreground = foreColor, Background = backColor }
            };
            Bitmap result = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(result))
            using (Bitmap bars = writer.Write(data))
            {
                g.Clear(backColor);
                g.DrawImageUnscaled(bars, (width - bars.Width) / 2, 0);
                if (IncludeLabel)
                    using (Brush brush = new SolidBrush(foreColor))
                    using (StringFormat format = new StringFormat { Alignment = StringAlignment.Center })
                        g.DrawString(label, font, brush, new RectangleF(0, height - labelHeight, width, labelHeight), format);
            }
            result.RotateFlip(RotateFlipType);
            return result;
        }
    }
}
