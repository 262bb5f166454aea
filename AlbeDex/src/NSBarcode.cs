using System.Drawing;

namespace AlbeDex
{
    /// <summary>
    /// A barcode drawn with a barcode font.
    /// </summary>
    public class NSBarcode
    {
        public Font BarcodeFont;
        public Font TextFont;
        public int Height;

        public NSBarcode(Font barcodeFont, Font textFont, int height)
        {
            BarcodeFont = barcodeFont;
            TextFont = textFont;
            Height = height;
        }
    }

    /// <summary>
    /// A Code 39 barcode.
    /// </summary>
    public class NSBarcode39 : NSBarcode
    {
        public NSBarcode39(Font barcodeFont, Font textFont, int height) : base(barcodeFont, textFont, height)
        {
        }
    }
}
