/*
 * Maps derived record classes to SQL Server tables by reflection, copying instance fields to and
 * from columns whose names match, ignoring case. Per-type settings and schema data live in a
 * static dictionary keyed by the derived type: the connection string, table name, id column,
 * column lists and ordinal maps. Initialize must run for a type before any instance is built,
 * since the constructor checks it. Load, LoadNext, Fill and LoadMultiple read rows into members,
 * and Save probes for the id to choose between an update and an insert. Delete removes rows, and
 * the blob methods stream a single column by the current id. A connection and transaction attached
 * through InitTransaction or SetTransaction are used by Load, Save, Delete, LoadText and the blob
 * methods, which then leave them open.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;
using System.Reflection;
using System.Collections;
using System.IO;
using System.Linq;
using System.Web.Script.Serialization;

//***************************************************
// A base class that handles loading & saving from/to DB
// Dependency: NSCCommon (Class with global common functions)
//***************************************************
namespace AlbeDex
{
    public abstract class NSCDBClass2
    {
        /// <summary>
        /// Reported to an error handler so it can tell which kind of operation failed. The methods
        /// here pass Save, Load or Delete.
        /// </summary>
        public enum NSCDBAction { Save, Load, Delete, RunQuery, RunNonQuery };
        /// <summary>
        /// Receives the object that failed, which is null from the static Delete overloads called
        /// without a sender. It also gets the short exception message, the full text with SQL and
        /// parameter values, the command, a title and the exception. The exception is null when
        /// Save reports an affected-row count of zero.
        /// </summary>
        public delegate void NSCDBErrorHandler(NSCDBClass2 sender, NSCDBAction action, string orgError, string fullError, string command, string title, Exception exception );

        /// <summary>
        /// Applied to every SqlCommand created in this class, including the schema read and the
        /// blob block commands.
        /// </summary>
        public static readonly int TIMEOUT = 120; // SQL Command Timeout in Seconds
        /// <summary>
        /// Entries are created by Initialize or SetHandlers. Other static and instance members use
        /// the indexer, so a type that was never registered fails with KeyNotFoundException.
        /// </summary>
        private static Dictionary<Type, NSDBClassInternal> internals = null;//for all calsses deriving from this base class
        /// <summary>
        /// When not null, the instance ConnectionString getter returns this for every derived type.
        /// Static paths such as getFields, GetConnectionString and the static Delete read the
        /// per-type string instead and do not see it.
        /// </summary>
        private static string tmpConnectionString = null;
        
        protected SqlConnection Connection;//When caller public function begins a transaction, we should use that connection or transaction
        protected SqlTransaction Transaction;

        /// <summary>
        /// When null, errors go to NSCCommon.ShowError. When set, errors are passed to this
        /// delegate and nothing is shown.
        /// </summary>
        public NSCDBErrorHandler ErrorHandler;
        /// <summary>
        /// Set by InitTransaction and subscribed there to the InfoMessage event of the connection
        /// it opens.
        /// </summary>
        protected SqlInfoMessageEventHandler MessageHandler;

        /// <summary>
        /// Called by the constructor, at the start of every Load and LoadNext, and after a
        /// successful Delete. It must reset every mapped member, because loadFields only overwrites
        /// members that have a matching column.
        /// </summary>
        public abstract void MakeEmpty();

        /// <summary>
        /// The dictionary is created once, before any static member or constructor of a derived
        /// type can reach it.
        /// </summary>
        static NSCDBClass2()
        {
            internals = new Dictionary<System.Type, AlbeDex.NSDBClassInternal>();
        }

        /// <summary>
        /// Kept open between Load with multi set and the following LoadNext or EndMultiLoad calls,
        /// together with dr below.
        /// </summary>
        private SqlConnection conn = null;
        /// <summary>
        /// Holds the open reader of a multi load. LoadFromBlob also assigns this field.
        /// </summary>
        private SqlDataReader dr = null;

        /// <summary>
        /// A type registered only through SetHandlers fails here with the "not initialized"
        /// exception. Handlers are copied from the per-type lists into this instance's events, so
        /// handlers added later with SetHandlers only reach objects created afterwards.
        /// </summary>
        protected NSCDBClass2()
        {
            if (!internals[GetType()].initialized) throw new Exception("Class not initialized yet");
            MakeEmpty();

            Type t = GetType();
            foreach (NSObjectModified action in internals[t].OnNew) OnNew += action;
            foreach (NSObjectModified action in internals[t].OnEdit) OnEdit += action;
            foreach (NSObjectModified action in internals[t].OnDelete) OnDelete += action;
        }
        /// <summary>
        /// Reuses an existing entry, which keeps handlers already added by SetHandlers, then reads
        /// the table schema. initialized is set whether or not getFields managed to read anything.
        /// With an empty connection string, the column lists and maps keep whatever values they had
        /// before.
        /// </summary>
        protected static void Initialize(Type type, string connectionString1, string tableName1, string idField1)
        {
            if (!internals.ContainsKey(type)) internals.Add(type, new NSDBClassInternal());
            NSDBClassInternal inte = internals[type];
            
            inte.connectionString = connectionString1;
            inte.tableName = tableName1;
            inte._idField = idField1;

            getFields(inte);

            inte.initialized = true;
        }
        /// <summary>
        /// Exact string comparison picks the types to change. Unlike SetConnectionString, the
        /// schema is not read again.
        /// </summary>
        public static void UpdateConnectionString(string oldConnectionString, string newConnectionString)
        {
            foreach (NSDBClassInternal temp in internals.Values.Where(x=>x.connectionString == oldConnectionString))
                temp.connectionString = newConnectionString;
        }
        /// <summary>
        /// These three events receive the record id. The constructor fills them from the per-type
        /// lists, and Save and Delete raise them after success.
        /// </summary>
        protected event NSObjectModified OnNew;
        protected event NSObjectModified OnEdit;
        protected event NSObjectModified OnDelete;
       
        /// <summary>
        /// Lets outside code raise OnNew for this instance without going through Save.
        /// </summary>
        public void FireOnNew(int id)
        {
            if (OnNew != null) OnNew(id);
        }

        public void FireOnEdit(int id)
        {
            if (OnEdit != null) OnEdit(id);
        }

        public void FireOnDelete(int id)
        {
            if (OnDelete != null) OnDelete(id);
        }

        /// <summary>
        /// May run before Initialize, because it creates the entry when missing. Each call appends,
        /// so calling it twice for a type registers the handlers twice. The lists are read by the
        /// constructor and by the static Delete(int, Type).
        /// </summary>
        public static void SetHandlers(Type type, NSObjectModified onNew, NSObjectModified onEdit, NSObjectModified onDelete)
        {
            if (!internals.ContainsKey(type)) internals.Add(type, new NSDBClassInternal());
            NSDBClassInternal inte = internals[type];
            inte.OnNew.Add(onNew);
            inte.OnEdit.Add(onEdit);
            inte.OnDelete.Add(onDelete);
        }
        
        /// <summary>
        /// return all non binary fields coma delimited, fieldname.fieldname in sql -- e.g. Account.accountName, ...
        /// </summary>
        protected string NonBlobFields { 
            // GetNonBlobFields already rewrites the registered name. The second Replace handles a
            // derived class overriding TableName. For example, with orgTableName "Account" and
            // TableName returning "Account2", " Account.accountName " becomes "
            // Account2.accountName ".
            get { 
                string fields = GetNonBlobFields(GetType());
                if (TableName != internals[GetType()].orgTableName) fields = fields.Replace(
                    internals[GetType()].orgTableName, TableName);
                // The JSON column is appended last, so loadFields finds it at FieldCount - 1.
                if (HasSerializedfields) fields += ",serializedProps ";
                return fields;
            } 
        }

        /// <summary>
        /// Returns table-qualified names padded with one space on each side, for example "
        /// Account.accountID, Account.accountName ". Blob columns are left out.
        /// </summary>
        public static string GetNonBlobFields(Type type)
        {
            // tableName and orgTableName differ only when getFields has not rebuilt the lists
            // since tableName changed. One case is an empty connection string, where getFields
            // returns early.
            if (internals[type].tableName != internals[type].orgTableName)
                return internals[type].nonBlobFields.Replace(internals[type].orgTableName, internals[type].tableName);
            else
                return internals[type].nonBlobFields;
        }
   
        /// <summary>
        /// return all fields coma delimited, spaces are added at beginning and end of return value
        /// </summary>
        protected string AllFields { 
            // The names here are unqualified, so the Replace only changes a column name that
            // contains the original table name as text.
            get { 
                string fields = GetAllFields(GetType());
                if (TableName != internals[GetType()].orgTableName)
                    fields = fields.Replace(internals[GetType()].orgTableName, TableName);
                // As in NonBlobFields, the JSON column is appended last so it is the final reader
                // column.
                if (HasSerializedfields) fields += ",serializedProps ";
                return fields;
            } }

        /// <summary>
        /// Includes blob columns, unqualified, in schema order.
        /// </summary>
        public static string GetAllFields(Type type)
        {
            if (internals[type].tableName != internals[type].orgTableName)
                return internals[type].allFields.Replace(internals[type].orgTableName, internals[type].tableName);
            else
                return internals[type].allFields;
        }

        //*** ConnectionString
        public static string GetConnectionString(Type type)
        {
            return internals[type].connectionString;
        }

        /// <summary>
        /// Reads the schema again through the new connection string, rebuilding the lists and maps.
        /// </summary>
        public static void SetConnectionString(Type type, string value)
        {
            internals[type].connectionString = value;
            getFields(internals[type]);
        }

        /// <summary>
        /// Affects every derived type at once. Passing null restores the per-type strings.
        /// </summary>
        public static void SetTmpConnectionString(string conn)
        {
            tmpConnectionString = conn;
        }
        protected string ConnectionString { 
            get 
            {
                return tmpConnectionString ?? GetConnectionString(GetType());
            } 
            set { SetConnectionString(GetType(), value); } 
        }
        //***  TableName

        public static string GetTableName(Type type)
        {
            return internals[type].tableName;
        }

        /// <summary>
        /// Reads the schema of the new table, which also resets orgTableName to it.
        /// </summary>
        public static void SetTableName(Type type, string value)
        {
 	        internals[type].tableName = value;
            getFields(internals[type]);
        }
        /// <summary>
        /// Overriding this getter sends instance SQL to another table, while the column lists still
        /// come from the registered table's schema.
        /// </summary>
        protected virtual string TableName {
            get { return GetTableName(GetType()); }
            set { SetTableName(GetType(), value); } }

        //*** idField
        //the field which will be  used as an autonumber field

        public static string getidField(Type type)
        {
            return internals[type]._idField;
        }

        /// <summary>
        /// Re-reading the schema recomputes isIDReadOnly for the new column.
        /// </summary>
        public static void SetidField(Type type, string value)
        {
            internals[type]._idField = value;
            getFields(internals[type]);
        }
        /// <summary>
        /// The id column name also serves as the member name for idValue. That lookup is
        /// case-sensitive, unlike the column matching elsewhere.
        /// </summary>
        protected String idField { 
            get { return getidField(GetType()); } 
            set { SetidField(GetType(), value); } }

        /// <summary>
        /// Get or sets the first (zero based) of the idField. Returns 0 on error while retrieving the value
        /// </summary>
        public int idValue
        {
            // GetField without IgnoreCase needs the member name to match idField exactly. The cast
            // to int throws InvalidCastException if the member has another type.
            get
            {
                Type ct = GetType();
                FieldInfo fid = ct.GetField(idField, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (fid == null)
                {
                    NSCCommon.ShowError("Cannot get the id field", "NSCDBClass.idValue");
                    return 0;
                }
                return (int)fid.GetValue(this);
            }
            // Used by Save to store the key. If no member matches, the error is shown and the
            // object is unchanged.
            private set
            {
                Type ct = GetType();
                FieldInfo fid = ct.GetField(idField, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (fid == null)
                {
                    NSCCommon.ShowError("Cannot get set id field", "NSCDBClass.idValue");
                }
                else fid.SetValue(this, value);
            }
        }

        /// <summary>
        /// Builds a SQL literal from a value. A null becomes '', a bool becomes '1' or '0', and an
        /// enum becomes its number, which requires an int underlying type for the unboxing cast. A
        /// DateTime is formatted as month/day/year with a 24-hour time. Strings get an N prefix and
        /// doubled quotes, so O'Neil becomes N'O''Neil'. Other values are quoted ToString output.
        /// </summary>
        private string DBValue(Object o)
        {
            if (o == null) return "''";
            else if (o is bool) return ((bool)o ? "'1'" : "'0'");
            else if (o is Enum) return "'" + ((int)o).ToString() + "'";
            else if (o is DateTime) return "'" + ((DateTime)o).ToString("MM/dd/yyyy HH:mm:ss") + "'";
            else
            {
                string str = o.ToString();
                str = str.Replace("'", "''");
                if (o is string) return "N'" + str + "'";
                else return "'" + str + "'";
            }
        }
        /// <summary>
        /// The stored map value is the signed one-based ordinal, so Abs minus 1 gives the reader
        /// column. For example, a read-only third column stored as -3 is read from index 2. The
        /// reader's columns must follow the order of the list the map was built with. The queries
        /// built from NonBlobFields or AllFields keep that order, and a custom select given to
        /// LoadMultiple must keep it too.
        /// </summary>
        private void loadFields(SqlDataReader dr, FieldInfo[] mf, bool includeBlobFields = false)
        {
            Hashtable whichHash = includeBlobFields ? internals[GetType()].dbfields : internals[GetType()].dbnonblobfields;
            for (int i = 0; i < mf.Length; i++)
            {
                // Members without a matching column keep their current values, which Load and
                // LoadNext have already reset through MakeEmpty.
                if (whichHash.Contains(mf[i].Name.ToLower()))
                {
                    var j = Math.Abs((int)whichHash[mf[i].Name.ToLower()])-1;
                    Object o = dr.GetValue(j);
                    if (o == DBNull.Value)
                    {
                        // DBNull becomes "" for string members and the type's default for all
                        // others: 0, false, DateTime.MinValue, or null for a reference type.
                        if (mf[i].FieldType.Name == "String") o = "";
                        else o = mf[i].FieldType.IsValueType ? Activator.CreateInstance(mf[i].FieldType) : null;
                    }
                    // Going through the text lets a column read as int or double be stored in a
                    // decimal member, which SetValue alone rejects. For example, a double 2.5
                    // becomes "2.5" and then 2.5m.
                    if (mf[i].FieldType == typeof(decimal)) o = Decimal.Parse(o.ToString());
                    // SetValue throws ArgumentException when the column's type does not fit the
                    // member, for example a bigint column into an int member. Load and Fill catch
                    // this and report it.
                    mf[i].SetValue(this, o );
                }
            }
            // DBNull turns into "", which Deserialize ignores, so the marked members keep their
            // emptied values.
            if (HasSerializedfields)
            {
                int i = dr.FieldCount-1;
                Object o = dr.GetValue(i);
                if (o == DBNull.Value) o = "";
                Deserialize(o.ToString());
            }
        }


        /// <summary>
        /// Get the List of fields and data types in the table this class represents
        /// Called at most only upon Init. Doesn't involve the member variables
        /// </summary>
        private static void getFields(NSDBClassInternal inte )
        {

            // Without a connection string nothing is read, and the previous lists and maps stay.
            if (String.IsNullOrEmpty(inte?.connectionString?.Trim())) return;

            SqlConnection conn = null;
            SqlCommand stringComm = null;
            SqlDataReader dr = null;

            try
            {
                conn = NSCCommon.OpenSQLConnection(inte.connectionString);

                // "top 0" returns no rows but still gives the reader its column schema.
                stringComm = new SqlCommand(String.Format("select top 0 * from {0}  with(nolock)", inte.tableName), conn);
                stringComm.CommandTimeout = TIMEOUT;
                dr = null;

                dr = stringComm.ExecuteReader(CommandBehavior.SingleRow);
                getFields(dr, inte);

            }
            catch (Exception ex)
            {
                // Failures are shown rather than thrown, so Initialize and the setters go on with
                // the old metadata.
                NSCCommon.ShowError(ex.ToString(), "GetField: Error getting fields from " + inte.tableName);
            }
            finally
            {
                NSCCommon.CloseSQLConnection(ref conn);
                // When ExecuteReader failed, dr is still null, and the exception from Close is
                // swallowed by the empty catch.
                try
                {
                    dr.Close();
                }
                catch (Exception)
                {
                    ;
                }
            } 
        }

        /// <summary>
        /// Example for table Accounts with an identity id, a name, and a photo image column, which
        /// is long: dbfields becomes id=-1, name=2, photo=3, and dbnonblobfields becomes id=-1,
        /// name=2. allFields is " id, name, photo ", nonBlobFields is " Accounts.id, Accounts.name
        /// ", and blobFields is "photo". The +1 lets the first column carry a sign, since -0 equals
        /// 0.
        /// </summary>
        private static void getFields(SqlDataReader dr, NSDBClassInternal inte)
        {
            // Records which name the lists contain, so the table-name getters can rewrite them by
            // text replacement.
            inte.orgTableName = inte.tableName;
            Hashtable dbfields = new Hashtable();
            Hashtable dbnonblobfields = new Hashtable();
            inte.allFields = "";
            inte.nonBlobFields = "";
            inte.blobFields = "";
            DataTable schemaTable = dr.GetSchemaTable();


            // Counts only non-long columns, so dbnonblobfields ordinals match the positions in a
            // select of NonBlobFields.
            int nonblobindex = 0;
            for (int i = 0; i < dr.FieldCount; i++)
            {
                // A negative value marks a column the schema reports as read-only, such as an
                // identity or computed column. Save leaves such columns out of its SET and INSERT
                // lists.
                dbfields.Add(dr.GetName(i).ToLower(), ((bool)schemaTable.Rows[i]["IsReadOnly"] ? -1 : 1) * (i + 1));
                // When the id column is read-only, Save reads @@IDENTITY after an insert to learn
                // the new key.
                if (dr.GetName(i).ToLower() == inte._idField.ToLower())
                    inte.isIDReadOnly = (bool)schemaTable.Rows[i]["IsReadOnly"];
                if (inte.allFields != "") inte.allFields += ", ";
                inte.allFields += dr.GetName(i);
                if (!(bool)schemaTable.Rows[i]["IsLong"])
                {
                    if (inte.nonBlobFields != "") inte.nonBlobFields += ", ";
                    inte.nonBlobFields += inte.tableName + "." + dr.GetName(i);
                    dbnonblobfields.Add(dr.GetName(i).ToLower(), ((bool)schemaTable.Rows[i]["IsReadOnly"] ? -1 : 1) * (nonblobindex + 1));
                    nonblobindex++;
                }
                else
                {
                    if (inte.blobFields != "") inte.blobFields += ", ";
                    inte.blobFields += dr.GetName(i);
                }
            }
            // The padding lets callers drop the lists straight into format strings, next to
            // keywords.
            inte.allFields = " " + inte.allFields + " ";
            inte.nonBlobFields = " " + inte.nonBlobFields + " ";
            inte.dbfields = dbfields;
            inte.dbnonblobfields = dbnonblobfields;
        }

        /// <summary>
        /// Matches the CLR type name case-insensitively. For example, FieldType.Name "Int32"
        /// becomes "int32" and maps to int, and "String" maps to nvarchar.
        /// </summary>
        private string sqlType(String typeName)
        {
            String[,] typeMap = {
                                {"int", "int"},
                                {"int32", "int"},
                                {"int64", "BigInt"},
								{"char", "char"},
                                {"datetime", "datetime"},
                                {"decimal", "decimal"},
                                {"float", "float"},//4 bytes float
                                {"string", "nvarchar"},
                                {"double", "numeric"},
                                {"bool", "bit"},
                                {"boolean", "bit"}            
            };

            string lowerTypeName = typeName.ToLower();
            for (int i = 0; i <= typeMap.GetUpperBound(0); i++)
                if (lowerTypeName == typeMap[i, 0]) return typeMap[i, 1];
            // Any name missing from the map is reported and then treated as int, so CreateTable
            // still produces a statement.
            NSCCommon.ShowError("Unknown corresponding data type for type '" + typeName + "'. Assuming 'int'", "NSCDBClass.sqlType");
            return "int";
        }

        /// <summary>
        /// Replaces any earlier Connection with a newly opened one and begins a transaction on it.
        /// Returns false only when the open fails. Committing or rolling back, and closing the
        /// connection, are left to the caller through the protected fields.
        /// </summary>
        public bool InitTransaction(IsolationLevel isolationLevel, SqlInfoMessageEventHandler MessageHandler)
        {
            Transaction = null;
            Connection = NSCCommon.OpenSQLConnection(ConnectionString);
            if (Connection == null) return false;
            Transaction = Connection.BeginTransaction(isolationLevel);
            // The parameter shadows the field, so the field is stored through this.
            this.MessageHandler = MessageHandler; 
            if (MessageHandler != null) Connection.InfoMessage += MessageHandler;
            return true;
        }

        /// <summary>
        /// Lets several objects share one connection and transaction, so their Save and Delete
        /// calls join it. Passing null detaches the object, and later operations open their own
        /// connections again.
        /// </summary>
        public void SetTransaction(SqlConnection conn, SqlTransaction trans, NSCDBErrorHandler errorHandler)
        {
            if (Connection != conn) Connection = conn;
            if (Transaction != trans) Transaction = trans;
            if (ErrorHandler != errorHandler) ErrorHandler = errorHandler;
            if (this.MessageHandler != MessageHandler) this.MessageHandler = MessageHandler;
        }
        
        /// <summary>
        /// Builds CREATE TABLE from the derived type's instance fields. For an int id and a string
        /// name with idField "id", it gives "Create Table T ( [id] [int] IDENTITY , [name]
        /// [nvarchar] (100) ) on [primary]". The query text is returned whether or not execution
        /// succeeded.
        /// </summary>
        public string CreateTable()
        {
            SqlConnection conn = null;
            SqlCommand stringComm = null;
            string query = " Create Table " + TableName + " ( ";
            Type ct = GetType();
            // The base class's own fields (connection, transaction, handlers) are not record columns.
            FieldInfo[] mf = ct.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(f => f.DeclaringType != typeof(NSCDBClass2)).ToArray();
            string typeName = "";
            for (int i = 0; i < mf.Length; i++)
            {
                if (i > 0) query += ", ";
                
                typeName = sqlType(mf[i].FieldType.Name);
                query += "[" + mf[i].Name + "] [" + typeName + "]";
                // The substring test matches both char and nvarchar, so each gets a length of 100.
                if (typeName.ToLower().IndexOf("char") != -1) query += " (100) ";
                if (mf[i].Name == idField)
                {
                    query += " IDENTITY ";
                }
            }
            query += ") on [primary]";
            try
            {
                conn = NSCCommon.OpenSQLConnection(ConnectionString);

                stringComm = new SqlCommand(query, conn);
                stringComm.CommandTimeout = TIMEOUT;

                // ExecuteNonQuery returns -1 for a DDL statement such as CREATE TABLE, so a
                // successful run takes the else branch. Both outcomes are shown through ShowError.
                int ret = stringComm.ExecuteNonQuery();
                if (ret == 0)
                    NSCCommon.ShowError("Expecting atleast 1 affected rows while reported: 0", "CreateTable: Error creating table " + TableName);
                else
                    NSCCommon.ShowError("A simple table named " + TableName + " created successfully!\r\n Modify this table for exact needs!", "CreateTable");

            }
            catch (Exception ex)
            {
                NSCCommon.ShowError(ex.ToString() + "\r\n" + stringComm.CommandText + commandParameters(stringComm.Parameters), "GetField: Error getting fields from " + TableName);
            }
            finally
            {
                NSCCommon.CloseSQLConnection(ref conn);
            }
            return query;
        }


        /// <summary>
        /// The key function to load all member fields from 'db'. 
        /// </summary>
        /// <param name="SqlCondition">All conditinal stuffs of sql command (including the 'where' keyword)</param>
        public virtual bool Load(string SqlCondition, SqlParameter[] sqlParams)
        {
            // Loads only the first matching row and closes the connection afterwards.
            return Load(SqlCondition, sqlParams, false);
        }

        public virtual bool Load(int id)
        {
            // The id is written into the SQL as a literal, qualified with the table name, for
            // example " where Account.accountID = 5 ".
            return Load(String.Format(" where {0}.{1} = {2} ", TableName, idField, id), null, false);
        }

        public virtual bool Load(string SqlCondition, SqlParameter[] SqlParameters, bool multi)
        {
            return Load(SqlCondition, SqlParameters, multi, false);
        }
        public virtual bool Load(string SqlCondition, SqlParameter[] SqlParameters, bool multi, bool distinct)
        {
            return Load(SqlCondition, SqlParameters, multi, distinct, false);
        }
        /// <summary>
        /// The main loader. The condition text is appended unchanged after the table name, so it
        /// must start with where, order by or similar. With multi set and a row found, the reader
        /// and connection stay open in the fields for LoadNext.
        /// </summary>
        public virtual bool Load(string SqlCondition, SqlParameter[] SqlParameters, bool multi, bool distinct, bool leaveConnectionOpen)
        {
            // A cancelled BeforeLoad returns before MakeEmpty, so the object keeps its current
            // values.
            if (this.BeforeLoad != null)
            {
                NSBeforeModifyEventArgs e = new NSBeforeModifyEventArgs();
                this.BeforeLoad(this, e);
                if (e.Cancel) return false;
            }
            // The object is emptied first, so a load that finds no row or fails leaves it empty.
            MakeEmpty();
            bool retVal = false;
            Type t = GetType();

            // conn is still set after a multi load that was not finished, or after an earlier call
            // with leaveConnectionOpen.
            if (conn != null)//A mulri load can be in progress
            {
                // With leaveConnectionOpen set, or when it is the caller's transaction connection,
                // the earlier connection is kept and reused below.
                if (!leaveConnectionOpen && conn != Connection) NSCCommon.CloseSQLConnection(ref conn);
                try
                {
                    dr.Close();
                }
                catch (Exception)
                {
                    ;
                }
                dr = null;
            }
            // Order of choice: the kept connection, then the transaction connection, then a new
            // one.
            if (conn == null)
                conn = Connection;
            if (conn == null) conn = NSCCommon.OpenSQLConnection(ConnectionString);
            // If no connection could be opened, ExecuteReader below throws and the failure is
            // reported through HandleError.
            if (conn == null) retVal = false;

            // For Load(5) on table Account with id accountID, this gives "select
            // Account.accountID, Account.accountName  from Account  with(nolock)  where
            // Account.accountID = 5 ".
            SqlCommand stringComm = new SqlCommand(String.Format("select {0} {1} from {2}  with(nolock) {3}",
                distinct ? " distinct" : "", NonBlobFields, TableName, SqlCondition), conn, Transaction);
            stringComm.CommandTimeout = TIMEOUT;
            stringComm.Parameters.Clear();
            // AddRange attaches these SqlParameter objects to this command. A SqlParameter
            // belonging to one collection raises an ArgumentException when added to another, so
            // the same instances cannot be passed to a later call.
            if (SqlParameters != null) stringComm.Parameters.AddRange(SqlParameters);
            dr = null;
            Stopwatch sw = WatchLog.StartStopwatch();
            try
            {
                // The SingleRow hint only applies to single loads. A multi load needs the full
                // result.
                dr = stringComm.ExecuteReader(multi ? CommandBehavior.Default : CommandBehavior.SingleRow);
                FieldInfo[] mf = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (dr.Read())
                {
                    loadFields(dr, mf, false);
                    retVal = true;
                }

                // A multi load with a row keeps dr open. In every other case the reader is closed
                // here.
                if (!multi || !retVal)
                {
                    dr.Close();
                    dr = null;
                }
            }
            catch (Exception ex)
            {
                HandleError(ex.Message, ex.ToString() + stringComm.CommandText + commandParameters(stringComm.Parameters),
                "CommonLoad1: Error loading from " + TableName, "", NSCDBAction.Load, ex);

            }
            // The connection is closed only when no rows remain to be read (a single load, or a
            // multi load that found none or failed), the caller did not ask to keep it open, and
            // it does not belong to a caller's transaction.
            if ((!multi || !retVal) && !leaveConnectionOpen && Connection == null) NSCCommon.CloseSQLConnection(ref conn);
            WatchLog.StopStopwatch(sw, stringComm);
            // OnLoaded fires only after a row was read, with null event args.
            if (retVal)
                if (OnLoaded != null)
                    OnLoaded(this, null);

            return retVal;
        }
        /// <summary>
        ///  The funtion behind selecting all lists of a NSCDBClass for a GridView. 
        /// </summary>
        /// <param name="SelectTemplate">The select command, where {0} is replaced by the field list and {1} by the table name</param>
        /// <param name="includeBlobFields">Is false, so more Binary field does not slow down Load.<para></para>
        /// set to true when need field need to be loaded with GetValue(columnName)</param>
        public virtual SqlDataReader GetDataReader(string SelectTemplate, SqlParameter[] SqlParameters, bool includeBlobFields = false)
        {
            // Always opens its own connection. CommandBehavior.CloseConnection makes closing or
            // disposing the returned reader close that connection, so the caller must do so. The
            // template goes through String.Format, so other braces in it must be doubled. For
            // example, "select {0} from {1} where active = 1".
            SqlConnection conn = NSCCommon.OpenSQLConnection(ConnectionString);
            // A failed open returns null without any report.
            if (conn == null) return null;

            SqlCommand stringComm = new SqlCommand(String.Format(
                SelectTemplate, includeBlobFields ? AllFields : NonBlobFields, TableName), conn, Transaction);
            stringComm.CommandTimeout = TIMEOUT;
            stringComm.Parameters.Clear();
            if (SqlParameters != null) stringComm.Parameters.AddRange(SqlParameters);

            SqlDataReader dr = null;
            Stopwatch sw = WatchLog.StartStopwatch();
            try
            {
                // On failure below, the connection is closed, the error reported and null
                // returned.
                dr = stringComm.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (Exception ex)
            {
                NSCCommon.CloseSQLConnection(ref conn);
                HandleError(ex.Message, ex.ToString() + stringComm.CommandText + commandParameters(stringComm.Parameters),
                "GetDataReader: Error loading from " + TableName, "", NSCDBAction.Load, ex);
            }
            WatchLog.StopStopwatch(sw, stringComm);
            return dr;
        }

        /// <summary>
        /// Compares members that are non-blob columns or marked NSSerializedField. Marked
        /// properties are left out, since only fields are scanned. Each difference adds a line such
        /// as `name: "Ann"  =&gt;  "Anna"`. A type mismatch or a null oldObject ends in the catch,
        /// which reports the error and returns "".
        /// </summary>
        public string AuditDifferrences<T>(T oldObject) where T: NSCDBClass2
        {
            try
            {
                Type ct = this.GetType();
                if (ct != oldObject.GetType())
                {
                    throw new Exception("Both objects must be of the same type in AuditDifferrences");
                }
                FieldInfo[] mf = ct.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                StringBuilder ret = new StringBuilder();
                
                for (int i = 0; i < mf.Length; i++)
                {
                    if (internals[this.GetType()].dbnonblobfields.Contains(mf[i].Name.ToLower()) || mf[i].GetCustomAttributes(typeof(NSSerializedField), true).Length > 0 )
                    {
                        // object.Equals compares the two values, so a null on either side is a
                        // difference and not an error.
                        if (!object.Equals(mf[i].GetValue(this), mf[i].GetValue(oldObject)))
                            ret.AppendFormat("{0}: \"{1}\"  =>  \"{2}\"\r\n", mf[i].Name, mf[i].GetValue(oldObject), mf[i].GetValue(this));
                    }
                }
                return ret.ToString();
            }
            catch (Exception ex)
            {
                HandleError(ex.Message, ex.ToString(), "CommonLoad12: Error filling from " + TableName, "", NSCDBAction.Load, ex);
            }
            return "";            
        }

        /// <summary>
        /// True when DifferrentFields finds no member whose value differs between the two objects.
        /// </summary>
        public bool IsEqualTo<T>(T oldObject) where T : NSCDBClass2
        {
            return ! DifferrentFields(oldObject).Any();
        }

        /// <summary>
        /// Uses the same member selection as AuditDifferrences but returns the FieldInfo objects.
        /// After a reported error it returns null.
        /// </summary>
        public List<FieldInfo> DifferrentFields<T>(T oldObject) where T : NSCDBClass2
        {
            try
            {
                Type ct = this.GetType();
                if (ct != oldObject.GetType())
                {
                    throw new Exception("Both objects must be of the same type in AuditDifferrences");
                }
                List<FieldInfo> ret = new List<FieldInfo>();
                FieldInfo[] mf = ct.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                
                for (int i = 0; i < mf.Length; i++)
                {
                    if (internals[this.GetType()].dbnonblobfields.Contains(mf[i].Name.ToLower()) || mf[i].GetCustomAttributes(typeof(NSSerializedField), true).Length > 0)
                    {
                        if (!object.Equals(mf[i].GetValue(this), mf[i].GetValue(oldObject)))
                            ret.Add(mf[i]);
                    }
                }
                return ret;
            }
            catch (Exception ex)
            {
                HandleError(ex.Message, ex.ToString(), "CommonLoad12: Error filling from " + TableName, "", NSCDBAction.Load, ex);
            }
            return null;            
        }

        /// <summary>
        /// Copies the reader's current row, so the caller must already have called Read. MakeEmpty
        /// is not called and no load events fire. includeBlobFields must match the list the reader
        /// was selected with, or the column indexes shift.
        /// </summary>
        public bool Fill(SqlDataReader dr, bool includeBlobFields = false)
        {
            bool retVal = false;
            try
            {
                Type ct = GetType();
                FieldInfo[] mf = ct.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                loadFields(dr, mf, includeBlobFields);
                retVal = true;
            }
            catch (Exception ex)
            {
                HandleError(ex.Message, ex.ToString(), "CommonLoad12: Error filling from " + TableName, "", NSCDBAction.Load, ex);
            }

            return retVal;
        }


        /// <summary>
        /// Routes errors to this object's ErrorHandler.
        /// </summary>
        private void HandleError(string orgError, string fullError, string title, string command, NSCDBAction action, Exception exception)
        {
            HandleError(ErrorHandler, this, orgError, fullError, title, command, action, exception);
        }

        private static void HandleError(NSCDBErrorHandler ErrorHandler, NSCDBClass2 sender, string orgError, string fullError,
            string title, string command, NSCDBAction action, Exception exception)
        {
            // Without a handler, the full text, including the SQL and parameter values, is shown
            // to the user.
            if (ErrorHandler == null)
                NSCCommon.ShowError(fullError, title);
            else
                ErrorHandler(sender, action, orgError, fullError, command, title, exception);
        }

        /// <summary>
        /// Loads all objects returned by the query or matching the condition
        /// </summary>
        /// <param name="SqlConditionOrQuery">It will run the query if it starts with select.
        /// otherwise it will run it as select {fields} from TableName followed by the condition</param>
        /// <param name="sqlParams">SqlParameter[] to be used in sql query</param>
        /// <param name="includeBlobFields">False if the caller only needs non blob fields
        /// Set to true when you run a query and able to get values by GetValue_xxx for fields casted from blob fields</param>
        public static List<T> LoadMultiple<T>(string SqlConditionOrQuery, SqlParameter[] sqlParams, bool includeBlobFields = false) where T : NSCDBClass2
        {
            // T needs a public parameterless constructor, because Activator.CreateInstance is
            // used. The first instance only supplies the connection, table and field lists. A text
            // whose lowercase, trimmed form starts with "select " is used as the template. Any
            // other text is treated as a condition, so "where active = 1" becomes "select {0} from
            // {1}  with (nolock) where active = 1".
            List<T> l = new List<T>();
            T temp = (T)Activator.CreateInstance(typeof(T));
            // Disposing the reader at the end of the using block also closes the connection,
            // through CommandBehavior.CloseConnection.
            using (SqlDataReader dr = temp.GetDataReader(SqlConditionOrQuery.ToLower().Trim().StartsWith("select ") ? SqlConditionOrQuery :
                "select {0} from {1}  with (nolock) " + SqlConditionOrQuery, sqlParams, includeBlobFields)) 
            {
                // GetDataReader gives null after it reports an error; the list is then empty.
                while (dr != null && dr.Read())
                {
                    // A new instance per row runs the constructor each time, which empties it and
                    // attaches the registered handlers.
                    temp = (T)Activator.CreateInstance(typeof(T));
                    temp.Fill(dr, includeBlobFields);
                    l.Add(temp);
                }
            }
            return l;
        }
        /// <summary>
        /// Continues a Load called with multi set that returned true. A typical loop is: if
        /// (o.Load(cond, p, true)) do { ... } while (o.LoadNext());. MakeEmpty runs first, so after
        /// the last row the object is empty and false is returned.
        /// </summary>
        public virtual bool LoadNext()
        {
            MakeEmpty();
            if (conn == null || dr == null) return false;

            bool retVal = false;
            Type t = GetType();
            FieldInfo[] mf = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (dr.Read())
            {
                loadFields(dr, mf, false);
                retVal = true;
                if (OnLoaded != null)
                    OnLoaded(this, null);
            }
            else
            {
                // When the rows run out, the reader is closed and so is the connection, unless it
                // belongs to a caller's transaction.
                dr.Close();
                if (Connection == null) NSCCommon.CloseSQLConnection(ref conn);
                dr = null;
            }
            return retVal;
        }

        /// <summary>
        /// Ends a multi load before LoadNext has returned false. The empty catch covers a reader
        /// that is already null.
        /// </summary>
        public void EndMultiLoad()
        {
            if (Connection == null) NSCCommon.CloseSQLConnection(ref conn);
            try
            {
                dr.Close();
            }
            catch (Exception)
            {
                ;
            }
            dr = null;
        }

        /// <summary>
        /// Assign text from a field of the TableName from Load/Create to the return value
        /// </summary>
        /// <param name="fieldName">Field from TableName</param>
        /// <returns>Value of fieldName from TableName</returns>
        public virtual string LoadText(string fieldName)
        {
            // Reads one column of the row with the current idValue through ExecuteScalar.
            // fieldName is placed into the SQL unchanged, so it can be a column name or an
            // expression. Returns "" when there is no row or the value is NULL. Unlike the other
            // loaders, it rethrows after reporting an error.
            string retVal = "";
            SqlConnection conn = Connection == null ? NSCCommon.OpenSQLConnection(ConnectionString) : Connection;

            if (conn == null) retVal = "";
            SqlCommand stringComm = new SqlCommand(String.Format("select {0} from {1}  with(nolock) where {2} = {3}",
                fieldName, TableName, idField, idValue), conn, Transaction);
            stringComm.CommandTimeout = TIMEOUT;
            Stopwatch sw = WatchLog.StartStopwatch();
            try
            {
                object oRetVal = stringComm.ExecuteScalar();
                if (Connection == null) NSCCommon.CloseSQLConnection(ref conn);
                if (oRetVal == null || oRetVal is DBNull)
                    return "";
                else
                    return oRetVal.ToString();
            }

            catch (Exception ex)
            {
                HandleError(ex.Message, ex.ToString() + stringComm.CommandText + commandParameters(stringComm.Parameters),
                    "CommonLoad2: Error loading from " + TableName, "", NSCDBAction.Load, ex);
                // A connection this method opened is closed before rethrowing. A transaction
                // connection stays open.
                if (Connection == null) NSCCommon.CloseSQLConnection(ref conn);
                WatchLog.StopStopwatch(sw, stringComm);
                throw;

            }

        }

        /// <summary>
        /// Blobs Functionalities
        /// Load a blob file from table previosuly generated by existing rows
        /// This is applied to the Load-ed row only
        /// </summary>
        /// <param name="fieldName">The name of field containing the blob</param>
        /// <param name="filename">The resulting file with the blob's data</param>
        public virtual int LoadFromBlob(string fieldName, string filename)
        {
            // Creates or overwrites the file. Any failure, including one from opening the file, is
            // reported and 0 is returned.
            int retVal = 0;
            try
            {
                FileStream s = new FileStream(filename, FileMode.Create, FileAccess.Write);
                retVal = LoadFromBlob(fieldName, s);
                s.Close();
            }
            catch (Exception ex)
            {
                HandleError(ex.Message, ex.ToString(), "CommonLoad3: Error loading from " + TableName, "", NSCDBAction.Load, ex);
                retVal = 0;
            }
            return retVal;

        }
        /// <summary>
        /// Writes the column of the row with the current idValue to the stream, in 128-byte blocks
        /// read with GetBytes at increasing offsets. If no row matches, nothing is written and 0 is
        /// returned. The count returned is the number of bytes read from the column.
        /// </summary>
        public virtual int LoadFromBlob(string fieldName, Stream s)
        {
            int retVal = 0;

            SqlConnection conn = Connection == null ? NSCCommon.OpenSQLConnection(ConnectionString) : Connection;
            if (conn == null) retVal = 0;
            SqlCommand stringComm = new SqlCommand(String.Format("select {0} from {1}  with(nolock) where {2} = {3}",
                fieldName, TableName, idField, idValue), conn, Transaction);
            stringComm.CommandTimeout = TIMEOUT;
            
            // The dr field that multi loads use is reused here, so calling this during a LoadNext
            // loop replaces that loop's reader.
            dr = null;
            Stopwatch sw = WatchLog.StartStopwatch();
            try
            {
                // SequentialAccess makes the reader stream the column instead of buffering the
                // whole value.
                dr = stringComm.ExecuteReader(CommandBehavior.SequentialAccess);
                if (dr.Read())
                {
                    int blockSize = 128;

                    Byte[] buffer = new Byte[blockSize];
                    long numBytes, startIndex = 0;
                    BinaryWriter bw = new BinaryWriter(s);
                    startIndex = 0;
                    numBytes = dr.GetBytes(0, startIndex, buffer, 0, blockSize);
                    // A read that returns fewer than 128 bytes marks the end. For example, 300
                    // bytes give two full blocks, at offsets 0 and 128, and then 44 bytes.
                    while (numBytes == blockSize)
                    {
                        bw.Write(buffer);
                        bw.Flush();
                        startIndex += blockSize;
                        retVal += blockSize;
                        numBytes = dr.GetBytes(0, startIndex, buffer, 0, blockSize);
                    }
                    retVal += (int)numBytes;
                    if (numBytes > 0) bw.Write(buffer, 0, (int)numBytes - 1); //Loss of last char!
                    bw.Flush();
                    s.Flush();
                    // The BinaryWriter is dropped rather than disposed, because disposing it would
                    // close the caller's stream.
                    bw = null;
                }
                dr.Close();
                dr = null;
            }
            catch (Exception ex)
            {
                // The reader is closed so that a transaction's shared connection stays usable.
                dr?.Close();
                dr = null;
                HandleError(ex.Message, ex.ToString() + stringComm.CommandText + commandParameters(stringComm.Parameters),
                    "CommonLoad4: Error loading from " + TableName, "", NSCDBAction.Load, ex);
            }
            if (Connection == null) NSCCommon.CloseSQLConnection(ref conn);
            WatchLog.StopStopwatch(sw, stringComm);

            return retVal;
        }



        //INSERT.Part2.Start****************************
        //Check if the varaible vals are ok for saving
        //******************************************************************
        public virtual bool IsValid(bool showError)
        {
            // Save calls this with false and stops without saving or reporting when it returns
            // false.
            string msg;
            int errorCode;
            return IsValid(out msg, out errorCode, showError);
        }

        /// <summary>
        /// You check the validity of the object's fields in IsValid. And return some error code and error message.
        /// Usually 0 for no error <br />
        /// This could be usefull when checking parallely from sql trigger.
        /// </summary>
        /// <param name="msg">Error message</param>
        /// <param name="errorCode">Error code (0 for no error)</param>
        /// <param name="showError">True if you also want to show error message(in checking validity) in interactive mode</param>
        /// <returns>True if and only if the error code is 0. Error message might not be a blank string even if error code is 0.</returns>
        public virtual bool IsValid(out string msg, out int errorCode, bool showError)
        {
            // The base implementation accepts every object. Derived classes override it to enforce
            // their rules.
            msg = "";
            errorCode = 0;
            return true;
        }

        //INSERT.Part2.End**************************

        public virtual bool IsDeletable(bool showError)
        {
            // Delete calls this with false and returns false when it does.
            string msg;
            int errorCode;
            return IsDeletable(out msg, out errorCode, showError);
        }

        public virtual bool IsDeletable(out string msg, out int errorCode, bool showError)
        {
            msg = "";
            errorCode = 0;
            return true;
        }
        /// <summary>
        /// Save object to database
        /// </summary>
        public virtual bool Save()
        {
            // With no Connection attached, Save opens and closes its own connection.
            return Save(null, null);//assuming we are not in transaction yet
        }
        /// <summary>
        /// Save object to database. Use null to create own connection and transaction objects
        /// </summary>
        public virtual bool Save(SqlConnection conn, SqlTransaction transaction)
        {
            // An attached Connection and Transaction take precedence over the arguments.
            if (Connection != null)
            {
                conn = Connection;
                transaction = Transaction;
            }

            // A cancelled BeforeSave and a failed IsValid both return false without touching the
            // database.
            if (BeforeSave != null)
            {
                NSBeforeModifyEventArgs e = new NSBeforeModifyEventArgs();
                BeforeSave(this, e);
                if (e.Cancel) return false;
            }
            if (!IsValid(false)) return false;

            bool retVal = false;
            Type t = GetType();
            // A connection supplied by the caller or the attached transaction is not closed here.
            bool oldConn = conn != null;
            if (!oldConn)
                conn = NSCCommon.OpenSQLConnection(ConnectionString);
            if (conn == null) return false;
            bool edit = false;

            FieldInfo[] mf = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

            // A row with the current idValue means update, and none means insert. A new object
            // whose id is still 0 normally finds no row, so it is inserted. With an empty idField,
            // Save always inserts.
            if (idField != "")
            {
                //First check if the set is editable or new
                SqlCommand stringComm = new SqlCommand(String.Format("select {0} from {1}  with(nolock) where {2} = {3}",
                    NonBlobFields, TableName, idField, idValue), conn, transaction);
                stringComm.CommandTimeout = TIMEOUT;

                SqlDataReader dr = null;
                Stopwatch sw = WatchLog.StartStopwatch();
                try
                {
                    dr = stringComm.ExecuteReader(CommandBehavior.SingleRow);
                    if (dr.Read())
                    {
                        edit = true;
                    }
                    dr.Close();
                    dr = null;
                }
                catch (Exception ex)
                {
                    HandleError(ex.Message, ex.ToString() + "\r\n SQL:" + stringComm.CommandText + commandParameters(stringComm.Parameters), 
                        "CommonSave: Error saving to " + TableName, stringComm.CommandText, NSCDBAction.Save, ex);
                    // Not knowing whether the row exists, neither an insert nor an update is safe.
                    if (!oldConn) NSCCommon.CloseSQLConnection(ref conn);
                    return false;
                }
                WatchLog.StopStopwatch(sw, stringComm);
            }

            StringBuilder query = new StringBuilder();
            int id = 0;

            // One command serves the statement and, after an insert, the identity query, so both
            // share the connection and transaction.
            SqlCommand scomm = new SqlCommand();
            scomm.CommandTimeout = TIMEOUT;
            scomm.Connection = conn;
            SqlParameterCollection SqlParameters = scomm.Parameters;

            // Example with dbfields id=-1, name=2 and an object whose id is 7: "update Accounts
            // set name=@name  where id=7". Read-only columns are left out of SET. A writable id
            // column is included, with the value the member already holds.
            if (edit)//******************** UPDATE
            {
                query.Append(String.Format("update {0} set ", TableName));

                bool firstField = true;
                for (int i = 0; i < mf.Length; i++)
                {
                    if (internals[this.GetType()].dbfields.Contains(mf[i].Name.ToLower()))
                    {
                        if (mf[i].Name.ToLower() == idField.ToLower())
                            id = (int)mf[i].GetValue(this);
                        if ((int)internals[this.GetType()].dbfields[mf[i].Name.ToLower()] > 0)
                        {
                            if (firstField) firstField = false;
                            else query.Append(',');
                            query.Append(String.Format("{0}=@{1} ", mf[i].Name, mf[i].Name));
                            // A NULL column loaded into a string member as "" is written back as
                            // an empty string, not NULL.
                            SqlParameters.AddWithValue(mf[i].Name, mf[i].GetValue(this));
                        }
                    }
                }
                if (HasSerializedfields)
                {
                    // The comma is added only when an earlier column was already written.
                    query.Append(String.Format(" {0}serializedprops=@serializedprops", firstField ? "" : ","));
                    SqlParameters.AddWithValue("serializedprops", Serialize());
                }
                query.Append(String.Format(" where {0}={1}", idField, id));

                scomm.CommandText = query.ToString();
                if (transaction != null) 
                    scomm.Transaction = transaction;

                int ret = 0;
                Stopwatch sw = WatchLog.StartStopwatch();
                try
                {
                    ret = scomm.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    HandleError(ex.Message, ex.ToString() + "\r\n SQL:" + scomm.CommandText + commandParameters(scomm.Parameters), 
                        "CommonSave: Error saving to " + TableName, scomm.CommandText, NSCDBAction.Save, ex);
                }
                WatchLog.StopStopwatch(sw, scomm);

                // ret also stays 0 after an exception above, so that case reaches this report as
                // well.
                if (ret == 0)
                    HandleError("", "Expecting 1 affected rows while reported: " + ret.ToString(), "CommonSave_Update: Error saving to " + TableName, 
                        scomm.CommandText, NSCDBAction.Save, null);
                else
                    retVal = true;

                if (retVal && OnEdit!=null) OnEdit(id);
            }

            else //************ INSERT
            {
                // Example for Accounts with an identity id, a name member, and a photo blob column
                // with no matching member: "INSERT INTO Accounts (name,photo) VALUES
                // (@name,0x0 )".
                query.Append(String.Format("INSERT INTO {0} (", TableName));
                StringBuilder values = new StringBuilder();
                bool firstField = true;
                for (int i = 0; i < mf.Length; i++)
                {
                    if (internals[this.GetType()].dbfields.Contains(mf[i].Name.ToLower()))
                    {
                        if (mf[i].Name.ToLower() == idField.ToLower())
                            id = (int)mf[i].GetValue(this);
                        if ((int)internals[this.GetType()].dbfields[mf[i].Name.ToLower()] > 0)
                        {

                            if (firstField) firstField = false;
                            else
                            {
                                query.Append(',');
                                values.Append(',');
                            }
                            values.Append('@');
                            values.Append(mf[i].Name);
                            query.Append(mf[i].Name);
                            SqlParameters.AddWithValue(mf[i].Name, mf[i].GetValue(this));
                        }
                    }
                }

                // On insert, the JSON is written only when the serializedProps column is a long
                // column and therefore listed in blobFields.
                if (internals[this.GetType()].blobFields != "")
                {
                    char[] d = { ',' };
                    // Blob columns are listed separately; their data is written after the insert
                    // through SaveToBlob, so here they only get a placeholder.
                    // The list is joined with ", ", so each name is trimmed before it is compared.
                    string[] tokens = internals[this.GetType()].blobFields.Split(d).Select(x => x.Trim()).ToArray();//set value after insert only
                    for (int j = 0; j < tokens.Length; j++)
                    {
                        // Only a column mapped to a member is skipped; the member's value is already in the insert.
                        bool isSkip = false;
                        for (int i = 0; i < mf.Length; i++)
                            if (mf[i].Name.ToLower() == tokens[j].ToLower())
                                isSkip = true;
                        if (isSkip) continue;
                        // Checking values instead of firstField avoids a leading comma when no
                        // member column came first.
                        if (values.Length != 0)
                        {
                            query.Append(',');
                            values.Append(',');
                        }
                        query.Append(tokens[j]);
                        if (tokens[j].ToLower() == "serializedprops")
                        {
                            values.Append("@serializedprops ");
                            SqlParameters.AddWithValue("serializedprops", Serialize());
                        }
                        else
                            values.Append("0x0 ");//null
                    }
                }

                query.Append(") VALUES     (");
                query.Append(values);
                query.Append(')');


                scomm.CommandText = query.ToString();
                if (transaction != null) scomm.Transaction = transaction;
                int ret = 0;
                // Keeps a failed insert from being reported a second time as a zero row count.
                bool isException = false;
                try
                {
                    ret = scomm.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    isException = true;
                    HandleError(ex.Message, ex.ToString() + "\r\n SQL:" + scomm.CommandText + commandParameters(scomm.Parameters), 
                        "CommonSave: Error saving to " + TableName, scomm.CommandText, NSCDBAction.Save, ex);
                }
                if (!isException)
                {
                    if (ret == 0)
                        HandleError("", "Expecting 1 affected rows while reported: " + ret.ToString(), "CommonSave_Insert: Error saving to " + TableName, 
                            scomm.CommandText, NSCDBAction.Save, null);
                    else
                        retVal = true;
                }

                // @@IDENTITY returns the last identity value created in this session, which
                // includes values created by triggers fired by the insert.
                if (retVal && idField != "" && internals[this.GetType()].isIDReadOnly)
                {
                    //get value of inserted object id
                    scomm.CommandText = "select @@IDENTITY";
                    scomm.CommandType = CommandType.Text;
                    if (transaction != null) scomm.Transaction = transaction;
                    try
                    {
                        Object o = scomm.ExecuteScalar();
                        // ExecuteScalar returns the identity as a decimal, which is converted
                        // through text. For example, 42 becomes "42" and then 42. A null result
                        // throws, is reported, and id keeps the member's value.
                        id = int.Parse(o.ToString());

                    }
                    catch (Exception ex)
                    {
                        HandleError(ex.Message, ex.ToString() + "\r\n SQL:" + scomm.CommandText + commandParameters(scomm.Parameters), 
                            "CommonSave: Error saving to " + TableName, scomm.CommandText, NSCDBAction.Save, ex);
                    }
                }
                if (retVal && OnNew != null) OnNew(id);
            }

            // For an insert into an identity table this gives the object its new key. Otherwise it
            // writes back the value taken from the id member.
            idValue = id;
            if (!oldConn)  NSCCommon.CloseSQLConnection(ref conn);
            if (retVal)
                if (OnSaved != null)
                    OnSaved(this, null);
            return retVal;
        }

        /// <summary>
        /// Builds text such as " Params: name=Ann,id=7," for error reports. Values appear as their
        /// ToString output.
        /// </summary>
        private static string commandParameters(SqlParameterCollection parameters)
        {
            if (parameters == null || parameters.Count == 0)
                return "";
            StringBuilder cp = new StringBuilder();
            cp.Append(" Params: ");
            foreach (SqlParameter p in parameters)
            {
                cp.Append(String.Format("{0}={1},", p.ParameterName, p.Value));
            }
            return cp.ToString();
        }

        /// <summary>
        /// Loade a blob file to database table previosuly generated by existing rows
        /// This is running on the loaded rows only
        /// </summary>
        /// <param name="fieldName">The name of field containing the blob</param>
        /// <param name="filename">The filename from which to load</param>
        public virtual int SaveToBlob(string fieldName, string filename)
        {
            // Errors are shown directly and then passed to HandleError, which shows them a second
            // time when no ErrorHandler is set.
            int retVal = 0;
            try
            {
                FileStream s = new FileStream(filename, FileMode.Open, FileAccess.Read);
                retVal = SaveToBlob(fieldName, s);
                s.Close();
            }
            catch (Exception ex1)
            {
                retVal = 0;
                NSCCommon.ShowError(ex1.ToString(), "SaveToBlob: Error saving to " + TableName);
                HandleError(ex1.Message, ex1.ToString(), "SaveToBlob: Error saving to " + TableName, "", NSCDBAction.Save, ex1);
            }
            return retVal;

        }
        /// <summary>
        /// Loade a blob file to database table previosuly generated by existing rows
        /// This is running on the loaded rows only
        /// </summary>
        /// <param name="fieldName">The name of field containing the blob</param>
        /// <param name="s">The stream from which to load</param>
        public virtual int SaveToBlob(string fieldName, Stream s)
        {
            // Writes the stream into a text, ntext or image column of the row with the current
            // idValue. It first sets the column to 0x0 so the column has a text pointer, then
            // reads TEXTPTR into a 16-byte output parameter. It then appends 128-byte blocks with
            // UPDATETEXT at growing offsets, deleting nothing. The stream must be seekable,
            // because its position is reset to 0.
            int retVal = 0;

            SqlConnection conn = Connection == null ? NSCCommon.OpenSQLConnection(ConnectionString) : Connection;
            if (conn == null) retVal = 0;

            SqlCommand stringComm = new SqlCommand(String.Format("update {0} set {1}= 0x0 where {2}={3}",
                TableName,
                fieldName,
                idField, idValue),
                conn, Transaction);
            stringComm.CommandTimeout = TIMEOUT;
            SqlCommand GetPointer = new SqlCommand(String.Format("SELECT @Pointer = TEXTPTR({0}) FROM {1} where {2}={3}",
                fieldName, TableName, idField, idValue), conn, Transaction);
            GetPointer.CommandTimeout = TIMEOUT;

            SqlParameter Pointer = GetPointer.Parameters.Add("@Pointer", SqlDbType.Binary, 16);
            Pointer.Direction = ParameterDirection.Output;

            try
            {
                stringComm.ExecuteNonQuery();
                // If no row has this id, the pointer is DBNull and the cast below throws. That
                // ends in the catch, and 0 is returned.
                GetPointer.ExecuteNonQuery();
                int blockSize = 128;
                SqlCommand AppendToField = new SqlCommand(String.Format(
                    "UPDATETEXT {0}.{1} @Pointer @Offset 0 @Bytes",
                    TableName.Trim(), fieldName.Trim()), conn, Transaction);
                AppendToField.CommandTimeout = TIMEOUT;
                SqlParameter BitmapPtr = AppendToField.Parameters.Add("@Pointer",
                                                                      SqlDbType.Binary, 16);
                BitmapPtr.Value = (byte[])Pointer.Value;
                SqlParameter AppendData = AppendToField.Parameters.Add("@Bytes",
                                                                       SqlDbType.Binary, blockSize);
                SqlParameter Offset = AppendToField.Parameters.Add("@Offset",
                                                                   SqlDbType.Int);
                Offset.Value = 0;
                s.Position = 0;

                BinaryReader br = new BinaryReader(s);
                Byte[] initialBuffer = br.ReadBytes(blockSize);
                // offset tracks where the next block goes, and retVal counts the bytes sent.
                int offset = 0;
                //Initial chunk
                while (initialBuffer.Length != 0)
                {
                    AppendData.Value = initialBuffer;
                    AppendData.Size = initialBuffer.Length;
                    AppendToField.ExecuteNonQuery();
                    // Advances by the block written. For example, 300 bytes are written at
                    // offsets 0, 128 and 256.
                    offset += initialBuffer.Length;
                    retVal += initialBuffer.Length;
                    Offset.Value = offset;
                    initialBuffer = br.ReadBytes(blockSize);
                }

                br.Close();
                if (Connection == null) conn.Close();
            }
            catch (Exception ex2)
            {
                retVal = 0;
                HandleError(ex2.Message, ex2.ToString() + "\r\n SQL:" + GetPointer.CommandText + commandParameters(GetPointer.Parameters), 
                    "SaveToBlob: Error saving to " + TableName, GetPointer.CommandText, NSCDBAction.Save, ex2);
            }
            if (Connection == null) NSCCommon.CloseSQLConnection(ref conn);

            return retVal;

        }

        /// <summary>
        /// Set a field of row already Load-ed to empty
        /// </summary>
        /// <param name="fieldName">the field name to empty</param>
        public virtual bool EmptyBlob(string fieldName)
        {
            // Sets the column of the row with the current idValue to 0x0. It returns true even
            // when no row matched, because the affected count is not checked.
            bool retVal = true;
            SqlConnection conn = Connection == null ? NSCCommon.OpenSQLConnection(ConnectionString) : Connection;
            if (conn == null) retVal = false;
            SqlCommand stringComm = new SqlCommand(String.Format("update {0} set {1} = 0x0 where {2}={3}",
                TableName, fieldName, idField, idValue), conn, Transaction);
            stringComm.CommandTimeout = TIMEOUT;
            try
            {
                stringComm.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                retVal = false;
                HandleError(ex.Message, ex.ToString() + "\r\n SQL:" + stringComm.CommandText, "EmptyBlob: Error saving to " + TableName, 
                    stringComm.CommandText, NSCDBAction.Save, ex);
            }
            if (Connection == null) NSCCommon.CloseSQLConnection(ref conn);

            return retVal;
        }

        /// <summary>
        /// Deletes by id using the registered table and id column. It then calls the per-type
        /// handler lists directly, since there is no instance with events. BeforeDelete and
        /// IsDeletable are not involved.
        /// </summary>
        public static bool Delete(int id, Type type)
        {
            bool ret = Delete(String.Format(" where {0}.{1}={2}", internals[type].tableName, internals[type]._idField, id), type);

            if (ret)
            {
                foreach (var action in internals[type].OnDelete)
                    action(id);
            }
            return ret;
        }

        public virtual bool Delete()
        {
            // The casts select the instance overload that takes a connection and transaction.
            return Delete((SqlConnection)null, (SqlTransaction)null);
        }

        public virtual bool Delete(SqlConnection conn, SqlTransaction transaction)
        {
            // As in Save, an attached Connection and Transaction override the arguments.
            if (Connection != null)
            {
                conn = Connection;
                transaction = Transaction;
            }
            if (BeforeDelete != null)
            {
                NSBeforeModifyEventArgs e = new NSBeforeModifyEventArgs();
                BeforeDelete(this, e);
                if (e.Cancel) return false;
            }

            if (!IsDeletable(false)) return false;

            // Both the condition and the target table use the instance TableName, so an override
            // of it applies here as well.
            bool ret = Delete(String.Format(
                " where {0}.{1} = {2}", TableName, internals[GetType()]._idField, idValue),
                GetType(), conn, transaction, ErrorHandler, this, TableName);

            if (ret)
            {
                // The id is read before MakeEmpty clears it, so the handlers still receive it.
                int id = idValue;
                MakeEmpty();
                if (OnDelete != null) OnDelete(id);
            }
            if ( ret)
                if (OnDeleted != null)
                    OnDeleted(this, null);
            return ret;
        }
        /// <summary>
        /// No need to set an idVaue for this method for an 
        /// object containing an idField.
        /// </summary>
        public static bool Delete(string SqlCondition, Type type, SqlConnection conn, SqlTransaction transaction)
        {
            return Delete(SqlCondition, type, conn, transaction, null, null);
        }


        public static bool Delete(string SqlCondition, Type type, SqlConnection conn, SqlTransaction transaction, NSCDBErrorHandler errorHandler, NSCDBClass2 sender)
        {
            return Delete(SqlCondition, type, conn, transaction, errorHandler, sender, null);
        }
        /// <summary>
        /// tablename, when given, replaces the registered table in the statement. The error title
        /// still uses the registered name.
        /// </summary>
        private static bool Delete(string SqlCondition, Type type, SqlConnection conn, SqlTransaction transaction, 
            NSCDBErrorHandler errorHandler, NSCDBClass2 sender, String tablename)
        {
            bool retVal = false;
            bool oldConn = conn != null;
            if (conn == null)
            {
                conn = new SqlConnection();
                conn = NSCCommon.OpenSQLConnection(internals[type].connectionString);
            }
            // With no connection, ExecuteNonQuery throws and the failure is reported through
            // HandleError.
            if (conn == null) retVal = false;
            SqlCommand stringComm = new SqlCommand(
                String.Format("delete from {0} {1}",string.IsNullOrEmpty(tablename) ? internals[type].tableName : tablename, SqlCondition), conn);

            stringComm.CommandTimeout = TIMEOUT;
            if (transaction != null) stringComm.Transaction = transaction;
            try
            {
                int res = stringComm.ExecuteNonQuery();
                // No matching row counts as failure, so deleting an id that is already gone
                // returns false.
                if (res <= 0)
                    retVal = false;
                else
                    retVal = true;
            }
            catch (Exception ex)
            {
                HandleError(errorHandler, sender, ex.Message, ex.ToString() + "\r\n SQL:" + stringComm.CommandText + commandParameters(stringComm.Parameters), 
                    "CommonDelete: Error deleting from " + internals[type].tableName, stringComm.CommandText, NSCDBAction.Delete, ex);
            }
            if (!oldConn) NSCCommon.CloseSQLConnection(ref conn);

            return retVal;
        }

        public static bool Delete(string SqlCondition, Type type)
        {
            return Delete(SqlCondition, type, null, null);
        }



        #region Events
        /// <summary>
        /// The Before events receive an NSBeforeModifyEventArgs, and setting Cancel stops the
        /// operation. The On events fire only after success, with null args.
        /// </summary>
        public event EventHandler BeforeSave;
        public event EventHandler BeforeLoad;
        public event EventHandler BeforeDelete;
        public event EventHandler OnSaved;
        public event EventHandler OnLoaded;
        public event EventHandler OnDeleted;
        #endregion

        #region Serialization functions
        #region Public functions


        /// <summary>
        /// Looks for the attribute on the class, including inherited classes, and not on members.
        /// It is checked again by reflection on each call.
        /// </summary>
        private bool HasSerializedfields
        {
            get
            {
                return this.GetType().GetCustomAttributes(typeof(NSSerializedField), true).Length > 0;
            }
        }

        /// <summary>
        /// Collects public fields and properties marked NSSerializedField into a name-keyed JSON
        /// object, for example {"color":"red","size":3}. Returns "" when no member is marked, so
        /// nothing is written for such a class.
        /// </summary>
        public string Serialize()
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            foreach (FieldInfo fieldInfo in GetType().GetFields())
            {
                if (fieldInfo.GetCustomAttributes(typeof(NSSerializedField), true).Length > 0)
                    dict.Add(fieldInfo.Name, fieldInfo.GetValue(this));
            }
            foreach (PropertyInfo propertyInfo in GetType().GetProperties())
            {
                if (propertyInfo.GetCustomAttributes(typeof(NSSerializedField), true).Length > 0)
                    dict.Add(propertyInfo.Name, propertyInfo.GetValue(this, null));
            }
            if (dict.Count == 0) return "";
            JavaScriptSerializer oSerializer =
                new JavaScriptSerializer();
            return oSerializer.Serialize(dict);
        }

        /// <summary>
        /// Invalid JSON is ignored, and only keys present in the text are assigned. Numbers come
        /// back as the serializer's own numeric types. Decimal members are therefore parsed from
        /// text, and other members must accept the value as it comes, or SetValue throws.
        /// </summary>
        public void Deserialize(string s)
        {
            if (s == "") return;
            Dictionary<string, object> d;
            JavaScriptSerializer oSerializer =
                new JavaScriptSerializer();
            try
            {
                d = oSerializer.Deserialize<Dictionary<string, object>>(s);
            }
            catch (Exception)
            {
                return;
            }
            foreach (FieldInfo fieldInfo in GetType().GetFields())
            {
                if (fieldInfo.GetCustomAttributes(typeof(NSSerializedField), true).Length > 0)
                    if (d.ContainsKey(fieldInfo.Name))
                        fieldInfo.SetValue(this, fieldInfo.FieldType == typeof(decimal) ? Decimal.Parse(d[fieldInfo.Name].ToString()): d[fieldInfo.Name]);

            }
            foreach (PropertyInfo propertyInfo in GetType().GetProperties())
            {
                if (propertyInfo.GetCustomAttributes(typeof(NSSerializedField), true).Length > 0)
                    if (d.ContainsKey(propertyInfo.Name))
                        propertyInfo.SetValue(this, propertyInfo.PropertyType == typeof(decimal) ? Decimal.Parse(d[propertyInfo.Name].ToString()): d[propertyInfo.Name], null);
            }

        }
        #endregion
        #endregion
    }
}
