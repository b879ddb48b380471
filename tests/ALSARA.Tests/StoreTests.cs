/*
 * Checks four pieces of data access. First, the SQL text the OleDb helpers build from an object's
 * public fields. Second, what the logging aspect writes to today's log file. Third, add, read,
 * update and delete of daily reports through a unit of work over a SQLite database. Fourth,
 * connection strings read from UDL files. The SQL test builds statements without any database. The
 * daily report test opens a fresh unit of work after each commit, so every read comes from the
 * stored rows. The logging and daily report tests both finish by searching the shared log file
 * that TodaysLog reads.
 */
using System;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using ALSARA.Aspects;
using ALSARA.Controllers;
using ALSARA.Data;
using ALSARA.Data.Helpers;
using ALSARA.Helpers;
using ALSARA.ORM;
using PostSharp.Aspects;
using Xunit;

namespace ALSARA.Tests
{
    /// <summary>
    /// The OleDb object store's SQL, the logging aspect, daily reports and connection strings.
    /// </summary>
    public class StoreTests
    {
        /// <summary>
        /// Reads the whole of today's log file from the Logs folder next to the assembly that
        /// defines Logger. Earlier runs on the same day are in it too, so callers look for unique
        /// markers.
        /// </summary>
        static string TodaysLog()
        {
            return File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(Logger).Assembly.Location), "Logs", DateTime.Now.ToString("yyy-MM-dd") + ".log"));
        }

        /// <summary>
        /// Its public fields supply the columns of the generated SQL, in declaration order. Clone,
        /// used below, comes from DataObjectBase.
        /// </summary>
        public class Crew : DataObjectBase
        {
            public int CrewID;
            public string Name;
            public int Size;
            public bool Active;
            public double Hours;
        }

        [Fact]
        public void SqlIsBuiltFromAnObjectsPublicFields()
        {
            // Mono cannot construct an OleDbConnection, so the helpers get no connection: only the SQL is built here.
            var logs = new LogsHelpers();
            // One LogsHelpers instance is shared by the string helpers and the SQL helpers.
            var sql = new SqlHelpers((DatabaseHelpers)FormatterServices.GetUninitializedObject(typeof(DatabaseHelpers)), new ObjectHelpers(), new StringHelpers(logs), logs);
            var crew = new Crew { CrewID = 7, Name = "O'Hara", Size = 4, Active = true, Hours = 7.5 };
            // The clone serves as the stored original in the update asserts. Only Size differs, so
            // a diff-based update names Size alone.
            var changed = (Crew)crew.Clone();
            changed.Size = 5;
            // Numbers keep their decimal point where the culture writes a comma
            var culture = Thread.CurrentThread.CurrentCulture;
            // Under de-DE, 7.5 would print as "7,5". The asserts inside the try expect "7.5".
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // The key field CrewID is left out of the insert columns. The quote in the name is
                // doubled, and the bool is written as the quoted text 'True'.
                Assert.Equal("INSERT INTO Crew_T (Name, Size, Active, Hours) VALUES ('O''Hara',4,'True',7.5)", sql.GetInsertQuery(crew, "Crew_T", "CrewID").Sql);
                // With an original given, SET lists only changed fields, and the key argument
                // picks the WHERE field; here it is Hours, so 7.5 is used.
                Assert.Equal("UPDATE Crew_T SET Size=5 WHERE Hours=7.5", sql.GetUpdateQuery(changed, crew, "Crew_T", "Hours").Sql);
                // A null original puts every non-key field in SET.
                Assert.Equal("UPDATE Crew_T SET Name='O''Hara',Size=4,Active='True',Hours=7.5 WHERE CrewID=7", sql.GetUpdateQuery(crew, null, "Crew_T", "CrewID").Sql);
                // Delete writes spaces around '=', unlike the WHERE of an update.
                Assert.Equal("DELETE FROM Crew_T WHERE Hours = 7.5", sql.GetDeleteQuery(crew, "Crew_T", "Hours").Sql);
            }
            finally
            {
                // Restored in finally so later code on this thread keeps its own culture even if
                // an assert fails.
                Thread.CurrentThread.CurrentCulture = culture;
            }
            Assert.Equal("UPDATE Crew_T SET Size=5 WHERE CrewID=7", sql.GetUpdateQuery(changed, crew, "Crew_T", "CrewID").Sql);
            // Nothing changed: no statement
            Assert.Equal("", sql.GetUpdateQuery(crew, crew.Clone(), "Crew_T", "CrewID").Sql);
            Assert.Equal("DELETE FROM Crew_T WHERE CrewID = 7", sql.GetDeleteQuery(crew, "Crew_T", "CrewID").Sql);
            Assert.Equal("DELETE FROM Crew_T WHERE Name = 'O''Hara'", sql.GetDeleteQuery(crew, "Crew_T", "Name").Sql);
            Assert.Equal("SELECT * FROM Crew_T WHERE CrewID=7", sql.GetSelectQuery("Crew_T", "CrewID=7").Sql);
            // Values are written into the SQL text itself, so no parameters are produced.
            Assert.Empty(sql.GetInsertQuery(crew, "Crew_T", "CrewID").Parameters);
            // With the uninitialized DatabaseHelpers, running an empty call is expected to report
            // false.
            Assert.False(sql.NonQuery(new DbCall()));
        }

        [Fact]
        public void TheLoggingAspectAlwaysLogsExceptionsAndTheRestOnlyWhenDetailed()
        {
            var aspect = new LoggingAspect();
            var method = MethodBase.GetCurrentMethod();
            // The marker makes this run's entries unique within the day's shared log.
            var marker = Guid.NewGuid().ToString("N");

            // Logged even though IsDetailedLog is still false. The exception's message and its
            // inner exception's message go on separate lines.
            aspect.OnException(new MethodExecutionArgs { Method = method, Exception = new InvalidOperationException(marker, new Exception("inner " + marker)) });
            aspect.OnSuccess(new MethodExecutionArgs { Method = method, ReturnValue = marker + "-quiet" });
            // IsDetailedLog is static, so the finally block sets it back to false for other tests.
            LoggingAspect.IsDetailedLog = true;
            try
            {
                aspect.OnExit(new MethodExecutionArgs { Method = method, ReturnValue = marker + "-detailed" });
            }
            finally
            {
                LoggingAspect.IsDetailedLog = false;
            }

            var log = TodaysLog();
            Assert.Contains("Exception StoreTests." + method.Name + "." + Environment.NewLine + "Exception : " + marker + Environment.NewLine + "Inner Exception : inner " + marker, log);
            Assert.DoesNotContain(marker + "-quiet", log);
            // The expected entry has two spaces after "Leaving".
            Assert.Contains("Leaving  StoreTests." + method.Name + ". Return value: " + marker + "-detailed", log);
        }

        [Fact]
        public void DailyReportsAreAddedReadUpdatedCountedAndDeleted()
        {
            var api = new Api();
            // An Entity Framework connection string for the DMDailyReportContext model, pointing
            // at the ALSARA.db SQLite file in the Api's folder.
            var connString = "metadata=res://*/DMDailyReportContext.csdl|res://*/DMDailyReportContext.ssdl|res://*/DMDailyReportContext.msl;provider=System.Data.SQLite.EF6;provider connection string=\"data source=" + Path.Combine(api.Folder, "ALSARA.db") + "\"";

            var uow = new DailyReportUow(connString, new Logger());
            uow.DailyReports.Add(new Daily_Report_T { SupervisorID = "S1", ReportDate = new DateTime(2026, 12, 1), isUseJob = true, ModDate = DateTime.Now });
            uow.Commit();
            // Disposing and opening a new unit of work makes the next reads come from the database
            // rather than from the tracked objects.
            uow.Dispose();

            uow = new DailyReportUow(connString, new Logger());
            var report = uow.DailyReports.GetAll().Single(x => x.SupervisorID == "S1");
            // Within one unit of work, GetById returns the same tracked instance that GetAll
            // returned.
            Assert.Same(report, uow.DailyReports.GetById(report.ReportID));
            Assert.True(report.isUseJob);
            report.ExtraInfo = "rain";
            uow.DailyReports.Update(report);
            uow.Commit();
            uow.Dispose();

            uow = new DailyReportUow(connString, new Logger());
            report = uow.DailyReports.GetById(report.ReportID);
            Assert.Equal(new DateTime(2026, 12, 1), report.ReportDate);
            Assert.Equal("rain", report.ExtraInfo);
            Assert.Equal(1, uow.DailyReports.Count());
            uow.DailyReports.Delete(report.ReportID);
            // Deleting an id that does not exist must not make the following commit fail.
            uow.DailyReports.Delete(report.ReportID + 1);
            uow.Commit();
            Assert.Equal(0, uow.DailyReports.Count());

            // A failed save is logged and thrown: the deleted report cannot be updated.
            report.ExtraInfo = Guid.NewGuid().ToString("N");
            uow.DailyReports.Update(report);
            Assert.Throws<DbUpdateConcurrencyException>(() => uow.Commit());
            uow.Dispose();
            Assert.Contains("Commit Error", TodaysLog());
            // A new unit of work confirms the failed update stored nothing.
            Assert.Equal(0, new DailyReportUow(connString, new Logger()).DailyReports.Count());
        }

        [Fact]
        public void UdlFilesGiveTheConnectionStringAndTheEntityConnectionString()
        {
            var udl = Path.GetTempFileName();
            // Written as UTF-16, as UDL files are: a header line, a comment line, then the init
            // string. The password itself contains '='.
            File.WriteAllText(udl, "[oledb]\r\n; Everything after this line is an OLE DB initstring\r\nProvider=SQLOLEDB.1;Password=p=w;Persist Security Info=True;User ID=sa;Initial Catalog=ALSARA;Data Source=srv\r\n", Encoding.Unicode);

            var text = ConnectionHelpers.GetConnectionStringFromUDL(udl);
            // ConnString wraps the provider string in an entity connection string with the named
            // model's metadata and the SqlClient provider.
            var entity = new EntityConnectionStringBuilder(new ConnectionHelpers(text).ConnString("DMDailyReportContext"));
            var sql = new SqlConnectionStringBuilder(entity.ProviderConnectionString);

            Assert.Equal("Password=p=w;Persist Security Info=True;User ID=sa;Initial Catalog=ALSARA;Data Source=srv", text.TrimEnd());
            Assert.Equal("srv", ConnectionHelpers.SQLConnectionFromUDL(udl).DataSource);
            Assert.Equal("res://*/DMDailyReportContext.csdl|res://*/DMDailyReportContext.ssdl|res://*/DMDailyReportContext.msl", entity.Metadata);
            Assert.Equal("System.Data.SqlClient", entity.Provider);
            // The password "p=w" survives whole. Integrated security stays off because a User ID
            // is given.
            Assert.Equal(new object[] { "srv", "ALSARA", "sa", "p=w", false }, new object[] { sql.DataSource, sql.InitialCatalog, sql.UserID, sql.Password, sql.IntegratedSecurity });
        }

        [Fact]
        public void UdlErrorsAndMissingCredentials()
        {
            var udl = Path.GetTempFileName();
            // A UDL with no line after the comment-line position yields an empty string and an
            // empty connection.
            File.WriteAllText(udl, "[oledb]\r\nData Source=srv\r\n", Encoding.Unicode);
            // With no User ID in the string, ConnString is expected to turn on integrated security
            // and leave UserID empty.
            var noUser = new SqlConnectionStringBuilder(new EntityConnectionStringBuilder(new ConnectionHelpers("Data Source=srv;Initial Catalog=ALSARA;Password=pw").ConnString("ALSARAContext")).ProviderConnectionString);

            Assert.Equal("", ConnectionHelpers.GetConnectionStringFromUDL(udl));
            Assert.Equal("", ConnectionHelpers.SQLConnectionFromUDL(udl).ConnectionString);
            // A missing file surfaces as a plain Exception, and the test requires that exact type,
            // with the FileNotFoundException as its inner exception.
            var error = Assert.Throws<Exception>(() => ConnectionHelpers.GetConnectionStringFromUDL(udl + ".missing"));
            Assert.IsType<FileNotFoundException>(error.InnerException);
            Assert.True(noUser.IntegratedSecurity);
            Assert.Equal("", noUser.UserID);
        }
    }
}
