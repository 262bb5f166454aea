/*
 * Integer-backed enums choose a thermal printer type, which receipts get printed, and the paper
 * format.
 */
namespace Garbevo
{
    public enum ThermalPrinterType : int
    {
        /// <summary>
        /// The two options naming no printer model take negative values.
        /// </summary>
        NoPrinter = -1,
        UseDriver = -2,
        TicketPrinterApp = 0,
        BocaFGL = 1,
        CitizenZPL = 2
    }

    public enum ThermalPrintRecieptType : int
    {
        DontPrint = 0,
        NonDirect = 1,
        All = 2
    }

    public enum ThermalPaperType : int
    {
        Standard_2_55 = 0, 
        Continuous = 1
    }
}
