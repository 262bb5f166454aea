/*
 * Supplies tickets through one shared instance, either from a comma-delimited file or from an HTTP
 * request's query string. OpenFile loads the file into a table, renames its first column to Title,
 * and records the start row, the start serial number and the file's write time. SaveState writes
 * these to TPSettings so RecoverLastSavedState can reopen the same file at the same row, but only
 * if the file still exists unchanged. Get turns a 1-based row into a clPrintableTicket and makes
 * that row current, which also moves CurrentSerialNumber.
 */
using System;



namespace TicketPrinter
{
	public class clTicketProvider
	{

		public int TotalRecord {get; private set;}
		public int CurrentRecord {get; set;}
		public int StartSerialNumber {get; private set;}
        /// <summary>
        /// Serial numbers count down as the row advances. With StartSerialNumber 100 and 10 rows,
        /// row 1 gives 109 and row 10 gives 100. The setter solves the same formula for
        /// StartSerialNumber, so the current row takes the given serial.
        /// </summary>
        public int CurrentSerialNumber 
        {
            get { return StartSerialNumber - CurrentRecord + TotalRecord; } 
            set { StartSerialNumber = value + CurrentRecord - TotalRecord; }
        }

		public static clTicketProvider Instance;
        /// <summary>
        /// Null until a file loads; Get returns null while it is null.
        /// </summary>
        System.Data.DataTable Source;
        public string ErrorMsg;

        string filename;
        /// <summary>
        /// Last write time of the file in UTC ticks, or DateTime.MinValue ticks when no file is
        /// open.
        /// </summary>
        long fileTimeStamp;

        static clTicketProvider ()
        {
            Instance = new clTicketProvider();
        }

        private clTicketProvider()
        {

            Source = null;
            ErrorMsg = "";

            filename = "";
            fileTimeStamp = DateTime.MinValue.Ticks;
        }

		public bool OpenFile (string filename, int startRecord, int startSerialNumber)
        {
            return OpenFile(filename, startRecord, startSerialNumber, true);
        }

        private bool OpenFile (string filename, int startRecord, int startSerialNumber, bool reset)
		{
            // The public overload resets first, which clears the state and saves the cleared
            // state; recovery skips that step and keeps its saved values.
            if (reset)
                Reset();

            try
            {

                Source = AlbeDex.NSImporter.ReadDelimited(filename, true, ",").Tables[0];
                // The first column is renamed so Get can read the title as "Title" whatever the
                // file's header says.
                Source.Columns[0].ColumnName = "Title";
                TotalRecord = Source.Rows.Count;
                CurrentRecord = startRecord;
                StartSerialNumber = startSerialNumber;
                this.filename = filename;
                System.IO.FileInfo fi = new System.IO.FileInfo(filename);
                fileTimeStamp = fi.LastWriteTimeUtc.Ticks;
            }
            catch (Exception e)
            {
                // A failed read keeps the message, clears all state and saves it, so a later
                // recovery finds no file name.
                ErrorMsg = e.Message;
                Reset();
                return false;
            }

            ErrorMsg = "";
            SaveState();
            return true;
		}

        public void Reset ()
        {
            Source = null;
            TotalRecord = 0;
            CurrentRecord = 1;
            StartSerialNumber = 0;
            filename = "";
            fileTimeStamp = DateTime.MinValue.Ticks;
            SaveState();
        }

        public bool RecoverLastSavedState()
        {

            if (TPSettings.LastFileName == "")
            {
                ErrorMsg = "No file to open.";
                return false;
            }

            if (!System.IO.File.Exists(TPSettings.LastFileName))
            {
                ErrorMsg = "File is deleted or moved.";
                return false;
            }

            System.IO.FileInfo fi = new System.IO.FileInfo(TPSettings.LastFileName);

            // A file rewritten since it was opened is refused, because the saved row and serial
            // refer to the file as it was then.
            if (fi.LastWriteTimeUtc.Ticks != TPSettings.FileTimeStamp)
            {
                ErrorMsg = "File is changed since last use.";
                return false;
            }

            return OpenFile(TPSettings.LastFileName, TPSettings.LastRowPrinted, TPSettings.LastSerialStartFrom, false);
        }


        public bool SaveState()
        {
            TPSettings.LastFileName = filename;
            TPSettings.FileTimeStamp = fileTimeStamp;
            TPSettings.LastRowPrinted = CurrentRecord;
            TPSettings.LastSerialStartFrom = StartSerialNumber;

            return TPSettings.Save();
        }


        /// <summary>
        /// CurrentRecord is set before the range check, so even an out-of-range request moves the
        /// position. Date is parsed with the machine's culture, and a bad Date, assignedSeats,
        /// sectionType, seat or Barcode throws to the caller. The empty batchSize gives no ticket
        /// count line for rows without a barcode.
        /// </summary>
        public clPrintableTicket Get(int currentRecord)
        {

            CurrentRecord = currentRecord;

            if (Source == null || CurrentRecord > Source.Rows.Count || CurrentRecord < 1 )
                return null;

            System.Data.DataRow row = Source.Rows[CurrentRecord - 1];

            clPrintableTicket t = new clPrintableTicket(
                 CurrentSerialNumber,
                 row["CompanyName"].ToString(),
                 row["url"].ToString(),
                 row["Venue"].ToString(),
                 row["address"].ToString(),
                 row["Title"].ToString(), 
                 row["Title2"].ToString(),
                 DateTime.Parse(row["Date"].ToString().Trim(new char[] { '"', ' ' })),
                 Int32.Parse(row["assignedSeats"].ToString()) != 0,
                 Int32.Parse(row["sectionType"].ToString()),
                 row["Section"].ToString(),
                 row["row"].ToString(),
                 Int32.Parse(row["seat"].ToString()),
                 row["Price"].ToString(),
                 row["ServiceCharge"].ToString(),
                 Int64.Parse(row["Barcode"].ToString()),
                 row["G"].ToString(),
                 row["Notes"].ToString(),
                 ""
                );


            return t;

        }

        /// <summary>
        /// Date arrives as a tick count and assignedSeats as "true" or "false", and the serial
        /// number is 0. A missing or malformed numeric or boolean parameter throws.
        /// </summary>
        internal clPrintableTicket GetTicket (System.Net.HttpListenerContext context)
        {
            System.Collections.Specialized.NameValueCollection qs = context.Request.QueryString;
            clPrintableTicket t = new clPrintableTicket(
                 0, 
                 qs["CompanyName"],
                 qs["url"],
                 qs["Venue"],
                 qs["address"],
                 qs["Title"],
                 qs["Title2"],
                 new DateTime(Int64.Parse(qs["Date"].Trim(new char[] { '"', ' ' }))),
                 Boolean.Parse(qs["assignedSeats"]),
                 Int32.Parse(qs["sectionType"]),
                 qs["Section"],
                 qs["row"],
                 Int32.Parse(qs["seat"]),
                 qs["Price"],
                 qs["ServiceCharge"],
                 Int64.Parse(qs["Barcode"]),
                 qs["G"],
                 qs["Notes"],
                 qs["batchSize"]
                );


            return t;

        }

	}
}
