/*
 * Writes to and reads from LPT ports by opening them as files with kernel32 CreateFile. Port opens
 * a handle on first use and caches it by port name. write_lpt_byte and read_lpt both go through
 * Port, so reads use the handle that wrote. A failed or short write closes and forgets the handle,
 * so the next call opens the port again.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace ParallelPort
{
    /// <summary>
    /// Parallel ports LPT1 to LPT4, opened as files through kernel32. Each port is opened once and
    /// kept open, so the printer's answers can be read on the handle that sent the commands.
    /// </summary>
    public class PortAccess
    {
        [DllImport("kernel32.dll", EntryPoint = "CreateFileA", SetLastError = true, CharSet = CharSet.Ansi)]
        static extern IntPtr CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode, IntPtr lpSecurityAttributes,
                                        uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool WriteFile(IntPtr hFile, byte[] lpBuffer, int nNumberOfBytesToWrite, out int lpNumberOfBytesWritten, IntPtr lpOverlapped);
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool ReadFile(IntPtr hFile, byte[] lpBuffer, int nNumberOfBytesToRead, out int lpNumberOfBytesRead, IntPtr lpOverlapped);
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool CloseHandle(IntPtr hObject);

        const uint GENERIC_READ = 0x80000000;
        const uint GENERIC_WRITE = 0x40000000;
        const uint OPEN_EXISTING = 3;
        static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);
        static readonly Encoding Bytes = Encoding.GetEncoding(28591);

        /// <summary>
        /// Keyed by the name exactly as passed, so "LPT1" and "lpt1" are separate entries.
        /// </summary>
        static Dictionary<string, IntPtr> ports = new Dictionary<string, IntPtr>();

        static IntPtr Port(string port)
        {
            IntPtr h;
            if (ports.TryGetValue(port, out h)) return h;
            // Share mode 0 asks for exclusive access; OPEN_EXISTING fails when the port is not
            // there.
            h = CreateFile(port, GENERIC_READ | GENERIC_WRITE, 0, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);
            // A failed open is not cached, so the next call tries again.
            if (h == INVALID_HANDLE_VALUE || h == IntPtr.Zero) return IntPtr.Zero;
            ports[port] = h;
            return h;
        }

        public static bool write_lpt(string port, string text)
        {
            return write_lpt_byte(port, Bytes.GetBytes(text));
        }

        public static bool write_lpt_byte(string port, byte[] bytes)
        {
            IntPtr h = Port(port);
            int written;
            if (h == IntPtr.Zero) return false;
            // A short write counts as failure too, e.g. 10 of 12 bytes.
            if (WriteFile(h, bytes, bytes.Length, out written, IntPtr.Zero) && written == bytes.Length) return true;
            close_lpt(port);
            return false;
        }

        public static string read_lpt(string port)
        {
            IntPtr h = Port(port);
            byte[] buffer = new byte[256];
            int read;
            // At most 256 bytes per call; a failure or an empty read gives "".
            if (h == IntPtr.Zero || !ReadFile(h, buffer, buffer.Length, out read, IntPtr.Zero) || read <= 0) return "";
            return Bytes.GetString(buffer, 0, read);
        }

        static void close_lpt(string port)
        {
            IntPtr h;
            // Unknown port names are ignored.
            if (!ports.TryGetValue(port, out h)) return;
            CloseHandle(h);
            ports.Remove(port);
        }
    }
}
