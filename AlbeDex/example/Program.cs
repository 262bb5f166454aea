/*
 * Demonstrates the record class on a Person table keyed by id, whose nickname and level also go
 * into serializedProps. Main initializes the type. When the table is missing, it creates the
 * table, adds the serializedProps and photo columns and initializes again so the new schema is
 * read. It then saves two records, loads by id and by a parameterized filter, edits one and audits
 * it against a snapshot, lists all rows, round-trips a blob and deletes one record. Messages
 * gathered in NSCCommon.Errors are printed after setup and at the end.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using AlbeDex;

namespace AlbeDexExample
{
    /// <summary>
    /// A record class mapped to the table Person; nickname and level also travel in its
    /// serializedProps column.
    /// </summary>
    [NSSerializedField]
    public class Person : NSCDBClass2
    {
        public int id;
        public string name;
        public int age;
        public DateTime born;
        public bool active;
        public decimal balance;
        [NSSerializedField] public string nickname;
        [NSSerializedField] public int level;

        public static void Init(string connectionString)
        {
            Initialize(typeof(Person), connectionString, "Person", "id");
        }

        public override void MakeEmpty()
        {
            // Resets every field, the two serialized ones too; born gets 2000-01-01 rather than
            // DateTime's default value.
            id = 0; name = ""; age = 0; born = new DateTime(2000, 1, 1); active = false; balance = 0; nickname = ""; level = 0;
        }

        public override string ToString()
        {
            return string.Format("#{0} {1}, {2}, born {3:yyyy-MM-dd}, active {4}, balance {5}, nickname {6}, level {7}",
                id, name, age, born, active, balance, nickname, level);
        }
    }

    /// <summary>
    /// Runs the library's record class against a SQL Server (the stand-in in stubs/SqlServer):
    ///   mono AlbeDexExample.exe "Server=127.0.0.1,14330;User Id=sa;Password=any;Encrypt=false"
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            // The first argument, when given, replaces the built-in connection string.
            string cs = args.Length > 0 ? args[0] : "Server=127.0.0.1,14330;User Id=sa;Password=any;Encrypt=false";
            // Set before the first database call so it covers all of them; the run prints
            // NSCCommon.Errors itself instead.
            NSCCommon.DontShowErrors = true;

            // The schema is read at Initialize: a new table is made first, then read again.
            Person.Init(cs);
            // Only a missing table takes this path, so a rerun keeps the earlier rows and adds two
            // more.
            if (!NSCCommon.DBObjectExists(cs, "Person"))
            {
                Console.WriteLine("CreateTable: " + new Person().CreateTable());
                // CreateTable makes a column of every field of the record: the table is then
                // fitted to the record, as its message asks.
                NSCCommon.RunSqlNonQuery(cs, "alter table Person add serializedProps ntext");
                // The SaveToBlob and LoadFromBlob calls further down use this column.
                NSCCommon.RunSqlNonQuery(cs, "alter table Person add photo image");
                Person.Init(cs);
            }
            // Only the first line of each message is printed.
            foreach (string e in NSCCommon.Errors) Console.WriteLine("Message: " + e.Split('\n')[0]);
            // Cleared so the final loop prints only errors raised after setup.
            NSCCommon.Errors.Clear();

            // Both new records start with id 0; the id printed after each Save shows what Save put
            // there.
            Person ann = new Person { name = "Ann", age = 34, born = new DateTime(1992, 3, 4), active = true, balance = 250, nickname = "Annie", level = 3 };
            Person bob = new Person { name = "Bob", age = 41, born = new DateTime(1985, 7, 8), balance = 90, nickname = "Bobby", level = 1 };
            Console.WriteLine("Save Ann: " + ann.Save() + ", id " + ann.id);
            Console.WriteLine("Save Bob: " + bob.Save() + ", id " + bob.id);

            Person loaded = new Person();
            Console.WriteLine("Load by id " + ann.id + ": " + loaded.Load(ann.id) + " -> " + loaded);
            Person older = new Person();
            // The where clause is appended as written, with @age bound to 40. Of the two rows
            // saved above only Bob, at 41, qualifies, though rows from earlier runs can match too.
            Console.WriteLine("Load age > @age: " + older.Load(" where age > @age", new[] { new SqlParameter("@age", 40) }) + " -> " + older);

            // before is a second, untouched copy of Ann's row taken before loaded is edited, so
            // the audit sees age go from 34 to 35 and level from 3 to 4.
            Person before = new Person();
            before.Load(ann.id);
            loaded.age = 35;
            loaded.level = 4;
            Console.WriteLine("Update: " + loaded.Save());
            Console.Write("AuditDifferrences:\r\n" + loaded.AuditDifferrences(before));

            // No parameters are needed, so null is passed; rows come back in id order.
            List<Person> all = NSCDBClass2.LoadMultiple<Person>(" order by id", null);
            Console.WriteLine("LoadMultiple: " + all.Count + " records");
            foreach (Person p in all) Console.WriteLine("  " + p);

            // 300 bytes whose values wrap, e.g. i = 40 gives 280, stored as 24.
            byte[] photo = Enumerable.Range(0, 300).Select(i => (byte)(i * 7)).ToArray();
            Console.WriteLine("SaveToBlob: " + loaded.SaveToBlob("photo", new MemoryStream(photo)) + " bytes");
            MemoryStream back = new MemoryStream();
            // back is filled from the column and then compared byte for byte with the original.
            loaded.LoadFromBlob("photo", back);
            Console.WriteLine("LoadFromBlob: " + back.Length + " bytes, same as saved: " + back.ToArray().SequenceEqual(photo));

            Console.WriteLine("Delete Bob: " + bob.Delete());
            // Counts every row left, including rows from earlier runs.
            Console.WriteLine("Records left: " + NSCCommon.RunSqlScalar(cs, "select count(*) from Person"));
            foreach (string e in NSCCommon.Errors) Console.WriteLine("Error: " + e.Split('\n')[0]);
        }
    }
}
