/*
 * Runs NSCCommon's SQL helpers and NSCDBClass2 records against the SQL Server named by the
 * ALBEDEX_SQL environment variable. The static constructor of Sql creates the Items table and
 * registers Item once; each test class calls Sql.Ready in its constructor to make that happen
 * first, and clears the shared Errors list so a test can assert on its own errors. SqlHelperTests
 * cover plain queries, transactions, failures and connection retry; RecordTests cover saving,
 * loading, deleting, serialized fields, multi-row loads, blobs, transactions, events and table
 * creation through record classes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AlbeDex;
using Xunit;

namespace AlbeDex.Tests
{
    /// <summary>A record class, as a caller of the library writes one.</summary>
    [NSSerializedField]
    public class Item : NSCDBClass2
    {
        /// <summary>
        /// Plain fields map by name to Items columns; id is the key column passed to Initialize and
        /// an IDENTITY column in the table.
        /// </summary>
        public int id;
        public string title;
        public int qty;
        public DateTime made;
        public bool sold;
        public decimal price;
        /// <summary>
        /// Marked as serialized, so the value travels as JSON in the serializedProps column rather
        /// than in a column of its own.
        /// </summary>
        [NSSerializedField] public string color;

        /// <summary>
        /// Ties the type to the connection string, the Items table and its id key; Sql's static
        /// constructor calls it once after creating the table.
        /// </summary>
        public static void Init() { Initialize(typeof(Item), Sql.ConnectionString, "Items", "id"); }

        /// <summary>
        /// Resets every field, made to a fixed date rather than default(DateTime).
        /// </summary>
        public override void MakeEmpty()
        {
            id = 0; title = ""; qty = 0; made = new DateTime(2000, 1, 1); sold = false; price = 0; color = "";
        }

        /// <summary>
        /// Undoes the work done under the Transaction and Connection that InitTransaction set up,
        /// closes that connection, and drops the transaction reference.
        /// </summary>
        public void Rollback()
        {
            Transaction.Rollback();
            NSCCommon.CloseSQLConnection(ref Connection);
            Transaction = null;
        }
    }

    /// <summary>
    /// No table exists for Note at first; the CreateTable test builds Notes from its fields.
    /// </summary>
    public class Note : NSCDBClass2
    {
        public int id;
        public string text;

        public static void Init() { Initialize(typeof(Note), Sql.ConnectionString, "Notes", "id"); }

        public override void MakeEmpty() { id = 0; text = ""; }
    }

    /// <summary>A record whose long column notes is a member, before the serialized column.</summary>
    [NSSerializedField]
    public class Doc : NSCDBClass2
    {
        public int id;
        /// <summary>
        /// Maps to an ntext column that comes before serializedProps in Docs; the insert test
        /// checks that tag still reaches its serialized column.
        /// </summary>
        public string notes;
        [NSSerializedField] public string tag;

        public static void Init() { Initialize(typeof(Doc), Sql.ConnectionString, "Docs", "id"); }

        public override void MakeEmpty() { id = 0; notes = ""; tag = ""; }
    }

    /// <summary>The SQL Server stand-in that test.sh starts.</summary>
    static class Sql
    {
        /// <summary>
        /// Null when the variable is not set.
        /// </summary>
        public static readonly string ConnectionString = Environment.GetEnvironmentVariable("ALBEDEX_SQL");

        /// <summary>
        /// Runs once, on first use of Sql: errors are collected rather than shown, Items is created
        /// with the serializedProps and picture columns the record tests need, and Item is
        /// registered.
        /// </summary>
        static Sql()
        {
            NSCCommon.DontShowErrors = true;
            NSCCommon.RunSqlNonQuery(ConnectionString, "Create Table Items ( [id] [int] IDENTITY , [title] [nvarchar] (100) , [qty] [int], [made] [datetime], " +
                "[sold] [bit], [price] [decimal](18,2), [serializedProps] [ntext], [picture] [image]) on [primary]");
            Item.Init();
        }

        /// <summary>
        /// Empty on purpose: calling it forces the static constructor to run before a test touches
        /// the database.
        /// </summary>
        public static void Ready() { }

        /// <summary>
        /// count(*) comes back as a boxed object, hence the conversion.
        /// </summary>
        public static int Count(string table) { return Convert.ToInt32(NSCCommon.RunSqlScalar(ConnectionString, "select count(*) from " + table)); }
    }

    public class SqlHelperTests
    {
        readonly string cs = Sql.ConnectionString;
        /// <summary>
        /// Errors is static, so it is cleared per test before any assertion on it.
        /// </summary>
        public SqlHelperTests() { Sql.Ready(); NSCCommon.Errors.Clear(); }

        [Fact]
        public void QueriesRunWithAndWithoutParametersAndInATransaction()
        {
            // DDL affects no rows and gives -1, each insert 1, an update matching nothing 0; Dune
            // gets id 1 and Emma id 2, which the scalar query then finds.
            Assert.Equal(-1, NSCCommon.RunSqlNonQuery(cs, "Create Table Books ( [id] [int] IDENTITY , [name] [nvarchar] (50) ) on [primary]"));
            Assert.Equal(1, NSCCommon.RunSqlNonQuery(cs, "insert into Books (name) values (N'Dune')"));
            Assert.Equal(1, NSCCommon.RunSqlNonQuery(cs, "insert into Books (name) values (@n)", -1, true, new[] { new SqlParameter("@n", "Emma") }));
            Assert.Equal(0, NSCCommon.RunSqlNonQuery(cs, "update Books set name = 'x' where id = 99"));
            Assert.Equal("Emma", NSCCommon.RunSqlScalar(cs, "select name from Books where id = @id", -1, new[] { new SqlParameter("@id", 2) }));
            DataSet ds = NSCCommon.RunSqlQuery(cs, "select name from Books where name like @p order by name", new[] { new SqlParameter("@p", "%m%") });
            Assert.Equal(new[] { "Emma" }, ds.Tables[0].Rows.Cast<DataRow>().Select(r => r["name"]).ToArray());
            Assert.True(NSCCommon.DBObjectExists(cs, "Books"));
            Assert.False(NSCCommon.DBObjectExists(cs, "NoSuchTable"));

            // Passing the open connection and transaction lets delete (2 rows), count (0) and
            // select see uncommitted work; after rollback a fresh connection counts 2 again.
            SqlConnection conn = NSCCommon.OpenSQLConnection(cs);
            SqlTransaction tx = conn.BeginTransaction();
            Assert.Equal(2, NSCCommon.RunSqlNonQuery(cs, "delete from Books", conn, tx));
            Assert.Equal(0L, Convert.ToInt64(NSCCommon.RunSqlScalar(cs, "select count(*) from Books", conn, tx)));
            Assert.Empty(NSCCommon.RunSqlQuery(cs, "select * from Books", null, conn, tx).Tables[0].Rows);
            tx.Rollback();
            NSCCommon.CloseSQLConnection(ref conn);
            Assert.Equal(2, Sql.Count("Books"));
            Assert.Empty(NSCCommon.Errors);
        }

        [Fact]
        public void StoredProcedureRunsByName()
        {
            NSCCommon.RunSqlNonQuery(cs, "Create Table Scores ( [who] [nvarchar] (20) , [points] [int] ) on [primary]");
            NSCCommon.RunSqlNonQuery(cs, "insert into Scores (who, points) values ('a', 5)");
            NSCCommon.RunSqlNonQuery(cs, "insert into Scores (who, points) values ('b', 9)");
            NSCCommon.RunSqlNonQuery(cs, "CREATE PROCEDURE TopScores @min int AS select who from Scores where points >= @min");
            DataSet ds = NSCCommon.RunStoreProcQuery(cs, "TopScores", new[] { new SqlParameter("@min", 6) });
            Assert.Equal("b", ds.Tables[0].Rows.Cast<DataRow>().Single()["who"]);
            Assert.True(NSCCommon.DBObjectExists(cs, "TopScores"));
        }

        [Fact]
        public void FailedCommandsAreReportedNotThrown()
        {
            // A failing command gives -10 and a failing query null, and each adds one message
            // naming the missing table, hence exactly 2 errors.
            Assert.Equal(-10, NSCCommon.RunSqlNonQuery(cs, "update NoSuchTable set x = 1"));
            Assert.Null(NSCCommon.RunSqlQuery(cs, "select * from NoSuchTable"));
            Assert.Equal(2, NSCCommon.Errors.Count);
            Assert.Contains("NoSuchTable", NSCCommon.Errors[0]);
        }

        [Fact]
        public void ACommandThatThrowsInAWebAppStillReleasesItsConnection()
        {
            // With a pool of one connection, if the failed call kept its connection, the next call
            // would wait on the pool and time out after 3 seconds. Web-app mode with errors shown
            // makes the failure throw instead of being collected; the finally block restores the
            // static values the other tests expect.
            string onePooled = cs + ";Max Pool Size=1;Connect Timeout=3";
            NSCCommon.IsWebApp = true;
            NSCCommon.DontShowErrors = false;
            NSCCommon.OpenConnectionDefaultRetryTimes = 0;
            try
            {
                Assert.Throws<Exception>(() => NSCCommon.RunSqlScalar(onePooled, "select x from NoSuchTable"));
                Assert.Equal(1, Convert.ToInt32(NSCCommon.RunSqlScalar(onePooled, "select 1")));
            }
            finally
            {
                NSCCommon.IsWebApp = false;
                NSCCommon.DontShowErrors = true;
                NSCCommon.OpenConnectionDefaultRetryTimes = 3;
            }
        }

        [Fact]
        public void ServerThatIsNotThereGivesNullWithOrWithoutTheRetryWindow()
        {
            // Port 1 on loopback with a 2 second timeout is expected to refuse the connection;
            // CanOpenSQLConnection must give false and a message.
            string nowhere = "Server=127.0.0.1,1;User Id=sa;Password=secret;Encrypt=false;Connect Timeout=2";
            string error;
            Assert.False(NSCCommon.CanOpenSQLConnection(nowhere, 0, out error));
            Assert.NotEqual("", error);

            NSCCommon.IsWebApp = true;
            // In web-app mode the failure gives null without opening a window.
            try { Assert.Null(NSCCommon.OpenSQLConnection(nowhere, 0)); }
            finally { NSCCommon.IsWebApp = false; }

            string shown = null;
            // Outside web-app mode with 3 retries a NSMessageBoxForm appears; the timer records
            // its title and control texts and presses cmdCancel so OpenSQLConnection can return
            // null.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                NSMessageBoxForm box = Application.OpenForms.OfType<NSMessageBoxForm>().FirstOrDefault();
                if (box == null) return;
                timer.Stop();
                shown = box.Text + "|" + string.Join("|", box.Controls.Cast<Control>().Select(c => c.Text));
                ((Button)box.Controls.Find("cmdCancel", true)[0]).PerformClick();
            };
            timer.Start();
            Assert.Null(NSCCommon.OpenSQLConnection(nowhere, 3));
            timer.Dispose();
            Assert.StartsWith("Error connecting to database|", shown);
            // The shown text must carry the connection string with the password masked.
            Assert.Contains("Password=******", shown);
        }
    }

    public class RecordTests
    {
        /// <summary>
        /// Same setup as SqlHelperTests: the Items table exists and the shared error list starts
        /// empty.
        /// </summary>
        public RecordTests() { Sql.Ready(); NSCCommon.Errors.Clear(); }

        static Item NewItem(string title, int qty)
        {
            // made includes seconds so the round trip checks the full time, and color exercises
            // the serialized column.
            return new Item { title = title, qty = qty, made = new DateTime(2026, 3, 4, 5, 6, 7), sold = true, price = 12.5m, color = "red" };
        }

        [Fact]
        public void SaveInsertsThenUpdatesLoadReadsBackAndDeleteRemoves()
        {
            var events = new List<string>();
            // Registers per-type callbacks, each given the record id; one save as insert, one as
            // update and one delete must fire them in that order.
            NSCDBClass2.SetHandlers(typeof(Item), id => events.Add("new " + id), id => events.Add("edit " + id), id => events.Add("delete " + id));
            Item item = NewItem("Lamp", 3);
            item.id = 999; // an id that matches no row: inserted, and the identity is read back
            Assert.True(item.Save());
            Assert.NotEqual(999, item.id);
            // Row count kept so the second save is shown to update in place rather than insert.
            int id = item.id, rows = Sql.Count("Items");

            item.qty = 4;
            Assert.True(item.Save());
            Assert.Equal(id, item.id);
            Assert.Equal(rows, Sql.Count("Items"));

            Item loaded = new Item();
            Assert.True(loaded.Load(id));
            Assert.Equal(new object[] { "Lamp", 4, new DateTime(2026, 3, 4, 5, 6, 7), true, 12.5m, "red" },
                new object[] { loaded.title, loaded.qty, loaded.made, loaded.sold, loaded.price, loaded.color });
            // LoadText reads a single column of the current record by name.
            Assert.Equal("Lamp", loaded.LoadText("title"));
            Assert.True(loaded.IsEqualTo(item));

            Assert.True(loaded.Delete());
            Assert.False(new Item().Load(id));
            Assert.Equal(new[] { "new " + id, "edit " + id, "delete " + id }, events);
            Assert.Empty(NSCCommon.Errors);
        }

        [Fact]
        public void ReadOnlyIdentityIsLeftOutOfTheUpdate()
        {
            // Captures the SQL that Save writes to Trace; exactly one update line must appear,
            // setting title but leaving out the identity id.
            var trace = new StringWriter();
            var listener = new TextWriterTraceListener(trace);
            Trace.Listeners.Add(listener);
            try
            {
                Item item = NewItem("Desk", 1);
                item.Save();
                item.title = "Table";
                item.Save();
                Trace.Flush();
            }
            finally { Trace.Listeners.Remove(listener); }
            // Single fails on zero or several matches, so the first save must be an insert and the
            // second the only update.
            string update = trace.ToString().Split('\n').Single(l => l.Contains("update Items set"));
            Assert.Contains("title=@title", update);
            Assert.DoesNotContain("id=@id", update);
        }

        [Fact]
        public void SerializedFieldsTravelInTheirColumnOnly()
        {
            Item item = NewItem("Vase", 2);
            item.color = "blue";
            item.Save();
            Assert.Contains("\"color\":\"blue\"", item.LoadText("serializedProps"));
            Item loaded = new Item();
            loaded.Load(item.id);
            Assert.Equal("blue", loaded.color);
            loaded.color = "green";
            // The argument's value is listed first and this object's second, one line per changed
            // field.
            Assert.Equal("color: \"blue\"  =>  \"green\"\r\n", loaded.AuditDifferrences(item));
        }

        [Fact]
        public void MultiLoadWalksToTheEndAndListsMatchTheCondition()
        {
            // Clears Multi rows left by earlier runs so the walk sees exactly three.
            NSCDBClass2.Delete(" where title like 'Multi%'", typeof(Item));
            for (int i = 1; i <= 3; i++) NewItem("Multi" + i, i).Save();
            SqlParameter[] p = { new SqlParameter("@t", "Multi%") };

            Item walker = new Item();
            var seen = new List<string>();
            // With the third argument true the reader stays open and LoadNext moves row by row in
            // qty order; once it has run out, LoadNext keeps returning false.
            for (bool more = walker.Load(" where title like @t order by qty", p, true); more; more = walker.LoadNext()) seen.Add(walker.title);
            Assert.Equal(new[] { "Multi1", "Multi2", "Multi3" }, seen);
            Assert.False(walker.LoadNext());

            // LoadMultiple returns the records in the query's order, here qty descending.
            Assert.Equal(new[] { "Multi3", "Multi2", "Multi1" },
                NSCDBClass2.LoadMultiple<Item>(" where title like @t order by qty desc", new[] { new SqlParameter("@t", "Multi%") }).Select(x => x.title));

            Item distinct = new Item();
            Assert.True(distinct.Load(" where title = @t", new[] { new SqlParameter("@t", "Multi2") }, false, true));
            Assert.Equal(2, distinct.qty);

            // {0} and {1} are placeholders that GetDataReader fills in for Item; Fill then maps
            // the current row, including the serialized color.
            using (SqlDataReader dr = new Item().GetDataReader("select {0} from {1} where title = 'Multi3'", null))
            {
                Assert.True(dr.Read());
                Item filled = new Item();
                Assert.True(filled.Fill(dr));
                Assert.Equal(3, filled.qty);
                Assert.Equal("red", filled.color);
            }
        }

        [Fact]
        public void NullColumnsLoadAsTheMembersDefaults()
        {
            // Only title is set, so the other columns are NULL; loading must give the members'
            // type defaults (0, default(DateTime), false, 0m), not MakeEmpty's values.
            NSCCommon.RunSqlNonQuery(Sql.ConnectionString, "insert into Items (title) values ('Bare')");
            Item bare = new Item();
            Assert.True(bare.Load(" where title = 'Bare'", null));
            Assert.Equal(new object[] { 0, default(DateTime), false, 0m }, new object[] { bare.qty, bare.made, bare.sold, bare.price });
            Assert.Empty(NSCCommon.Errors);
        }

        [Fact]
        public void FailedQueryGivesAnEmptyListAndAnError()
        {
            // An unknown column yields an empty list, not null, and exactly one collected error.
            Assert.Empty(NSCDBClass2.LoadMultiple<Item>(" where nosuchcolumn = 1", null));
            Assert.Single(NSCCommon.Errors);
        }

        [Fact]
        public void InsertKeepsSerializedFieldsAfterAMappedLongColumn()
        {
            // notes and picture sit before serializedProps in Docs; the insert must still write
            // both notes and the serialized tag.
            NSCCommon.RunSqlNonQuery(Sql.ConnectionString, "Create Table Docs ( [id] [int] IDENTITY , [notes] [ntext], [picture] [image], [serializedProps] [ntext] ) on [primary]");
            Doc.Init();
            Doc doc = new Doc { notes = "long text", tag = "draft" };
            Assert.True(doc.Save());
            Assert.Equal("long text", doc.LoadText("notes"));
            Doc loaded = new Doc();
            Assert.True(loaded.Load(doc.id));
            Assert.Equal("draft", loaded.tag);
        }

        [Fact]
        public void BlobIsReadBackAsWritten()
        {
            Item item = NewItem("Photo", 1);
            item.Save();
            // 300 bytes counting down from 255 and wrapping: i = 256 gives 255 again, i = 299
            // gives 212; SaveToBlob must report all 300 bytes written and LoadFromBlob must return
            // them unchanged.
            byte[] data = Enumerable.Range(0, 300).Select(i => (byte)(255 - i)).ToArray();
            Assert.Equal(300, item.SaveToBlob("picture", new MemoryStream(data)));
            MemoryStream back = new MemoryStream();
            item.LoadFromBlob("picture", back);
            Assert.Equal(data, back.ToArray());
            Assert.True(item.EmptyBlob("picture"));
        }

        [Fact]
        public void TransactionRollbackUndoesTheSave()
        {
            int rows = Sql.Count("Items");
            Item item = NewItem("Undone", 1);
            // The transaction lives on the item, so Save and both Loads run on its connection;
            // rolling back leaves the row count as before.
            Assert.True(item.InitTransaction(IsolationLevel.ReadCommitted, null));
            Assert.True(item.Save());
            Assert.True(item.Load(item.id));
            Assert.True(item.Load(item.id)); // a second load keeps the transaction's connection
            item.Rollback();
            Assert.Equal(rows, Sql.Count("Items"));
        }

        [Fact]
        public void BeforeSaveCanCancelTheSave()
        {
            Item item = NewItem("Cancelled", 1);
            // The event args are NSBeforeModifyEventArgs; setting Cancel makes Save return false
            // before any insert, so id stays 0.
            item.BeforeSave += (s, e) => ((NSBeforeModifyEventArgs)e).Cancel = true;
            Assert.False(item.Save());
            Assert.Equal(0, item.id);
        }

        [Fact]
        public void CreateTableMakesATableOfTheRecordsFields()
        {
            // CreateTable builds and runs Create Table from the fields (int key as IDENTITY,
            // string as nvarchar(100)) and records a notice as the last entry in Errors.
            Note.Init();
            string query = new Note().CreateTable();
            Assert.StartsWith(" Create Table Notes ( [id] [int] IDENTITY , [text] [nvarchar] (100) ", query);
            Assert.Equal("In CreateTable: A simple table named Notes created successfully!\r\n Modify this table for exact needs!", NSCCommon.Errors.Last());
            Assert.True(NSCCommon.DBObjectExists(Sql.ConnectionString, "Notes"));
        }
    }
}
