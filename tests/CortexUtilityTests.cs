/*
 * Checks the utility library. Cirbuffer is checked as a blocking hand-off between two threads.
 * Logger is checked through the log file named after today's date, which it writes and closes.
 * Dbcalls runs insert, update, select and delete against a new password-protected SQLite file,
 * which NewDb creates for each test and Values reads back in order. WindowUtility is checked for
 * the column visibility it reads from the application's database, and ContractUtility for picking
 * a future over an option.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CortexUtility;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests in one xUnit collection run one at a time, so only one Logger at a time has the day's
    /// file open.
    /// </summary>
    [Collection("log file")] // each Logger holds the day's log file
    public class CortexUtilityTests
    {
        [Fact]
        public void CirbufferHandsPacketsAcrossThreadsInOrder()
        {
            // With room for four items and 100 written, the writer must wait again and again; the
            // order check shows that items keep their order as the buffer wraps around.
            var buffer = new Cirbuffer(4);
            var received = new List<int>();
            var reader = new Thread(() => { for (var i = 0; i < 100; i++) received.Add((int)buffer.read_from_buffer()); });
            reader.Start();
            for (var i = 0; i < 100; i++) buffer.write_to_buffer(i);
            // The timeout turns a deadlock into a failed test rather than a hung run.
            Assert.True(reader.Join(5000));
            Assert.Equal(Enumerable.Range(0, 100), received);
        }

        [Fact]
        public void CirbufferWriterWaitsWhileFull()
        {
            var buffer = new Cirbuffer(1);
            buffer.write_to_buffer("a");
            var writer = new Thread(() => buffer.write_to_buffer("b"));
            writer.Start();
            // After 300 ms the writer has still not finished, because the only slot holds "a".
            Assert.False(writer.Join(300));
            // Reading "a" frees the slot, so the waiting write of "b" can finish.
            Assert.Equal("a", buffer.read_from_buffer());
            Assert.True(writer.Join(5000));
            Assert.Equal("b", buffer.read_from_buffer());
        }

        [Fact]
        public void LoggerWritesItsDayFile()
        {
            // The name is "LOG_", then the day, the upper-cased month abbreviation of the current
            // culture and the year, then ".log".
            var file = "LOG_" + DateTime.Now.ToString("ddMMMyyyy").ToUpper() + ".log";
            var logger = new Logger();
            var line = "logger test " + Guid.NewGuid();
            logger.Write(line, Logger.LogFlag.MAJOR);
            string text = "";
            // Polls up to 50 times, 100 ms apart, since the line may reach the file only after
            // Write returns.
            for (var i = 0; i < 50 && !text.Contains(line); i++)
            {
                Thread.Sleep(100);
                // FileShare.ReadWrite lets the file be opened while the logger still holds it for
                // writing.
                using (var s = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    text = new StreamReader(s).ReadToEnd();
            }
            Assert.Contains("MAJOR FILE=", text);
            Assert.Contains(line, text);
            logger.Close();
        }

        [Fact]
        public void LoggerCloseWritesTheLinesQueuedBeforeIt()
        {
            var file = "LOG_" + DateTime.Now.ToString("ddMMMyyyy").ToUpper() + ".log";
            var logger = new Logger();
            var line = "last line " + Guid.NewGuid();
            logger.Write(line);
            logger.Close();
            // Read right after Close, with no polling: Close must already have written the queued
            // line.
            var text = File.ReadAllText(file);
            Assert.Contains(line, text);
            // Searching from the test's own line shows that the closing line was written after it.
            Assert.Contains("Closing log file !!", text.Substring(text.IndexOf(line)));
        }

        /// <summary>
        /// A new file in the temp folder for each call, so the tests share no data; the file name
        /// is returned so that a test can reopen it.
        /// </summary>
        static Dbcalls NewDb(out string file)
        {
            file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            var db = new Dbcalls("data source=" + file + ";Password=secret");
            db.Connect();
            db.Insert("CREATE TABLE T (K TEXT, V TEXT)");
            return db;
        }

        static List<string> Values(Dbcalls db)
        {
            var list = new List<string>();
            // Sorting by V makes the list independent of the order in which rows were inserted.
            var rdr = db.Select("SELECT V FROM T ORDER BY V");
            while (rdr.Read()) list.Add((string)rdr["V"]);
            rdr.Close();
            return list;
        }

        [Fact]
        public void DbcallsInsertUpdateSelectDelete()
        {
            string file;
            var db = NewDb(out file);
            Assert.True(db.Insert("INSERT INTO T VALUES ('a', '1')"));
            Assert.True(db.Insert("INSERT INTO T VALUES ('b', '2')"));
            // Both statements succeed, so row 'a' now holds '3' instead of '1'.
            Assert.True(db.Update("DELETE FROM T WHERE K = 'a'", "INSERT INTO T VALUES ('a', '3')"));
            Assert.Equal(new[] { "2", "3" }, Values(db));
            Assert.True(db.Delete("DELETE FROM T WHERE K = 'b'"));
            Assert.Equal(new[] { "3" }, Values(db));
            db.Close();

            // The file is encrypted: opened without the password it is no database.
            var plain = new Dbcalls("data source=" + file);
            plain.Connect();
            Assert.ThrowsAny<Exception>(() => plain.Select("SELECT V FROM T"));
            plain.Close();
        }

        [Fact]
        public void DbcallsUpdateRollsBackWhenTheInsertChangesNothing()
        {
            string file;
            var db = NewDb(out file);
            db.Insert("INSERT INTO T VALUES ('a', '1')");
            // The insert adds no row, so Update returns false and the delete before it is undone,
            // leaving '1'.
            Assert.False(db.Update("DELETE FROM T WHERE K = 'a'", "INSERT INTO T SELECT 'a', '2' WHERE 0"));
            Assert.Equal(new[] { "1" }, Values(db));
            // Deleting nothing still succeeds, so an update of a missing row inserts it.
            Assert.True(db.Update("DELETE FROM T WHERE K = 'z'", "INSERT INTO T VALUES ('z', '9')"));
            Assert.Equal(new[] { "1", "9" }, Values(db));
            db.Close();
        }

        static DataGridView Grid()
        {
            // Three columns, all visible until a test changes them.
            var grid = new DataGridView();
            grid.Columns.Add("a", "a");
            grid.Columns.Add("b", "b");
            grid.Columns.Add("c", "c");
            return grid;
        }

        [Fact]
        public void InitializeColumnsSetsVisibilityFromShowHideColumns()
        {
            // The application's own database, which InitializeColumns reads.
            var db = new Dbcalls("data source=cortexplus.dbf;Password=DB_PASSWORD_PLACEHOLDER");
            db.Connect();
            // The window name holds a quote, doubled here for SQL. "1,0,1" has one flag per
            // column: 1 shows a column, 0 hides it.
            Assert.True(db.Update("DELETE FROM SHOWHIDECOLUMNS WHERE USERID = 'u1'",
                "INSERT INTO SHOWHIDECOLUMNS VALUES ('u1', 'Market''s Watch', '1,0,1')"));
            db.Close();

            var grid = Grid();
            WindowUtility.InitializeColumns(grid, "u1", "Market's Watch");
            Assert.Equal(new[] { true, false, true }, grid.Columns.Cast<DataGridViewColumn>().Select(c => c.Visible));

            // With no saved row the grid stays as it is.
            var other = Grid();
            // Hiding "b" first makes a grid that was left alone distinguishable from one reset to
            // all visible.
            other.Columns[1].Visible = false;
            WindowUtility.InitializeColumns(other, "nobody", "Market's Watch");
            Assert.Equal(new[] { true, false, true }, other.Columns.Cast<DataGridViewColumn>().Select(c => c.Visible));

            // A column added after the list was saved keeps its visibility.
            var wider = Grid();
            // A fourth column, beyond the three flags saved.
            wider.Columns.Add("d", "d");
            WindowUtility.InitializeColumns(wider, "u1", "Market's Watch");
            Assert.Equal(new[] { true, false, true, true }, wider.Columns.Cast<DataGridViewColumn>().Select(c => c.Visible));
        }

        [Fact]
        public void ReturnContractKeyFindsTheFutureNotAnOptionOfTheSameExpiry()
        {
            // Same symbol and expiry; only the option has a strike and an option type.
            var contracts = new Dictionary<int, StContract>
            {
                [1] = new StContract { Symbol = "NIFTY", Series = "OPTIDX", ExpiryDt = "30JAN2025", Strike = 2000000, OptionTp = "CE" },
                [2] = new StContract { Symbol = "NIFTY", Series = "FUTIDX", ExpiryDt = "30JAN2025" },
            };
            // A strike of 0 and an empty option type select key 2, the future.
            Assert.Equal(2, ContractUtility.ReturnContractKey(contracts, "NIFTY", "FUTIDX", "30JAN2025", 0, ""));
        }
    }
}
