/*
 * Keeps one shared set of ticket layout sizes in printer dots. Widths and height are base lengths
 * times DPIMultiplier, which the DPI setter recomputes, so a DPI change rescales later reads of
 * them; the start offsets also switch on StubFirst.
 */
namespace TicketPrinter
{
	public class clHelper
	{
        public double DPIMultiplier = 1.5;
        private int dpi = 300;

        /// <summary>
        /// At 300 dpi the multiplier is 1.5 and at 200 dpi it is 1.0, so Width reads 1680 or 1120
        /// dots.
        /// </summary>
        public int DPI { get { return dpi; } set { dpi = value; DPIMultiplier = dpi * 1.5 / 300; } }
		public static clHelper Instance;
        public bool StubFirst = false;

		public int Width
		{
			get
			{
                return (int)(1120.0 * DPIMultiplier);
			}
		}

		public int WidthMain {
			get {
                return (int)((StubFirst ? 1120 : 810) * DPIMultiplier);
			}
		}

		public int WidthStub {
			get {
                return (int)(300.0 * DPIMultiplier);
			}
		}

        public int StubStart
        {
            get
            {
                return (int)(StubFirst ? 25.0 : 850.0 * DPIMultiplier);
            }
        }

        public int MainStart
        {
            get
            {
                return (int)(StubFirst ? 340.0 * DPIMultiplier : 25.0);
            }
        }

		public int Height
		{
			get
			{
                return (int)(383.0 * DPIMultiplier);
			}
		}

		private clHelper ()
		{
		}

		static clHelper ()
		{
			Instance = new clHelper();
		}
	}
}
