using System.Data.SqlClient;
using System.Diagnostics;

namespace AlbeDex
{
    /// <summary>
    /// Times SQL commands and records each command's text and time through Trace.
    /// </summary>
    public static class WatchLog
    {
        public static Stopwatch StartStopwatch()
        {
            return Stopwatch.StartNew();
        }

        public static void StopStopwatch(Stopwatch sw, SqlCommand command)
        {
            if (sw == null) return;
            sw.Stop();
            Trace.WriteLine(string.Format("{0} ms: {1}", sw.ElapsedMilliseconds, command == null ? "" : command.CommandText), "SQL");
        }
    }
}
