// Stand-in for SQL Server: one client connection, its SQLite connection and its transaction.
using System.Buffers.Binary;
using System.Data;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

class Session(TcpClient client, string database)
{
    const byte Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
    const ushort DoneMore = 0x1, DoneError = 0x2, DoneCount = 0x10, DoneAttn = 0x20;
    /// <summary>
    /// This list is shared by every session and held only in memory, so a text pointer names its
    /// column only until the process ends and means nothing to a later run.
    /// </summary>
    static readonly List<string> blobColumns = new();

    readonly TdsStream tds = new(client.GetStream());
    SqliteConnection db;
    SqliteTransaction transaction;
    long transactionId;

    public static SqliteConnection Open(string database)
    {
        var c = new SqliteConnection($"Data Source={database};Default Timeout=10");
        c.Open();
        return c;
    }

    public void Run()
    {
        db = Open(database);
        try
        {
            while (tds.Read() is var (type, status, payload))
            {
                // A pooled connection that is used again first resets its state.
                if ((status & 0x18) != 0 && transaction != null) { transaction.Rollback(); transaction = null; }
                switch (type)
                {
                    case 0x12: PreLogin(); break;
                    case 0x10: Login(payload); break;
                    case 0x01: Batch(payload); break;
                    case 0x03: Rpc(payload); break;
                    case 0x0E: TransactionRequest(payload); break;
                    // Requests are handled one at a time, so an attention arrives after the work
                    // it would stop has already ended, and it is only acknowledged; SQL Server
                    // cancels the running request.
                    case 0x06: { var a = new TdsAnswer(); a.Done(Done, DoneAttn, 0, 0); Send(a); break; }
                    default: throw new NotSupportedException("TDS message 0x" + type.ToString("X2"));
                }
            }
        }
        finally
        {
            transaction?.Rollback();
            db.Dispose();
        }
    }

    void Send(TdsAnswer a) => tds.Write(0x04, a.ToArray());

    void PreLogin()
    {
        // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS (off), terminator
        byte[][] values = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
        var ms = new MemoryStream();
        int offset = values.Length * 5 + 1;
        for (int i = 0; i < values.Length; i++)
        {
            ms.WriteByte((byte)i);
            ms.WriteByte((byte)(offset >> 8)); ms.WriteByte((byte)offset);
            ms.WriteByte(0); ms.WriteByte((byte)values[i].Length);
            offset += values[i].Length;
        }
        ms.WriteByte(0xFF);
        foreach (var v in values) ms.Write(v);
        tds.Write(0x04, ms.ToArray());
    }

    /// <summary>
    /// Any login is taken: the user name and password are never read, and the database name is only
    /// echoed back, with every database held in the one SQLite file, whereas SQL Server checks both
    /// and refuses an unknown database.
    /// </summary>
    void Login(byte[] p)
    {
        int packetSize = BinaryPrimitives.ReadInt32LittleEndian(p.AsSpan(8));
        int dbOffset = BinaryPrimitives.ReadUInt16LittleEndian(p.AsSpan(68)), dbLength = BinaryPrimitives.ReadUInt16LittleEndian(p.AsSpan(70));
        string dbName = dbLength > 0 ? Encoding.Unicode.GetString(p, dbOffset, dbLength * 2) : "master";
        bool featureExt = (p[27] & 0x10) != 0;
        if (packetSize >= 512 && packetSize <= 32767) tds.PacketSize = packetSize;
        var a = new TdsAnswer();
        a.EnvChange(1, dbName, "master");
        a.EnvChange(2, "us_english", "");
        a.EnvChange(7, TdsType.Collation, Array.Empty<byte>());
        a.EnvChange(4, tds.PacketSize.ToString(), tds.PacketSize.ToString());
        var ack = new TdsAnswer();
        ack.W.Write((byte)1); ack.W.Write(new byte[] { 0x74, 0, 0, 4 }); ack.BVarChar("SqlServerStandIn"); ack.W.Write(new byte[] { 15, 0, 7, 0xD0 });
        byte[] ackBody = ack.ToArray();
        a.W.Write((byte)0xAD); a.W.Write((ushort)ackBody.Length); a.W.Write(ackBody);
        if (featureExt) { a.W.Write((byte)0xAE); a.W.Write((byte)0xFF); }
        a.Done(Done, 0, 0, 0);
        Send(a);
    }

    void Batch(byte[] p)
    {
        var r = new TdsReader(p);
        r.SkipAllHeaders();
        var a = new TdsAnswer();
        Execute(a, r.Rest(), new List<SqliteParameter>(), new Dictionary<string, object>(), Done);
        Send(a);
    }

    record Param(string Name, bool Output, TdsType Type, object Value);

    void Rpc(byte[] p)
    {
        var r = new TdsReader(p);
        r.SkipAllHeaders();
        ushort nameLength = r.UShort();
        // Of the procedure ids that SQL Server knows, only 10 (sp_executesql) is told apart; any
        // other id is looked up under the name "?", which no CREATE PROCEDURE here can make, so
        // the call fails with 2812.
        string proc = nameLength == 0xFFFF ? (r.UShort() == 10 ? "sp_executesql" : "?") : r.Unicode(nameLength);
        r.UShort();
        var ps = new List<Param>();
        while (r.More)
        {
            string name = r.BVarChar();
            byte status = r.Byte();
            var type = TdsType.Read(r);
            ps.Add(new Param(name, (status & 1) != 0, type, type.ReadValue(r)));
        }
        var a = new TdsAnswer();
        var outputs = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        string sql;
        List<Param> args;
        if (proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
        {
            sql = ps[0].Value.ToString();
            args = ps.Skip(2).ToList();
        }
        else
        {
            // The stored body runs with the call's parameters bound by name; the parameter list
            // kept beside it is never read, so declared defaults and types are not applied as SQL
            // Server would apply them.
            sql = new SqliteCommand("select body from __procs where name = @n", db) { Parameters = { new SqliteParameter("@n", proc) } }.ExecuteScalar() as string;
            args = ps;
            if (sql == null) { a.Error(2812, $"Could not find stored procedure '{proc}'."); a.Done(DoneProc, DoneError, 0, 0); Send(a); return; }
        }
        var sqlParams = args.Select(x => new SqliteParameter(x.Name.StartsWith('@') ? x.Name : "@" + x.Name, x.Value)).ToList();
        bool ok = Execute(a, sql, sqlParams, outputs, DoneInProc);
        // The return status is always 0, where SQL Server returns the value of the procedure's
        // RETURN.
        a.W.Write((byte)0x79); a.W.Write(0);
        ushort ordinal = 0;
        foreach (var x in ps)
        {
            if (x.Output)
            {
                a.W.Write((byte)0xAC); a.W.Write(ordinal); a.BVarChar(x.Name); a.W.Write((byte)1); a.W.Write(0); a.W.Write((ushort)0);
                x.Type.Write(a.W);
                x.Type.WriteValue(a.W, outputs.TryGetValue(x.Name.StartsWith('@') ? x.Name : "@" + x.Name, out var v) ? v : x.Value);
            }
            ordinal++;
        }
        a.Done(DoneProc, ok ? (ushort)0 : DoneError, 0, 0);
        Send(a);
    }

    void TransactionRequest(byte[] p)
    {
        var r = new TdsReader(p);
        r.SkipAllHeaders();
        ushort request = r.UShort();
        var a = new TdsAnswer();
        byte[] id = BitConverter.GetBytes(transactionId);
        switch (request)
        {
            case 5: // begin
                // A begin inside an open transaction keeps that one SQLite transaction, and the
                // first commit ends it all, while SQL Server nests them and commits only with the
                // outermost.
                transaction ??= db.BeginTransaction();
                id = BitConverter.GetBytes(++transactionId);
                a.EnvChange(8, id, Array.Empty<byte>());
                break;
            case 7: // commit
                transaction?.Commit(); transaction = null;
                a.EnvChange(9, Array.Empty<byte>(), id);
                break;
            case 8: // rollback
                transaction?.Rollback(); transaction = null;
                a.EnvChange(10, Array.Empty<byte>(), id);
                break;
        }
        a.Done(Done, 0, 0, 0);
        Send(a);
    }

    /// <summary>
    /// Runs one batch and writes its results; false when it failed (the ERROR token is written).
    /// </summary>
    bool Execute(TdsAnswer a, string sql, List<SqliteParameter> ps, Dictionary<string, object> outputs, byte doneToken)
    {
        try
        {
            if (Special(a, sql, ps, outputs, doneToken)) return true;
            string translated = TSql.Translate(sql);
            using var cmd = new SqliteCommand(translated, db, transaction);
            foreach (var p in ps) if (Regex.IsMatch(translated, Regex.Escape(p.ParameterName) + @"\b", RegexOptions.IgnoreCase)) cmd.Parameters.Add(p);
            using var reader = cmd.ExecuteReader();
            string verb = Regex.Match(translated, @"^\s*(\w+)").Groups[1].Value.ToLowerInvariant();
            long rows = 0;
            bool first = true;
            do
            {
                if (reader.FieldCount == 0) continue;
                if (!first) a.Done(doneToken, DoneMore | DoneCount, 0xC1, rows);
                rows = WriteResult(a, reader);
                first = false;
            } while (reader.NextResult());
            ushort curCmd = verb switch { "select" => 0xC1, "insert" => 0xC3, "update" => 0xC5, "delete" => 0xC4, _ => 0 };
            if (curCmd == 0xC1) a.Done(doneToken, DoneCount, curCmd, rows);
            else if (curCmd != 0) a.Done(doneToken, DoneCount, curCmd, Math.Max(0, reader.RecordsAffected));
            else a.Done(doneToken, 0, 0, 0);
            return true;
        }
        catch (SqliteException e)
        {
            // Only a missing table gets SQL Server's own number, 208; every other SQLite error
            // goes out as 50000 with SQLite's message.
            a.Error(e.Message.Contains("no such table") ? 208 : 50000, e.Message);
            a.Done(doneToken, DoneError, 0, 0);
            return false;
        }
    }

    long WriteResult(TdsAnswer a, SqliteDataReader reader)
    {
        int n = reader.FieldCount;
        var rows = new List<object[]>();
        while (reader.Read())
        {
            var row = new object[n];
            reader.GetValues(row);
            rows.Add(row);
        }
        DataTable schema = reader.GetSchemaTable();
        var types = new TdsType[n];
        a.W.Write((byte)0x81); a.W.Write((ushort)n);
        for (int i = 0; i < n; i++)
        {
            string decl = DeclaredType(schema.Rows[i]);
            object sample = rows.Select(row => row[i]).FirstOrDefault(v => v is not DBNull);
            types[i] = TdsType.FromDeclared(decl) ?? (sample == null ? TdsType.NVarCharMax : TdsType.FromValue(sample));
            bool identity = schema.Rows[i]["IsAutoIncrement"] is true;
            a.W.Write(0); // user type
            a.W.Write((ushort)(identity ? 0x11 : 0x09));
            types[i].Write(a.W);
            a.BVarChar(reader.GetName(i));
        }
        foreach (var row in rows)
        {
            a.W.Write((byte)0xD1);
            for (int i = 0; i < n; i++) types[i].WriteValue(a.W, row[i]);
        }
        return rows.Count;
    }

    // The column's type as its table declares it, with its size (the reader's type name drops it).
    string DeclaredType(DataRow column)
    {
        if (column["BaseTableName"] is not string table || column["BaseColumnName"] is not string name || table == "") return null;
        using var cmd = new SqliteCommand("select type from pragma_table_info(@t) where name = @c collate nocase", db, transaction);
        cmd.Parameters.AddWithValue("@t", table);
        cmd.Parameters.AddWithValue("@c", name);
        return cmd.ExecuteScalar() as string;
    }

    /// <summary>
    /// The T-SQL that SQLite has no form for: stored procedures, SELECT @var = ..., text pointers
    /// and UPDATETEXT.
    /// </summary>
    bool Special(TdsAnswer a, string sql, List<SqliteParameter> ps, Dictionary<string, object> outputs, byte doneToken)
    {
        Match m = Regex.Match(sql, @"^\s*create\s+proc(?:edure)?\s+\[?(\w+)\]?\s*(.*?)\s+as\s+(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        if (m.Success)
        {
            using var cmd = new SqliteCommand("insert into __procs (name, params, body) values (@n, @p, @b)", db, transaction);
            cmd.Parameters.AddWithValue("@n", m.Groups[1].Value);
            cmd.Parameters.AddWithValue("@p", m.Groups[2].Value);
            cmd.Parameters.AddWithValue("@b", m.Groups[3].Value);
            cmd.ExecuteNonQuery();
            a.Done(doneToken, 0, 0, 0);
            return true;
        }
        m = Regex.Match(sql, @"^\s*drop\s+proc(?:edure)?\s+\[?(\w+)\]?\s*$", RegexOptions.IgnoreCase);
        if (m.Success)
        {
            using var cmd = new SqliteCommand("delete from __procs where name = @n", db, transaction);
            cmd.Parameters.AddWithValue("@n", m.Groups[1].Value);
            cmd.ExecuteNonQuery();
            a.Done(doneToken, 0, 0, 0);
            return true;
        }
        m = Regex.Match(sql, @"^\s*select\s+(@\w+)\s*=\s*(.+?)\s+from\s+(\S+)(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        if (m.Success)
        {
            Match ptr = Regex.Match(m.Groups[2].Value, @"^textptr\s*\(\s*\[?(\w+)\]?\s*\)$", RegexOptions.IgnoreCase);
            string table = m.Groups[3].Value.Trim('[', ']');
            string expr = ptr.Success ? "rowid" : m.Groups[2].Value;
            using var cmd = new SqliteCommand(TSql.Translate($"select {expr} from {m.Groups[3].Value}{m.Groups[4].Value}"), db, transaction);
            foreach (var p in ps) if (cmd.CommandText.Contains(p.ParameterName, StringComparison.OrdinalIgnoreCase)) cmd.Parameters.Add(p);
            // ExecuteScalar keeps the first row's value, while SQL Server assigns the variable
            // from each row in turn, leaving the last row's value.
            object v = cmd.ExecuteScalar();
            if (v != null && ptr.Success) v = Pointer(table, ptr.Groups[1].Value, Convert.ToInt64(v));
            outputs[m.Groups[1].Value] = v ?? DBNull.Value;
            a.Done(doneToken, DoneCount, 0xC1, v == null ? 0 : 1);
            return true;
        }
        m = Regex.Match(sql, @"^\s*updatetext\s+(\S+)\s+(\S+)\s+(\S+)\s+(\S+)\s+(\S+)\s*$", RegexOptions.IgnoreCase);
        if (m.Success)
        {
            object Arg(string s) => s.StartsWith('@') ? ps.FirstOrDefault(p => p.ParameterName.Equals(s, StringComparison.OrdinalIgnoreCase))?.Value
                : s.Equals("null", StringComparison.OrdinalIgnoreCase) ? null : long.Parse(s);
            var (table, column, rowid) = FromPointer((byte[])Arg(m.Groups[2].Value));
            if (!m.Groups[1].Value.Trim('[', ']').EndsWith(column, StringComparison.OrdinalIgnoreCase)) throw new SqliteException("UPDATETEXT: the text pointer is of another column", 1);
            using var read = new SqliteCommand($"select \"{column}\" from \"{table}\" where rowid = {rowid}", db, transaction);
            byte[] old = read.ExecuteScalar() as byte[] ?? Array.Empty<byte>();
            object offsetArg = Arg(m.Groups[3].Value), deleteArg = Arg(m.Groups[4].Value);
            int offset = offsetArg == null ? old.Length : Convert.ToInt32(offsetArg);
            int delete = deleteArg == null ? old.Length - offset : Convert.ToInt32(deleteArg);
            byte[] insert = Arg(m.Groups[5].Value) as byte[] ?? Array.Empty<byte>();
            byte[] updated = old.Take(offset).Concat(insert).Concat(old.Skip(offset + delete)).ToArray();
            using var write = new SqliteCommand($"update \"{table}\" set \"{column}\" = @v where rowid = {rowid}", db, transaction);
            write.Parameters.AddWithValue("@v", updated);
            write.ExecuteNonQuery();
            a.Done(doneToken, 0, 0, 0);
            return true;
        }
        return false;
    }

    // A text pointer: the row's rowid and the number of its table and column.
    static byte[] Pointer(string table, string column, long rowid)
    {
        int index;
        lock (blobColumns)
        {
            index = blobColumns.IndexOf(table + "." + column);
            if (index < 0) { blobColumns.Add(table + "." + column); index = blobColumns.Count - 1; }
        }
        byte[] p = new byte[16];
        BitConverter.GetBytes(rowid).CopyTo(p, 0);
        BitConverter.GetBytes(index).CopyTo(p, 8);
        return p;
    }

    static (string table, string column, long rowid) FromPointer(byte[] p)
    {
        string name;
        lock (blobColumns) name = blobColumns[BitConverter.ToInt32(p, 8)];
        int dot = name.LastIndexOf('.');
        return (name[..dot], name[(dot + 1)..], BitConverter.ToInt64(p, 0));
    }
}
