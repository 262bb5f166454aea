// Stand-in for the ThoughtWorks.QRCode package (not served here): the members that
// clIMGThermalTicket calls, with the code itself made by ZXing.Net.
using System.Collections.Generic;
using System.Drawing;
using ZXing;
using ZXing.QrCode;
using ZXing.QrCode.Internal;

namespace ThoughtWorks.QRCode.Codec
{
    public class QRCodeEncoder
    {
        // ZXing picks the data mode from the text itself.
        public enum ENCODE_MODE { ALPHA_NUMERIC }
        public enum ERROR_CORRECTION { M }

        public ENCODE_MODE QRCodeEncodeMode { get; set; }
        /// <summary>Pixels per module.</summary>
        public int QRCodeScale { get; set; } = 4;
        public int QRCodeVersion { get; set; }
        public ERROR_CORRECTION QRCodeErrorCorrect { get; set; }

        public Bitmap Encode(string content)
        {
            var hints = new Dictionary<EncodeHintType, object>
            {
                { EncodeHintType.ERROR_CORRECTION, ErrorCorrectionLevel.M },
                { EncodeHintType.MARGIN, 0 }
            };
            if (QRCodeVersion > 0) hints.Add(EncodeHintType.QR_VERSION, QRCodeVersion);
            var matrix = new QRCodeWriter().encode(content, BarcodeFormat.QR_CODE, 0, 0, hints);
            int scale = System.Math.Max(1, QRCodeScale);
            Bitmap image = new Bitmap(matrix.Width * scale, matrix.Height * scale);
            using (Graphics g = Graphics.FromImage(image))
            {
                g.Clear(Color.White);
                for (int y = 0; y < matrix.Height; y++)
                    for (int x = 0; x < matrix.Width; x++)
                        if (matrix[x, y]) g.FillRectangle(Brushes.Black, x * scale, y * scale, scale, scale);
            }
            return image;
        }
    }
}
