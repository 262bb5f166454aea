/*
 * Finds and keeps one open serial connection to the printer in Boca_Serial, with baud, parity and
 * databits recording the settings that worked. Find_Baud probes each rate through Try_Settings,
 * then falls back to settings typed by the user. Try_Settings replaces the stored port only when
 * the printer answers. light_init reports line states to the form given to the constructor. Write
 * and read calls do nothing when no port is open.
 */
using System;
using System.IO.Ports;
using System.Text;
using System.Threading;
using AlbeDex;
using TicketPrinter;

namespace Serial_Port
{
    /// <summary>
    /// A printer's serial port (COM1 to COM4).
    /// </summary>
    public class PortAccess
    {
        /// <summary>
        /// Probed in this order, from 9600 up to 115200 and then down to 1200, all with no parity,
        /// 8 data bits and one stop bit.
        /// </summary>
        static readonly int[] BaudRates = { 9600, 19200, 38400, 57600, 115200, 4800, 2400, 1200 };
        /// <summary>
        /// Longest wait for a reply in milliseconds, polled in 50 ms steps, so at most 10 checks.
        /// </summary>
        const int AnswerWait = 500;
        static readonly Encoding Bytes = Encoding.GetEncoding(28591);

        public static int baud = 9600;
        public static Parity parity = Parity.None;
        public static int databits = 8;
        public static SerialPort Boca_Serial = null;
        static PrinterSettings form;

        public PortAccess(PrinterSettings frm)
        {
            form = frm;
        }

        /// <summary>
        /// Tries the usual baud rates with a status request and keeps the first that is answered;
        /// when none is, asks for the settings and tries those.
        /// </summary>
        public static bool Find_Baud(string port)
        {
            foreach (int rate in BaudRates)
                if (Try_Settings(port, rate, Parity.None, 8)) return true;

            int askedBaud, askedBits;
            Parity askedParity;
            // Any cancelled or unparseable answer ends with false; parity is matched
            // case-insensitively, so "even" works.
            if (!int.TryParse(NSCCommon.InputBox("Enter the printer's baud rate", "Serial Port " + port, "9600"), out askedBaud) ||
                !Enum.TryParse(NSCCommon.InputBox("Enter the printer's parity (None, Odd, Even, Mark, Space)", "Serial Port " + port, "None"), true, out askedParity) ||
                !int.TryParse(NSCCommon.InputBox("Enter the printer's data bits (7 or 8)", "Serial Port " + port, "8"), out askedBits))
                return false;
            if (!Try_Settings(port, askedBaud, askedParity, askedBits)) return false;
            // The form is told only when typed settings worked, not when probing found a rate.
            if (form != null) form.change_baud_rate();
            return true;
        }

        static bool Try_Settings(string port, int rate, Parity par, int bits)
        {
            SerialPort sp = null;
            try
            {
                sp = new SerialPort(port, rate, par, bits, StopBits.One);
                sp.DtrEnable = true;
                sp.RtsEnable = true;
                sp.Open();
                // Old input is discarded so only a reply to this request counts.
                sp.DiscardInBuffer();
                sp.Write("<S1>");
                for (int waited = 0; waited < AnswerWait && sp.BytesToRead == 0; waited += 50) Thread.Sleep(50);
                // Any byte counts as an answer; its content is not checked.
                if (sp.BytesToRead > 0)
                {
                    sp.ReadExisting();
                    // The previous port is closed only once a new one has answered, so a failed
                    // try leaves Boca_Serial as it was.
                    if (Boca_Serial != null && Boca_Serial.IsOpen) Boca_Serial.Close();
                    Boca_Serial = sp;
                    baud = rate;
                    parity = par;
                    databits = bits;
                    return true;
                }
            }
            catch (Exception) { }
            // A port that opened but got no reply is closed again.
            if (sp != null && sp.IsOpen) sp.Close();
            return false;
        }

        /// <summary>
        /// Shows the line states on the form's LEDs: green when on, red when off.
        /// </summary>
        public static void light_init()
        {
            if (form == null) return;
            bool open = Boca_Serial != null && Boca_Serial.IsOpen;
            // Each call picks one of two indices, the lower one when the line is on; the last two
            // depend only on whether the port is open.
            form.DisplayLight(open && Boca_Serial.CtsHolding ? 2 : 3);
            form.DisplayLight(open && Boca_Serial.CDHolding ? 0 : 1);
            form.DisplayLight(open && Boca_Serial.DsrHolding ? 4 : 5);
            form.DisplayLight(open && Boca_Serial.DtrEnable ? 6 : 7);
            form.DisplayLight(open && Boca_Serial.RtsEnable ? 8 : 9);
            form.DisplayLight(open ? 10 : 11);
            form.DisplayLight(open ? 12 : 13);
        }

        public static void write_serial(string text)
        {
            write_serialb(Bytes.GetBytes(text));
        }

        public static void write_serialb(byte[] bytes)
        {
            // Nothing is sent, and nothing is reported, when no port is open.
            if (Boca_Serial == null || !Boca_Serial.IsOpen) return;
            Boca_Serial.Write(bytes, 0, bytes.Length);
        }

        public static string read_serial()
        {
            // Returns only what is buffered, so it does not wait for the printer.
            if (Boca_Serial == null || !Boca_Serial.IsOpen || Boca_Serial.BytesToRead == 0) return "";
            byte[] buffer = new byte[Boca_Serial.BytesToRead];
            int read = Boca_Serial.Read(buffer, 0, buffer.Length);
            return Bytes.GetString(buffer, 0, read);
        }
    }
}
