/*
 * Sends raw bytes to a printer through winspool and reads its replies. Open_Printer opens a write
 * handle, checks the printer's status, then opens a second handle for reading. All writes go into
 * one RAW document of one page, which stays open across keepOpen writes until End_Document ends
 * it. A background thread from start_stop_read_thread polls Read_Printer every 200 ms while
 * PrinterSettings.checking_for_data is set and hands each reply to the form. Close_Printer stops
 * that thread and releases both handles, which live in static fields shared by the whole process.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace TicketPrinter
{
    /// <summary>
    /// Raw (unformatted) access to a printer through its Windows driver (winspool).
    /// </summary>
    public class RawPrinterHelper
    {
        /// <summary>
        /// Laid out as winspool's DOC_INFO_1, three ANSI string pointers passed at level 1;
        /// pOutputFile is left null.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public class DOCINFOA
        {
            [MarshalAs(UnmanagedType.LPStr)] public string pDocName;
            [MarshalAs(UnmanagedType.LPStr)] public string pOutputFile;
            [MarshalAs(UnmanagedType.LPStr)] public string pDataType;
        }

        [DllImport("winspool.drv", EntryPoint = "OpenPrinterA", SetLastError = true, CharSet = CharSet.Ansi)]
        static extern bool OpenPrinter(string szPrinter, out IntPtr hPrinter, IntPtr pd);
        [DllImport("winspool.drv", EntryPoint = "ClosePrinter", SetLastError = true)]
        static extern bool ClosePrinter(IntPtr hPrinter);
        [DllImport("winspool.drv", EntryPoint = "StartDocPrinterA", SetLastError = true, CharSet = CharSet.Ansi)]
        static extern int StartDocPrinter(IntPtr hPrinter, int level, [In, MarshalAs(UnmanagedType.LPStruct)] DOCINFOA di);
        [DllImport("winspool.drv", EntryPoint = "EndDocPrinter", SetLastError = true)]
        static extern bool EndDocPrinter(IntPtr hPrinter);
        [DllImport("winspool.drv", EntryPoint = "StartPagePrinter", SetLastError = true)]
        static extern bool StartPagePrinter(IntPtr hPrinter);
        [DllImport("winspool.drv", EntryPoint = "EndPagePrinter", SetLastError = true)]
        static extern bool EndPagePrinter(IntPtr hPrinter);
        [DllImport("winspool.drv", EntryPoint = "WritePrinter", SetLastError = true)]
        static extern bool WritePrinter(IntPtr hPrinter, byte[] pBytes, int dwCount, out int dwWritten);
        [DllImport("winspool.drv", EntryPoint = "ReadPrinter", SetLastError = true)]
        static extern bool ReadPrinter(IntPtr hPrinter, byte[] pBuf, int cbBuf, out int pNoBytesRead);
        [DllImport("winspool.drv", EntryPoint = "GetPrinterA", SetLastError = true)]
        static extern bool GetPrinter(IntPtr hPrinter, int dwLevel, byte[] pPrinter, int cbBuf, out int pcbNeeded);

        const int PRINTER_STATUS_OFFLINE = 0x80;
        const int ReadPoll = 200;
        static readonly Encoding Bytes = Encoding.GetEncoding(28591);

        public static IntPtr Write_Printer_Handle = IntPtr.Zero;
        public static IntPtr Read_Printer_Handle = IntPtr.Zero;
        static bool docOpen = false;
        static PrinterSettings form;
        static Thread readThread;

        public RawPrinterHelper(PrinterSettings frm)
        {
            form = frm;
        }

        /// <summary>
        /// Gives 2 when open (Read_Printer_Handle set when a handle for reading opens too), 1 when
        /// open for writing but its status can't be read, 3 when the printer is offline, 0 on failure.
        /// </summary>
        public static int Open_Printer(string printerName)
        {
            // Closing first stops a running reader and releases handles from a previous printer.
            Close_Printer();
            IntPtr h;
            if (!OpenPrinter(printerName, out h, IntPtr.Zero)) return 0;
            Write_Printer_Handle = h;
            int status = Printer_Status();
            // An unreadable status returns 1 with no read handle, so Read_Printer then gives "".
            if (status < 0) return 1;
            // Offline returns 3 but keeps the write handle open; e.g. status 0x80 gives 3.
            if ((status & PRINTER_STATUS_OFFLINE) != 0) return 3;
            // If this second open fails the result is still 2, and reads return "".
            if (OpenPrinter(printerName, out h, IntPtr.Zero)) Read_Printer_Handle = h;
            return 2;
        }

        // PRINTER_INFO_6 holds only the status word; -1 when it can't be read.
        static int Printer_Status()
        {
            // Only the 4-byte status word is requested.
            byte[] info = new byte[4];
            int needed;
            if (!GetPrinter(Write_Printer_Handle, 6, info, info.Length, out needed)) return -1;
            return BitConverter.ToInt32(info, 0);
        }

        public static bool Write_Printer(string text, bool keepOpen)
        {
            // Always writes with the document kept open, then ends it here unless keepOpen.
            // Write_Printer("A", true) followed by Write_Printer("B", false) prints one document
            // holding AB.
            bool rc = Write_Printerb(Bytes.GetBytes(text), true);
            if (!keepOpen) End_Document();
            return rc;
        }

        public static bool Write_Printerb(byte[] bytes)
        {
            // The byte overload always ends the document, including one left open by earlier
            // keepOpen text writes, so its bytes join that document.
            return Write_Printerb(bytes, false);
        }

        // One raw document is kept open while keepOpen writes follow each other.
        static bool Write_Printerb(byte[] bytes, bool keepOpen)
        {
            if (Write_Printer_Handle == IntPtr.Zero) return false;
            int written = 0;
            bool rc = true;
            // A document and page are started only when none is open, so consecutive keepOpen
            // writes share them.
            if (!docOpen)
            {
                DOCINFOA di = new DOCINFOA { pDocName = "Ticket", pDataType = "RAW" };
                rc = StartDocPrinter(Write_Printer_Handle, 1, di) != 0 && StartPagePrinter(Write_Printer_Handle);
                docOpen = rc;
            }
            // Fewer bytes written than given counts as failure.
            if (rc) rc = WritePrinter(Write_Printer_Handle, bytes, bytes.Length, out written) && written == bytes.Length;
            if (!keepOpen) End_Document();
            // The offline check runs only after a failure; a status of -1 also has the offline bit
            // set, so an unreadable status is reported as offline too.
            if (!rc && form != null && (Printer_Status() & PRINTER_STATUS_OFFLINE) != 0) form.report_printer_offline();
            return rc;
        }

        static void End_Document()
        {
            // Does nothing when no document is open, so a second call has no effect.
            if (!docOpen) return;
            EndPagePrinter(Write_Printer_Handle);
            EndDocPrinter(Write_Printer_Handle);
            docOpen = false;
        }

        public static string Read_Printer()
        {
            if (Read_Printer_Handle == IntPtr.Zero) return "";
            byte[] buffer = new byte[256];
            int read;
            // At most 256 bytes per call; a failed or empty read gives "".
            if (!ReadPrinter(Read_Printer_Handle, buffer, buffer.Length, out read) || read <= 0) return "";
            return Bytes.GetString(buffer, 0, read);
        }

        /// <summary>
        /// Starts the thread that hands what the printer sends to the form, or stops it when it runs.
        /// </summary>
        public static void start_stop_read_thread()
        {
            // A running thread is stopped just by clearing readThread; the loop sees this on its
            // next check, within about one 200 ms pause.
            if (readThread != null && readThread.IsAlive)
            {
                readThread = null;
                return;
            }
            readThread = new Thread(Read_Loop) { IsBackground = true, Name = "Printer reader" };
            readThread.Start();
        }

        static void Read_Loop()
        {
            Thread me = Thread.CurrentThread;
            // Each pass checks that this thread is still the current reader and that a read handle
            // exists, so a newer thread or Close_Printer ends it.
            while (readThread == me && Read_Printer_Handle != IntPtr.Zero)
            {
                if (PrinterSettings.checking_for_data)
                {
                    string s = Read_Printer();
                    // Replies are handed to the form on this background thread.
                    if (s != "" && form != null) form.Establish_Status_new(s);
                }
                Thread.Sleep(ReadPoll);
            }
        }

        public static void Close_Printer()
        {
            // Clearing readThread lets the read loop end at its next check.
            readThread = null;
            if (Write_Printer_Handle != IntPtr.Zero)
            {
                // An open document is ended before the handle closes.
                End_Document();
                ClosePrinter(Write_Printer_Handle);
            }
            if (Read_Printer_Handle != IntPtr.Zero) ClosePrinter(Read_Printer_Handle);
            // Both fields are zeroed so later writes and reads see no printer.
            Write_Printer_Handle = IntPtr.Zero;
            Read_Printer_Handle = IntPtr.Zero;
        }
    }
}
