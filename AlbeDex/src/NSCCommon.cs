/*
 * Static helpers for SQL Server and OleDb access, error reporting, saving and restoring form
 * positions, a one-way string scrambler and a process launcher. Each Run* method that takes a
 * connection string opens its own connection through the retrying Open*Connection methods, runs
 * one command, and closes the connection in finally. Overloads that take an open connection and
 * transaction leave that connection open for the caller. Command failures go through ShowError,
 * whose behavior depends on the shared static flags DontShowErrors and IsWebApp: collect the
 * error, show a message box, or throw. A failed SQL Server connection attempt raises
 * ConnectionFailed, and both Open methods show a countdown dialog with Retry and Cancel when not
 * in a web app.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.IO;
using System.Security.Cryptography;
using System.Diagnostics;

namespace AlbeDex
{
    public class NSCCommon
    {
        public NSCCommon()
        {
        }
        /// <summary>
        /// Chooses the language of the connection-failure dialogs; Farsi picks the Farsi strings,
        /// and any other value picks the English ones.
        /// </summary>
        public enum Languages { English, Farsi }

        private static Languages language = Languages.English;
        /// <summary>
        /// Read by the connection dialogs; as an auto-property it starts as English, the first enum
        /// member.
        /// </summary>
        public static Languages Language { get; set; }
        /// <summary>
        /// When true, no window is opened: connection retries sleep instead of showing a dialog,
        /// and ShowError throws instead of showing a message box.
        /// </summary>
        public static bool IsWebApp { get { return isWebApp; } set { isWebApp = value; } }
        /// <summary>
        /// Number of extra attempts after the first, used by the one-argument Open*Connection
        /// overloads; the default 3 gives four attempts, and -1 retries without end.
        /// </summary>
        public static int OpenConnectionDefaultRetryTimes { get { return openConnectionDefaultRetryTimes; } set { openConnectionDefaultRetryTimes = value; } }


        private static bool isWebApp = false;
        private static int openConnectionDefaultRetryTimes = 3;

        public static SqlConnection OpenSQLConnection(string connectionString)
        {
            return OpenSQLConnection(connectionString, OpenConnectionDefaultRetryTimes);
        }

        /// <summary>
        /// Raised with a null sender and null arguments on each failed SQL Server attempt, before
        /// the dialog or the wait, so a handler runs once per failure rather than once per call.
        /// </summary>
        public static event EventHandler ConnectionFailed;
        /// <summary>
        /// Returns an open connection, or null for a blank connection string, after the last
        /// failure, or when the user cancels. For retryTimes 2 the loop runs with i = 0, 1 and 2
        /// and stops when i reaches 3; with -1 the condition stays true until success or cancel.
        /// The caller owns the result and can release it with CloseSQLConnection.
        /// </summary>
        public static SqlConnection OpenSQLConnection(string connectionString, int retryTimes)
        {
            // A blank or whitespace-only string returns null at once without any attempt; a null
            // string throws here.
            if (connectionString.Trim() == "") return null;

            SqlConnection retconn = null;


            int i = 0;
            // Seconds between attempts; the countdown text and the 30 half-second polls below both
            // follow from it.
            int sleeptxt = 15;
            while (retryTimes == -1 || i != retryTimes + 1)
            {
                try
                {
                    retconn = new SqlConnection(connectionString);
                    retconn.Open();
                    return retconn;
                }
                catch (Exception e)
                {

                    // Close and Dispose are each wrapped so that a null retconn, left when the
                    // constructor itself throws on a malformed string, does not escape the catch
                    // block.
                    try
                    {
                        retconn.Close();
                    }
                    catch (Exception x) { }
                    try
                    {
                        retconn.Dispose();
                    }
                    catch (Exception x) { }
                    // Ensures that a Cancel return or the final return after the loop yields null
                    // rather than a disposed object.
                    retconn = null;

                    // When the exception text contains either marker, every connection pool in the
                    // process is cleared, so later attempts start from fresh connections rather
                    // than pooled ones.
                    if ((e is SqlException) && (e.ToString().IndexOf("The server was not found or was not accessible.") >= 0 || e.ToString().IndexOf("0x80131904") >= 0))
                    {
                        try { SqlConnection.ClearAllPools(); }
                        catch { }
                    }
                    if (ConnectionFailed != null)
                        ConnectionFailed(null, null);

                    // Desktop path: a non-modal, topmost dialog shows the masked connection
                    // string, the delay and the full exception, in Farsi or English according to
                    // Language.
                    if (!NSCCommon.IsWebApp)
                    {
                        NSMessageBoxForm frm = new NSMessageBoxForm();
                        if (NSCCommon.Language == NSCCommon.Languages.Farsi)
                            frm.Design("امکان اتصال به بانک اطلاعاتی وجود ندارد.:\r\n" + HidePassword(connectionString) + "\r\nتلاش مجدد در  " + sleeptxt + " ثانیه...\r\n\r\n\r\n" + e.ToString(), "خطا در اتصال به بانک اطلاعاتی", MessageBoxButtons.RetryCancel);
                        else
                            frm.Design("Could not connect to database:\r\n" + HidePassword(connectionString) + "\r\nTrying again in " + sleeptxt + " seconds...\r\n\r\n\r\n" + e.ToString(), "Error connecting to database", MessageBoxButtons.RetryCancel);
                        frm.TopMost = true;
                        frm.Show();
                        // Polls 30 times at 500 ms, about 15 seconds; Application.DoEvents lets
                        // the dialog handle clicks between sleeps. If no button is pressed, the
                        // dialog is closed and the next attempt starts.
                        for (int j = 0; j < sleeptxt * 2; j++)
                        {
                            Application.DoEvents();
                            if (frm.DialogResult == DialogResult.Cancel)
                            {
                                frm.Close();
                                // retconn is null here, so Cancel makes the method return null at
                                // once, skipping any remaining attempts.
                                return retconn;
                            }
                            if (frm.DialogResult == DialogResult.Retry)
                            {
                                frm.Close();
                                // Offsets the i++ below, so a manual Retry starts another attempt
                                // without using up one of the retryTimes.
                                i--;
                                break; // jump out of for
                            }
                            System.Threading.Thread.Sleep(500);
                        }
                        frm.Close();
                    }
                    else
                    {
                        // Web path: waits 15 seconds between attempts but not after the last one,
                        // when i equals retryTimes and the loop is about to end.
                        if (i != retryTimes)
                        {
                            System.Threading.Thread.Sleep(sleeptxt * 1000);
                        }
                    }
                }
                i++;
            }
            return retconn;
        }

        /// <summary>
        /// Tests whether a connection can be opened and closes it again at once. Attempts run back
        /// to back, with no wait, no dialog and no ConnectionFailed event. Returns false after
        /// retryTimes + 1 failures, with ErrorMsg holding the last exception text; -1 keeps trying
        /// until an attempt succeeds.
        /// </summary>
        public static bool CanOpenSQLConnection(string connectionString, int retryTimes, out string ErrorMsg)
        {
            SqlConnection retconn = null;
            int i = 0;
            // Overwritten on each failure, so a later success returns true while ErrorMsg still
            // holds the previous failure's text.
            ErrorMsg = "";
            while (retryTimes == -1 || i != retryTimes + 1)
            {
                try
                {
                    retconn = new SqlConnection(connectionString);
                    retconn.Open();
                    CloseSQLConnection(ref retconn);
                    return true;
                }
                catch (Exception e)
                {
                    ErrorMsg = e.ToString();
                    try
                    {
                        retconn.Close();
                    }
                    catch (Exception x) { }
                    try
                    {
                        retconn.Dispose();
                    }
                    catch (Exception x) { }
                    retconn = null;
                }
                i++;
            }
            return false;
        }

        /// <summary>
        /// Uses the caller's connection only when both conn and transaction are given. Otherwise it
        /// opens its own connection from ConnString, so a conn passed without a transaction is not
        /// used.
        /// </summary>
        public static object RunSqlScalar(string ConnString, string Sql, SqlConnection conn, SqlTransaction transaction)
        {
            if (conn != null && transaction != null)
                return RunSqlScalar(conn, transaction, Sql);
            else
                return RunSqlScalar(ConnString, Sql);
        }
        /// <summary>
        /// Returns the first column of the first row. A timeout of 0 or more replaces
        /// NSCDBClass2.TIMEOUT, and -1 keeps it. Returns null when the connection can't be opened,
        /// when there are no rows, or when the query fails and ShowError returns; a SQL NULL comes
        /// back as DBNull.
        /// </summary>
        public static object RunSqlScalar(string ConnString, string Sql, int timeout, SqlParameter[] param)
        {
            SqlConnection retconn = OpenSQLConnection(ConnString);
            if (retconn == null)
                return null;
            SqlCommand newSqlCommand = new SqlCommand(Sql, retconn);
            newSqlCommand.CommandTimeout = NSCDBClass2.TIMEOUT;
            if (timeout >= 0) newSqlCommand.CommandTimeout = timeout;
            if (param != null)
                newSqlCommand.Parameters.AddRange(param);
            object retValue = null;
            Stopwatch sw = WatchLog.StartStopwatch();
            try
            {
                retValue = newSqlCommand.ExecuteScalar();
            }
            catch (Exception x)
            {
                // In a web app ShowError throws here; finally still closes the connection, but the
                // exception leaves the method before the stopwatch is stopped.
                ShowError("Error running command '" + Sql + "' on connection string; '" + HidePassword(ConnString) + "'\r\n" + x.ToString(), "RunSqlScalar");
            }
            finally { CloseSQLConnection(ref retconn); }
            WatchLog.StopStopwatch(sw, newSqlCommand);
            return retValue;
        }
        /// <summary>
        /// Same as the overload above, with the default timeout and no parameters.
        /// </summary>
        public static object RunSqlScalar(string ConnString, string Sql)
        {
            SqlConnection retconn = OpenSQLConnection(ConnString);
            if (retconn == null)
                return null;
            SqlCommand newSqlCommand = new SqlCommand(Sql, retconn);
            newSqlCommand.CommandTimeout = NSCDBClass2.TIMEOUT;
            object retValue = null;
            Stopwatch sw = WatchLog.StartStopwatch();
            try
            {
                retValue = newSqlCommand.ExecuteScalar();
            }
            catch (Exception x)
            {
                ShowError("Error running command '" + Sql + "' on connection string; '" + HidePassword(ConnString) + "'\r\n" + x.ToString(), "RunSqlScalar");
            }
            finally { CloseSQLConnection(ref retconn); }
            WatchLog.StopStopwatch(sw, newSqlCommand);
            return retValue;
        }
        /// <summary>
        /// Runs on the caller's open connection, inside the transaction when one is given, and
        /// leaves the connection open; the caller owns it and any commit or rollback.
        /// </summary>
        public static object RunSqlScalar(SqlConnection conn, SqlTransaction transaction, string Sql)
        {
            if (conn == null)
                return null;
            SqlCommand newSqlCommand = new SqlCommand(Sql, conn);
            newSqlCommand.CommandTimeout = NSCDBClass2.TIMEOUT;
            if (transaction != null)
                newSqlCommand.Transaction = transaction;
            object retValue = null;
            Stopwatch sw = WatchLog.StartStopwatch();
            try
            {
                retValue = newSqlCommand.ExecuteScalar();
            }
            catch (Exception x)
            {
                ShowError("Error running command '" + Sql + "' on connection string; '" + HidePassword(conn.ConnectionString) + "'\r\n" + x.ToString(), "RunSqlScalar");
            }
            WatchLog.StopStopwatch(sw, newSqlCommand);
            return retValue;
        }
        /// <summary>
        /// Dispatches like the RunSqlScalar overload of the same shape: the caller's connection is
        /// used only when both conn and transaction are non-null.
        /// </summary>
        public static int RunSqlNonQuery(string ConnString, string Sql, SqlConnection conn, SqlTransaction transaction)
        {
            if (conn != null && transaction != null)
                return RunSqlNonQuery(conn, transaction, Sql);
            else
                return RunSqlNonQuery(ConnString, Sql);
        }
        /// <summary>
        /// The short overloads fill in defaults step by step: timeout -1 keeps NSCDBClass2.TIMEOUT,
        /// errors are shown, no parameters are added, and the command is plain text.
        /// </summary>
        public static int RunSqlNonQuery(string ConnString, string Sql)
        {
            return RunSqlNonQuery(ConnString, Sql, -1);
        }
        public static int RunSqlNonQuery(string ConnString, string Sql, int timeout)
        {
            return RunSqlNonQuery(ConnString, Sql, timeout, true);
        }
        public static int RunSqlNonQuery(string ConnString, string Sql, int timeout, bool showMessage)
        {
            return RunSqlNonQuery(ConnString, Sql, timeout, showMessage, null);
        }
        public static int RunSqlNonQuery(string ConnString, string Sql, int timeout, bool showMessage, SqlParameter[] param)
        {
            return RunSqlNonQuery(ConnString, Sql, timeout, showMessage, param, out _);

        }
        /// <summary>
        /// Returns the rows affected from ExecuteNonQuery, 0 when no connection could be opened,
        /// and -10 when the command fails. The value -10 keeps a failure apart from 0 rows and from
        /// the -1 that ExecuteNonQuery returns for statements that report no row count. exception
        /// receives the failure even when showMessage suppresses ShowError.
        /// </summary>
        public static int RunSqlNonQuery(string ConnString, string Sql, int timeout, bool showMessage, SqlParameter[] param, out Exception exception, CommandType commandType = CommandType.Text)
        {
            exception = null;
            SqlConnection retconn = OpenSQLConnection(ConnString);
            if (retconn == null)
                return 0;
            SqlCommand newSqlCommand = new SqlCommand(Sql, retconn);
            newSqlCommand.CommandTimeout = NSCDBClass2.TIMEOUT;
            if (timeout >= 0) newSqlCommand.CommandTimeout = timeout;
            if (param != null)
                newSqlCommand.Parameters.AddRange(param);
            // With CommandType.StoredProcedure, Sql is taken as the procedure name.
            newSqlCommand.CommandType = commandType;
            int retValue = 0;
            Stopwatch sw = WatchLog.StartStopwatch();
            try
            {
                retValue = newSqlCommand.ExecuteNonQuery();
            }
            catch (Exception x)
            {
                // With showMessage false, the failure is reported only through exception and -10.
                // With true in a web app, ShowError throws, so neither assignment below runs.
                if (showMessage)
                    ShowError("Error running command '" + Sql + "' on connection string; '" + HidePassword(ConnString) + "'\r\n" + x.ToString(), "RunSqlNonQuery");
                exception = x;
                retValue = -10;
            }
            finally { CloseSQLConnection(ref retconn); }
            WatchLog.StopStopwatch(sw, newSqlCommand);
            return retValue;
        }
        /// <summary>
        /// Variant for a connection the caller owns: nothing is opened or closed, the command runs
        /// under the transaction if one is given, and a failure returns -10 as above.
        /// </summary>
        public static int RunSqlNonQuery(SqlConnection conn, SqlTransaction transaction, string Sql)
        {
            if (conn == null)
                return 0;
            SqlCommand newSqlCommand = new SqlCommand(Sql, conn);
            newSqlCommand.CommandTimeout = NSCDBClass2.TIMEOUT;
            if (transaction != null)
                newSqlCommand.Transaction = transaction;
            int retValue = 0;
            Stopwatch sw = WatchLog.StartStopwatch();
            try
            {
                retValue = newSqlCommand.ExecuteNonQuery();
            }
            catch (Exception x)
            {
                ShowError("Error running command '" + Sql + "' on connection string; '" + HidePassword(conn.ConnectionString) + "'\r\n" + x.ToString(), "RunSqlNonQuery");
                retValue = -10;
            }
            WatchLog.StopStopwatch(sw, newSqlCommand);
            return retValue;
        }

        /// <summary>
        /// Unlike the scalar and non-query dispatchers, this one uses the caller's connection
        /// whenever conn is non-null, with or without a transaction.
        /// </summary>
        public static System.Data.DataSet RunSqlQuery(string ConnString, string Sql, SqlParameter[] param, SqlConnection conn, SqlTransaction transaction)
        {
            if (conn == null)
                return RunSqlQuery(ConnString, Sql, param);
            else
                return RunSqlQuery(conn, Sql, param, transaction);
        }

        public static System.Data.DataSet RunSqlQuery(string ConnString, string Sql)
        {
            return RunSqlQuery(ConnString, Sql, null);

        }
        /// <summary>
        /// Fills a new DataSet with every result set of the command, one DataTable each. Returns
        /// null if the connection can't be opened or the query fails. The adapter receives an
        /// already open connection, so Fill leaves it open and this method closes it.
        /// </summary>
        public static System.Data.DataSet RunSqlQuery(string ConnString, string Sql, SqlParameter[] param)
        {
            SqlConnection retconn = OpenSQLConnection(ConnString);
            if (retconn == null)
                return null;
            SqlCommand newSqlCommand = new SqlCommand(Sql, retconn);
            newSqlCommand.CommandTimeout = NSCDBClass2.TIMEOUT;
            SqlDataAdapter sda = new SqlDataAdapter();
            System.Data.DataSet retDataSet = new System.Data.DataSet();
            Stopwatch sw = WatchLog.StartStopwatch();
            try
            {
                sda.SelectCommand = newSqlCommand;
                if (param != null)
                    sda.SelectCommand.Parameters.AddRange(param);
                sda.Fill(retDataSet);
            }
            catch (Exception x)
            {
                ShowError("Error running command '" + Sql + "' on connection string; '" + HidePassword(ConnString) + "'\r\n" + x.ToString(), "RunSqlQuery");
                retDataSet = null;
            }
            finally { CloseSQLConnection(ref retconn); }
            // Disposed after the connection is closed; the filled DataSet no longer needs the
            // adapter or the connection.
            sda.Dispose();
            WatchLog.StopStopwatch(sw, newSqlCommand);
            return retDataSet;
        }

        /// <summary>
        /// Same as above but on the caller's connection, which stays open; a null conn returns
        /// null.
        /// </summary>
        public static System.Data.DataSet RunSqlQuery(SqlConnection conn, string Sql, SqlParameter[] param, SqlTransaction transaction)
        {
            if (conn == null)
                return null;
            SqlCommand newSqlCommand = new SqlCommand(Sql, conn);
            newSqlCommand.CommandTimeout = NSCDBClass2.TIMEOUT;
            if (transaction != null)
                newSqlCommand.Transaction = transaction;
            SqlDataAdapter sda = new SqlDataAdapter();
            System.Data.DataSet retDataSet = new System.Data.DataSet();
            Stopwatch sw = WatchLog.StartStopwatch();
            try
            {
                sda.SelectCommand = newSqlCommand;
                if (param != null)
                    sda.SelectCommand.Parameters.AddRange(param);
                sda.Fill(retDataSet);
            }
            catch (Exception x)
            {
                ShowError("Error running command '" + Sql + "' on connection string; '" + HidePassword(conn.ConnectionString) + "'\r\n" + x.ToString(), "RunSqlQuery");
                retDataSet = null;
            }
            sda.Dispose();
            WatchLog.StopStopwatch(sw, newSqlCommand);
            return retDataSet;
        }
        /// <summary>
        /// Runs SprocName as a stored procedure and returns its result sets like RunSqlQuery;
        /// errors are reported under the RunSqlQuery place name.
        /// </summary>
        public static System.Data.DataSet RunStoreProcQuery(string ConnString, string SprocName, SqlParameter[] param)
        {
            SqlConnection retconn = OpenSQLConnection(ConnString);
            if (retconn == null)
                return null;
            SqlCommand newSqlCommand = new SqlCommand(SprocName, retconn);
            newSqlCommand.CommandTimeout = NSCDBClass2.TIMEOUT;
            newSqlCommand.CommandType = CommandType.StoredProcedure;
            SqlDataAdapter sda = new SqlDataAdapter();
            System.Data.DataSet retDataSet = new System.Data.DataSet();
            Stopwatch sw = WatchLog.StartStopwatch();
            try
            {
                sda.SelectCommand = newSqlCommand;
                if (param != null)
                    sda.SelectCommand.Parameters.AddRange(param);
                sda.Fill(retDataSet);
            }
            catch (Exception x)
            {
                ShowError("Error running command '" + SprocName + "' on connection string; '" + HidePassword(ConnString) + "'\r\n" + x.ToString(), "RunSqlQuery");
                retDataSet = null;
            }
            finally { CloseSQLConnection(ref retconn); }
            sda.Dispose();
            WatchLog.StopStopwatch(sw, newSqlCommand);
            return retDataSet;
        }
        /// <summary>
        /// OBJECT_ID returns NULL for a name it cannot resolve, which arrives as DBNull. So false
        /// means the object was not found, the connection could not be opened, or the query failed.
        /// A null ObjName is sent as DBNull.Value, which also gives false.
        /// </summary>
        public static bool DBObjectExists(string ConnString, string ObjName)
        {
            object obj = RunSqlScalar(ConnString, "select object_Id(@objName)", -1, new SqlParameter[] { new SqlParameter("@objName", (object)ObjName ?? DBNull.Value) });
            if (obj == null || obj is System.DBNull) return false;
            return true;
        }
        /// <summary>
        /// Closes and disposes conn, ignoring errors from either step, then sets the caller's
        /// variable to null through ref, so a second call returns at once.
        /// </summary>
        public static void CloseSQLConnection(ref SqlConnection conn)
        {
            if (conn == null)
                return;
            try
            {
                conn.Close();
            }
            catch (Exception x)
            {
            }
            try
            {
                conn.Dispose();
            }
            catch (Exception x)
            {
            }
            conn = null;
        }
        /// <summary>
        /// Runs encryptUnreversable and folds each character into printable ASCII.
        /// encryptUnreversable yields codes 7 to 239; codes above 127 drop by 128 and codes below
        /// 32 rise by 32, so each result lies in 32..127. For example, 200 becomes 72 ('H'), and
        /// 138 becomes 10 and then 42 ('*').
        /// </summary>
        public static string encryptUnreversableToText(string s)
        {
            string x = encryptUnreversable(s);

            string ret = "";
            char ch;
            int cday;
            for (int i = 0; i < x.Length; i++)
            {
                ch = x[i];
                cday = ch;
                if (cday > 127) cday -= 128;
                if (cday < 32) cday += 32;
                // A single quote (39) becomes '$' (36) and a double quote (34) becomes '@' (64),
                // so the result contains no quote characters; several inputs can map to the same
                // output code.
                if (cday == "'"[0]) cday = 36;
                if (cday == 34) cday = 64;
                ret += ((char)cday).ToString();
            }
            return ret;
        }
        /// <summary>
        /// One-way mapping of s: each character is mixed with one mask character. At mask positions
        /// that are multiples of 3, a second output character is added, so the result is between
        /// s.Length and 2 × s.Length characters long. Every output code is j % 233 + 7, from 7 to
        /// 239. An empty s returns an empty string, and a null s throws at s.Length.
        /// </summary>
        public static string encryptUnreversable(string s)
        {
            // The literal is changed at five positions below before use; writing index 28 requires
            // the literal to be at least 29 characters long.
            StringBuilder mask = new StringBuilder("REPLACE_WITH_YOUR_OWN_SALT_VALUE_0000000000");
            mask[3] = 'o';
            mask[7] = 'r';
            mask[2] = '(';
            mask[12] = '2';
            mask[24] = 'q';
            mask[28] = '!';
            string smask = mask.ToString();
            int sl = s.Length;
            int ml = smask.Length;
            string ret = "";
            // The start position depends on the input length, so inputs of different lengths walk
            // the mask from different offsets. For s of length 5, i starts at 5 % ml, and the
            // first character uses mask index 6 when ml exceeds 6.
            int i = sl % ml;
            int j = 0;
            for (int c = 0; c < sl; c++)
            {
                i++;
                i = i % ml;
                // Index 0 uses a multiplier of 1 rather than 0, so that position still mixes in
                // its mask character.
                j = s[c] + smask[i] * (i == 0 ? 1 : i);
                j = j % 233 + 7;
                ret += ((char)j).ToString();
                // Index 0 also counts as a multiple of 3. The extra character uses the next mask
                // index and multiplies the whole sum (s[c] + mask) rather than only the mask term.
                if (i % 3 == 0)
                {
                    i++;
                    i = i % ml;
                    j = (s[c] + smask[i]) * (i == 0 ? 1 : i);
                    j = j % 233 + 7;
                    ret += ((char)j).ToString();
                }
            }
            return ret;

        }
        /// <summary>
        /// When true, ShowError only appends to Errors; nothing is shown or thrown.
        /// </summary>
        public static bool DontShowErrors { get; set; }
        /// <summary>
        /// Shared by every caller; it grows with each suppressed error and is not cleared anywhere
        /// in this class.
        /// </summary>
        public static List<string> Errors = new List<string>();
        /// <summary>
        /// Reports an error in one of three ways, checked in order. It records the error in Errors
        /// when DontShowErrors is set, otherwise shows a modal message box on the desktop, and
        /// otherwise throws an Exception carrying Place and the text. Callers in this class reach
        /// their fallback return values only in the first two modes.
        /// </summary>
        public static void ShowError(string errorText, string Place)
        {
            if (DontShowErrors)
                Errors.Add("In " + Place + ": " + errorText);
            else
                if (!NSCCommon.IsWebApp)
                    MessageBox.Show(errorText, Place, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                else
                    throw new Exception("In " + Place + ": " + errorText);

        }
        #region GUI Related
        public static void SaveFormProperties(Form form, int userid)
        {
            SaveFormProperties(form, userid.ToString());

        }
        /// <summary>
        /// Writes the window state, Top, Left, Height and Width, one per line, to
        /// user&lt;userid&gt;\&lt;form name&gt;.fp beside the executable, creating the folder when
        /// needed; any exception is swallowed.
        /// </summary>
        public static void SaveFormProperties(Form form, string userid)
        {
            try
            {
                // Skips saving when the form lies above or left of -20 or has no size; a minimized
                // window, which Windows places at -32000, fails this test, so its last saved
                // position is kept.
                if (form.Top >= -20 && form.Left >= -20 && form.Height > 0 && form.Width > 0)
                {
                    string fileName = "user" + userid + "\\" + form.Name + ".fp";
                    fileName = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), fileName);
                    if (!Directory.Exists(Path.GetDirectoryName(fileName)))
                        Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                    StreamWriter sw = new System.IO.StreamWriter(fileName);
                    // A minimized state is stored as Normal so the saved state is never Minimized;
                    // the value is written as its integer code.
                    sw.WriteLine((int)(form.WindowState == FormWindowState.Minimized ? FormWindowState.Normal : form.WindowState));
                    sw.WriteLine(form.Top);
                    sw.WriteLine(form.Left);
                    sw.WriteLine(form.Height);
                    sw.WriteLine(form.Width);
                    sw.Close();
                }
            }
            catch (Exception x) { }
        }

        public static void LoadFormProperties(Form form, int userid)
        {
            LoadFormProperties(form, userid.ToString());

        }
        /// <summary>
        /// Restores what SaveFormProperties wrote, reading lines in the same order. A missing file
        /// counts as success and leaves the form as it is. A parse error or other exception falls
        /// back to a normal, centered window. An out-of-range value returns at once: values already
        /// applied stay, nothing further is set, and the fallback does not run.
        /// </summary>
        public static void LoadFormProperties(Form form, string userid)
        {
            bool succeeded = false;
            try
            {
                string fileName = "user" + userid + "\\" + form.Name + ".fp";
                fileName = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), fileName);
                if (!Directory.Exists(Path.GetDirectoryName(fileName)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                }
                if (File.Exists(fileName))
                {
                    // using closes the file on the early returns and on a line that fails to parse.
                    using (System.IO.StreamReader reader = new System.IO.StreamReader(fileName))
                    {
                        int y;
                        // The saved window state is read past and not applied.
                        reader.ReadLine();
                        y = int.Parse(reader.ReadLine());
                        // Top is accepted from -20 up to the primary screen's working-area height.
                        // For a 1040-pixel-tall working area, a saved 1100 returns before
                        // StartPosition changes, so the form opens where it otherwise would.
                        if (y < -20 || y > Screen.PrimaryScreen.WorkingArea.Height) return;
                        // Manual start position is needed for the Top and Left assignments to take
                        // effect when the form is shown.
                        form.StartPosition = FormStartPosition.Manual;
                        form.Top = y;
                        y = int.Parse(reader.ReadLine());
                        // Left is checked against the working-area width; a failure here leaves
                        // Top already applied.
                        if (y < -20 || y > Screen.PrimaryScreen.WorkingArea.Width) return;
                        form.Left = y;
                        // Size is restored only for resizable borders, so fixed-size forms keep
                        // their designed size.
                        if (form.FormBorderStyle == FormBorderStyle.Sizable || form.FormBorderStyle == FormBorderStyle.SizableToolWindow)
                        {
                            y = int.Parse(reader.ReadLine());
                            // A negative height or width stops the restore, while zero passes this
                            // check.
                            if (y < 0) return;
                            form.Height = y;
                            y = int.Parse(reader.ReadLine());
                            if (y < 0) return;
                            form.Width = y;
                        }
                        reader.Close();
                    }
                }
                succeeded = true;
            }
            catch (Exception x) { }
            // succeeded is false here only after an exception; the early returns above never reach
            // this block.
            if (!succeeded)
            {
                form.WindowState = FormWindowState.Normal;
                // CenterScreen is kept; any other start position becomes CenterParent.
                if (form.StartPosition != FormStartPosition.CenterScreen)
                    form.StartPosition = FormStartPosition.CenterParent;
            }
        }

        public static string InputBox(string txt, string caption)
        {
            return InputBox(txt, caption, "");
        }
        /// <summary>
        /// Shows fInputBox modally with the prompt, caption and starting text, and returns the
        /// entered text on OK. Any other result returns an empty string, so a cancel looks the same
        /// as an empty entry.
        /// </summary>
        public static string InputBox(string txt, string caption, string defaultValue)
        {
            fInputBox fib = new fInputBox();
            fib.label1.Text = txt;
            fib.Text = caption;
            fib.textBox1.Text = defaultValue;
            if (fib.ShowDialog() == DialogResult.OK)
            {
                return fib.textBox1.Text;
            }
            return "";
        }
        #endregion

        #region OleDb stuff
        public static OleDbConnection OpenOleDbConnection(string connectionString)
        {
            return OpenOleDbConnection(connectionString, OpenConnectionDefaultRetryTimes);
        }
        /// <summary>
        /// Same retry loop as OpenSQLConnection but for OleDb. It has no blank-string check, no
        /// ConnectionFailed event and no pool clearing. In a web app it waits 15 seconds after
        /// every failure, the last one included.
        /// </summary>
        public static OleDbConnection OpenOleDbConnection(string connectionString, int retryTimes)
        {
            OleDbConnection retconn = null;
            int i = 0;
            int sleeptxt = 15;
            while (retryTimes == -1 || i != retryTimes + 1)
            {
                try
                {
                    retconn = new OleDbConnection(connectionString);
                    retconn.Open();
                    return retconn;
                }
                catch (Exception e)
                {

                    try
                    {
                        retconn.Close();
                    }
                    catch (Exception x) { }
                    try
                    {
                        retconn.Dispose();
                    }
                    catch (Exception x) { }
                    retconn = null;

                    if (!NSCCommon.IsWebApp)
                    {
                        NSMessageBoxForm frm = new NSMessageBoxForm();
                        if (NSCCommon.Language == NSCCommon.Languages.Farsi)
                            frm.Design("امکان اتصال به بانک اطلاعاتی وجود ندارد.:\r\n" + HidePassword(connectionString) + "\r\nتلاش مجدد در  " + sleeptxt + " ثانیه...\r\n\r\n\r\n" + e.ToString(), "خطا در اتصال به بانک اطلاعاتی", MessageBoxButtons.RetryCancel);
                        else
                            frm.Design("Could not connect to database:\r\n" + HidePassword(connectionString) + "\r\nTrying again in " + sleeptxt + " seconds...\r\n\r\n\r\n" + e.ToString(), "Error connecting to database", MessageBoxButtons.RetryCancel);
                        frm.TopMost = true;
                        frm.Show();
                        for (int j = 0; j < sleeptxt * 2; j++)
                        {
                            Application.DoEvents();
                            if (frm.DialogResult == DialogResult.Cancel)
                            {
                                frm.Close();
                                // retconn is null here, so Cancel returns null at once.
                                return retconn;
                            }
                            if (frm.DialogResult == DialogResult.Retry)
                            {
                                frm.Close();
                                // As in the SQL version, this offsets the i++ below, so a manual
                                // Retry does not use up an attempt.
                                i--;
                                break; // jump out of for
                            }
                            System.Threading.Thread.Sleep(500);
                        }
                        frm.Close();
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(sleeptxt * 1000);
                    }

                }
                i++;
            }
            return retconn;
        }
        /// <summary>
        /// Mirrors CloseSQLConnection: it closes and disposes with errors ignored, then sets the
        /// caller's variable to null.
        /// </summary>
        public static void CloseOleDbConnection(ref OleDbConnection conn)
        {
            if (conn == null)
                return;
            try
            {
                conn.Close();
            }
            catch (Exception x)
            {
            }
            try
            {
                conn.Dispose();
            }
            catch (Exception x)
            {
            }
            conn = null;
        }

        /// <summary>
        /// Masks the value after the first occurrence of "password", matched case-insensitively:
        /// from after the next '=' up to the next ';' or the end, each character becomes '*'. For
        /// "Server=s;Password=abc;Uid=u" the result is "Server=s;Password=***;Uid=u". Without a '='
        /// after the match nothing is masked; a null string throws.
        /// </summary>
        public static string HidePassword(string conString)
        {
            int i = conString.ToLower().IndexOf("password");
            if (i < 0)
                return conString;
            i += "password".Length;
            StringBuilder sb = new StringBuilder(conString);
            while (i < sb.Length && sb[i] != '=')
                i++;
            i++;
            while (i < sb.Length && sb[i] != ';')
                sb[i++] = '*';
            return sb.ToString();
        }

        /// <summary>
        /// Opens through OpenOleDbConnection and returns the first column of the first row, or null
        /// when there is no connection or the command fails; the connection is closed in finally.
        /// </summary>
        public static object RunOleDbScalar(string ConnString, string Sql)
        {
            OleDbConnection retconn = OpenOleDbConnection(ConnString);
            if (retconn == null)
                return null;
            OleDbCommand newOleDbCommand = new OleDbCommand(Sql, retconn);
            object retValue = null;
            try
            {
                retValue = newOleDbCommand.ExecuteScalar();
            }
            catch (Exception x)
            {
                ShowError("Error running command '" + Sql + "' on connection string; '" + HidePassword(ConnString) + "'\r\n" + x.ToString(), "RunOleDbScalar");
            }
            finally { CloseOleDbConnection(ref retconn); }
            return retValue;
        }
        /// <summary>
        /// Returns the rows affected, 0 when no connection could be opened, and -10 when the
        /// command fails, matching the RunSqlNonQuery convention.
        /// </summary>
        public static int RunOleDbNonQuery(string ConnString, string Sql)
        {
            OleDbConnection retconn = OpenOleDbConnection(ConnString);
            if (retconn == null)
                return 0;
            OleDbCommand newOleDbCommand = new OleDbCommand(Sql, retconn);
            int retValue = 0;
            try
            {
                retValue = newOleDbCommand.ExecuteNonQuery();
            }
            catch (Exception x)
            {
                ShowError("Error running command '" + Sql + "' on connection string; '" + HidePassword(ConnString) + "'\r\n" + x.ToString(), "RunOleDbNonQuery");
                retValue = -10;
            }
            finally { CloseOleDbConnection(ref retconn); }
            return retValue;
        }

        /// <summary>
        /// Runs on the caller's connection without a null check. OleDbDataAdapter.Fill opens and
        /// closes a closed connection itself and leaves an open one open.
        /// </summary>
        public static System.Data.DataSet RunOleDbQuery(OleDbConnection conn, string Sql)
        {
            OleDbCommand newOleDbCommand = new OleDbCommand(Sql, conn);
            OleDbDataAdapter sda = new OleDbDataAdapter();
            System.Data.DataSet retDataSet = new System.Data.DataSet();
            try
            {
                sda.SelectCommand = newOleDbCommand;
                sda.Fill(retDataSet);
            }
            catch (Exception x)
            {
                ShowError("Error running command '" + Sql + "'\r\n" + x.ToString(), "RunOleDbQuery");
                retDataSet = null;
            }
            sda.Dispose();
            return retDataSet;
        }

        /// <summary>
        /// Opens its own connection, delegates to the overload above, and closes it in finally even
        /// when ShowError throws.
        /// </summary>
        public static System.Data.DataSet RunOleDbQuery(string ConnString, string Sql)
        {
            OleDbConnection retconn = OpenOleDbConnection(ConnString);
            if (retconn == null)
                return null;
            System.Data.DataSet retDataSet;
            try { retDataSet = RunOleDbQuery(retconn, Sql); }
            finally { CloseOleDbConnection(ref retconn); }
            return retDataSet;
        }

        #endregion

        /// <summary>
        /// Starts sCMDFile with sArguments and the given window style, in workingDir unless it is
        /// empty. With async false it waits for the process to exit; in both cases it returns true
        /// once the process has started. It returns false, with err set to the exception text, if
        /// starting or waiting fails; the exit code is not checked.
        /// </summary>
        public static bool RunCMD(string sCMDFile, string sArguments, bool async, string workingDir, ProcessWindowStyle winStyle, out string err)
        {
            Process cmd = new Process();
            err = "";
            try
            {
                cmd.StartInfo.FileName = sCMDFile;
                cmd.StartInfo.Arguments = sArguments;
                if (workingDir != "")
                    cmd.StartInfo.WorkingDirectory = workingDir;
                cmd.StartInfo.WindowStyle = winStyle;
                cmd.Start();
                // The Dispose in finally releases only this Process object; with async true the
                // started program keeps running.
                if (async == false)
                    cmd.WaitForExit();
                return true;
            }
            catch (Exception x)
            {
                err = x.ToString();
            }
            finally { cmd.Dispose(); }
            return false;
        }
    } // class_end

}
