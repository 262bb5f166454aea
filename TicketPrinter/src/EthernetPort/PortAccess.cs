/*
 * Holds one TCP connection to a printer in the static boca_ip, shared by all callers. open_ip
 * replaces any existing connection. write_ip and write_ipb then send bytes and receive_ip collects
 * what has arrived, each returning false or "" rather than throwing. pinger checks reachability on
 * its own.
 */
using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using TicketPrinter;

namespace EthernetPort
{
    /// <summary>
    /// A printer's Ethernet port: a TCP connection to its raw port 9100.
    /// </summary>
    public class PortAccess
    {
        public const int PrinterPort = 9100;
        const int ConnectTimeout = 3000;
        /// <summary>
        /// Writes and reads use this same encoding, so text converts the same way in both
        /// directions.
        /// </summary>
        static readonly Encoding Bytes = Encoding.GetEncoding(28591);

        public static TcpClient boca_ip = null;
        static PrinterSettings form;

        public PortAccess(PrinterSettings frm)
        {
            form = frm;
        }

        public static bool open_ip(string address)
        {
            // Any earlier connection is closed first, even if this one then fails.
            close_ip();
            TcpClient client = new TcpClient();
            try
            {
                // Waits at most ConnectTimeout, 3000 ms; a timeout or refused connection falls
                // through to close the new client.
                if (client.ConnectAsync(address.Trim(), PrinterPort).Wait(ConnectTimeout) && client.Connected)
                {
                    boca_ip = client;
                    return true;
                }
            }
            catch (Exception) { }
            client.Close();
            return false;
        }

        public static bool close_ip()
        {
            try
            {
                if (boca_ip != null) boca_ip.Close();
            }
            catch (Exception) { return false; }
            boca_ip = null;
            return true;
        }

        public static bool write_ip(string text)
        {
            return write_ipb(Bytes.GetBytes(text));
        }

        public static bool write_ipb(byte[] bytes)
        {
            try
            {
                // Returns false instead of throwing when no connection is open.
                if (boca_ip == null || !boca_ip.Connected) return false;
                boca_ip.GetStream().Write(bytes, 0, bytes.Length);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// What has arrived from the printer, "" when nothing.
        /// </summary>
        public static string receive_ip()
        {
            try
            {
                // Reads only what is already buffered, so the call does not wait for the printer.
                if (boca_ip == null || boca_ip.Available == 0) return "";
                byte[] buffer = new byte[boca_ip.Available];
                int read = boca_ip.GetStream().Read(buffer, 0, buffer.Length);
                return Bytes.GetString(buffer, 0, read);
            }
            catch (Exception)
            {
                return "";
            }
        }

        public static PingReply pinger(string address)
        {
            // Uses a 1000 ms timeout and a 32-byte zero payload; the Ping object is disposed after
            // the reply.
            using (Ping ping = new Ping())
                return ping.Send(address.Trim(), 1000, new byte[32]);
        }
    }
}
