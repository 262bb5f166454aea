// Stand-in for SQL Server: the T-SQL that the AlbeDex library writes, turned into SQLite.
using System.Text.RegularExpressions;

namespace SqlServerStandIn;

static class TSql
{
    const RegexOptions I = RegexOptions.IgnoreCase;
    static readonly string Types = "int|bigint|smallint|tinyint|bit|float|real|decimal|numeric|money|datetime|date|smalldatetime|datetime2|nvarchar|varchar|nchar|char|ntext|text|image|varbinary|binary|uniqueidentifier";

    public static string Translate(string sql)
    {
        string s = sql.Trim().TrimEnd(';');
        s = Regex.Replace(s, @"with\s*\(\s*nolock\s*\)", "", I);
        s = Regex.Replace(s, @"\bon\s+\[?primary\]?\s*$", "", I);
        s = Regex.Replace(s, @"\[?\bint\b\]?\s+identity(\s*\(\s*\d+\s*,\s*\d+\s*\))?", "INTEGER PRIMARY KEY AUTOINCREMENT", I);
        s = Regex.Replace(s, @"\[(" + Types + @")\]", "$1", I);
        s = Regex.Replace(s, @"\[([^\]]+)\]", "\"$1\"");
        s = Regex.Replace(s, @"\bN'", "'");
        s = Regex.Replace(s, @"\b0x([0-9a-f]+)\b", m => "X'" + (m.Groups[1].Length % 2 == 1 ? "0" : "") + m.Groups[1].Value + "'", I);
        // Both @@IDENTITY and SCOPE_IDENTITY() become SQLite's last_insert_rowid(), so identities
        // set by triggers or other scopes are not told apart as SQL Server tells them apart.
        s = Regex.Replace(s, @"@@identity|scope_identity\s*\(\s*\)", "last_insert_rowid()", I);
        s = Regex.Replace(s, @"\bobject_id\s*\(([^)]*)\)", "(select 1 from sqlite_master where lower(name) = lower($1) union all select 1 from __procs where lower(name) = lower($1) limit 1)", I);
        s = Regex.Replace(s, @"\bisnull\s*\(", "ifnull(", I);
        s = Regex.Replace(s, @"\blen\s*\(", "length(", I);
        s = Regex.Replace(s, @"\bgetdate\s*\(\s*\)", "datetime('now', 'localtime')", I);
        s = Regex.Replace(s, @"^(\s*alter\s+table\s+\S+\s+add)\s+(?!column\b)", "$1 column ", I);
        Match top = Regex.Match(s, @"^(\s*select\s+(?:distinct\s+)?)top\s*\(?\s*(\d+)\s*\)?", I);
        if (top.Success) s = top.Groups[1].Value + s.Substring(top.Length) + " limit " + top.Groups[2].Value;
        return s;
    }
}
