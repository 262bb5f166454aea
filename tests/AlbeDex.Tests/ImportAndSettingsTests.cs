/*
 * Covers two readers of external data: NSSettings writing the public static fields of a type to an
 * XML file and reading them back, and NSImporter turning delimited text into a DataSet.
 * SampleSettings supplies the static fields that the settings test saves, scrambles and reloads.
 */
using System;
using System.Data;
using System.IO;
using AlbeDex;
using Xunit;

namespace AlbeDex.Tests
{
    /// <summary>
    /// Static fields that NSSettings saves and loads through the type; their values carry over from
    /// one test to the next.
    /// </summary>
    public class SampleSettings
    {
        public static int Count = 1;
        public static string Name = "first";
        /// <summary>
        /// Starts null; the test expects a null field to be left out of the file, so loading keeps
        /// whatever value it has then.
        /// </summary>
        public static string Overwrite;
        public static decimal Amount = 1.5m;
        public static bool Flag = false;
    }

    public class ImportAndSettingsTests
    {
        [Fact]
        public void SettingsRoundTripLeavesNullOutAndKeepsMissingFields()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            // The file does not exist yet, so Load returns false and Count keeps its initial 1.
            Assert.False(NSSettings.Load(path, typeof(SampleSettings)));
            Assert.Equal(1, SampleSettings.Count);

            SampleSettings.Count = 5; SampleSettings.Name = "second"; SampleSettings.Amount = 2.25m; SampleSettings.Flag = true;
            Assert.True(NSSettings.Save(path, typeof(SampleSettings)));
            Assert.DoesNotContain("Overwrite", File.ReadAllText(path));

            // After saving, the fields are scrambled and the Name element is removed from the
            // file; loading restores Count 5, Amount 2.25 and Flag true, while Name stays "x" and
            // Overwrite stays "kept" because the file has no value for them.
            SampleSettings.Count = 0; SampleSettings.Name = "x"; SampleSettings.Amount = 0; SampleSettings.Flag = false;
            SampleSettings.Overwrite = "kept";
            File.WriteAllText(path, File.ReadAllText(path).Replace("<Name>second</Name>", ""));
            Assert.True(NSSettings.Load(path, typeof(SampleSettings)));
            Assert.Equal(5, SampleSettings.Count);
            Assert.Equal("x", SampleSettings.Name);
            Assert.Equal(2.25m, SampleSettings.Amount);
            Assert.True(SampleSettings.Flag);
            Assert.Equal("kept", SampleSettings.Overwrite);
            File.Delete(path);
        }

        [Fact]
        public void ReadDelimitedNamesColumnsByHeaderAndKeepsQuotedDelimiters()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".csv");
            // With the header flag set, the first line gives the column names; the quoted "Hall,
            // North" must stay one field and keep its quotes.
            File.WriteAllText(path, "Title,Venue,Price\r\nShow,\"Hall, North\",10\r\nOther,Room,12\r\n");
            DataTable t = NSImporter.ReadDelimited(path, true, ",").Tables[0];
            Assert.Equal(new[] { "Title", "Venue", "Price" }, new[] { t.Columns[0].ColumnName, t.Columns[1].ColumnName, t.Columns[2].ColumnName });
            Assert.Equal(2, t.Rows.Count);
            Assert.Equal("\"Hall, North\"", t.Rows[0]["Venue"]);
            Assert.Equal("12", t.Rows[1]["Price"]);
            File.Delete(path);
        }
    }
}
