namespace Garbevo
{
    /// <summary>
    /// Paper and resolution of the ticket being laid out; sizes are in inches.
    /// </summary>
    public class clBoxOfficeSettings
    {
        public int dpi;
        public decimal paperWidth;
        public decimal paperHeight;
        public bool hasStub;
        public bool stubFirst;
    }
}
