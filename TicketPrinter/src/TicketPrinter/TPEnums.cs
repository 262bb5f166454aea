namespace TicketPrinter
{
    /// <summary>
    /// Command language of the selected printer.
    /// </summary>
    public enum PrinterLanguage
    {
        FGL,
        ZPL
    }

    /// <summary>
    /// FGL fonts; each value is the font number printed as &lt;Fn&gt;. None is not printable.
    /// </summary>
    public enum TPFGLFont
    {
        None = 0,
        Font1 = 1,        // 5x7
        Font2 = 2,        // 8x16
        Default = 3,      // OCR-B 17x31
        Font4 = 4,        // OCR-A 5x9
        Large = 6,        // OCR-B 30x52
        Font7 = 7,        // OCR-A 15x29
        Courier = 8,      // 20x33
        Small = 9,        // OCR-B 13x20
        Prestige = 10,    // 25x41
        Script = 11,      // 25x49
        Orator = 12,      // 46x80
        CourierWide = 13  // Courier 20x40
    }

    /// <summary>
    /// ZPL fonts; each name is the font letter printed after ^A. None is not printable.
    /// </summary>
    public enum TPZPLFont
    {
        None, A, B, C, D, E, F, G, H, O, P, Q, R, S, T, U, V
    }

    public enum Allignment
    {
        Left,
        Center,
        Right
    }

    public enum AllignmentVertical
    {
        Top,
        Center,
        Bottom
    }

    public enum Rotation
    {
        None,
        Left,
        Right,
        Upside
    }

    /// <summary>
    /// Printer status kept in PrinterSettings.Status; Offline is Open_Printer's result 3.
    /// </summary>
    public enum PrinterStatusCode
    {
        Offline = 3
    }

    /// <summary>
    /// Control characters sent to the printer.
    /// </summary>
    public enum Ascii : byte
    {
        FF = 0x0C,
        ESC = 0x1B
    }
}
