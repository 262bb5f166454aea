using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;

namespace AlbeDex
{
    /// <summary>
    /// Reads delimited text files into a DataSet.
    /// </summary>
    public static class NSImporter
    {
        /// <summary>
        /// The first table holds the file's rows, its columns named by the header line when there
        /// is one (else Column1, Column2...). A delimiter inside double quotes does not split a
        /// field, and the quotes stay in the value.
        /// </summary>
        public static DataSet ReadDelimited(string fileName, bool hasHeader, string delimiter)
        {
            DataSet ds = new DataSet();
            DataTable table = ds.Tables.Add(Path.GetFileNameWithoutExtension(fileName));
            bool first = true;
            foreach (string line in File.ReadAllLines(fileName))
            {
                if (line.Trim() == "") continue;
                List<string> fields = Split(line, delimiter);
                if (first)
                {
                    for (int i = 0; i < fields.Count; i++)
                        table.Columns.Add(hasHeader ? fields[i].Trim() : "Column" + (i + 1));
                    first = false;
                    if (hasHeader) continue;
                }
                while (table.Columns.Count < fields.Count)
                    table.Columns.Add("Column" + (table.Columns.Count + 1));
                table.Rows.Add(fields.ToArray());
            }
            return ds;
        }

        private static List<string> Split(string line, string delimiter)
        {
            List<string> fields = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                if (line[i] == '"') quoted = !quoted;
                if (!quoted && string.CompareOrdinal(line, i, delimiter, 0, delimiter.Length) == 0)
                {
                    fields.Add(field.ToString());
                    field.Clear();
                    i += delimiter.Length - 1;
                }
                else field.Append(line[i]);
            }
            fields.Add(field.ToString());
            return fields;
        }
    }
}
