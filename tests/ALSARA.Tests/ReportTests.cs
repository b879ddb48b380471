/*
 * Tests the report pipeline against a package built per test: a zip named staff.dmreport in a
 * Reports folder under the test base directory. It holds a JSON configuration, three SQL templates
 * with {{...}} placeholders and a report file. The constructor also seeds three employees, signs
 * in a user and points the web project's ReportLocation setting at the folder. Catalogue and
 * saved-link calls go through the HTTP API, while rendering builds ReportRetrieve and ReportViewer
 * directly, with a response that writes into _output. Dispose deletes the folder, which fails if a
 * reader left the zip open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Web;
using ALSARA.Data;
using ALSARA.ORM;
using ALSARA.Reports;
using ALSARA.Reports.Models;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ALSARA.Tests
{
    /// <summary>
    /// A report file of its own in the ReportLocation folder ("Reports" beside the tests): a list
    /// of employees, selectable by employee and filterable by employee.
    /// </summary>
    public class ReportTests : IDisposable
    {
        readonly Api _api = new Api();
        readonly string _auth;
        readonly string _folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports");
        /// <summary>
        /// Collects everything the viewer writes through _response, which tests then split into CSV
        /// lines.
        /// </summary>
        readonly StringWriter _output = new StringWriter();
        readonly HttpResponse _response;

        public ReportTests()
        {
            Directory.CreateDirectory(_folder);
            // Create mode expects no such file; Dispose deleting the folder after each test keeps
            // that true.
            using (var zip = ZipFile.Open(Path.Combine(_folder, "staff.dmreport"), ZipArchiveMode.Create))
            {
                // {{FILTERITEMS}} takes the filter's item list and {{VALUE}} the selection; the
                // API strips FileName, ListQuery and Where before sending the catalogue.
                Entry(zip, "Configuration.json", "{\"Identifier\":\"staff\",\"FileName\":\"staff.rpt\",\"ReportName\":\"Staff\","
                    + "\"FilterLevels\":[{\"Label\":\"Employee\",\"Level\":\"EMPLOYEE\",\"Where\":\"EmployeeID IN ({{FILTERITEMS}})\"}],"
                    + "\"SelectBy\":[{\"DisplayText\":\"Employee\",\"ListQuery\":\"EmployeeID AS ID, LastName AS Display FROM Data_Employee_T\","
                    + "\"SelectQuery\":\"EmployeeID IN ({{VALUE}})\"}]}");
                // Every seeded HireDate (2020) is before the item's end date, so only the filter
                // text decides which employees appear.
                Entry(zip, "Query_All.sql", "/* all employees */\nSELECT EmployeeID, LastName FROM Data_Employee_T WHERE HireDate <= {{ENDDATE}} {{FILTERTEXT}} ORDER BY EmployeeID");
                Entry(zip, "Query_Item.sql", "/* one selection */\nSELECT EmployeeID, LastName FROM Data_Employee_T WHERE {{SELECTQUERY}}");
                // The selection list query has no leading block comment.
                Entry(zip, "SelectByList.sql", "SELECT {{SELECTBY}} WHERE 1 = 1 {{FILTERTEXT}} ORDER BY ID");
                // DateFirst and DateLast are report parameters; the CSV output carries a DateLast
                // line with the end date.
                Entry(zip, "staff.rpt", "Staff list from {?DateFirst} to {?DateLast}");
            }
            _api.Add(Employee("E1", "Lee"), Employee("E2", "Kim"), Employee("E3", "Old"));
            _auth = _api.SignIn("ann", "pw");
            _response = new HttpResponse(_output);
            // The test host does not read applicationSettings from the tests' config file.
            var settings = typeof(ALSARA.Web.WebApiConfig).Assembly.GetType("ALSARA.Web.Properties.Settings").GetProperty("Default").GetValue(null);
            ((System.Configuration.SettingsBase)settings)["ReportLocation"] = "Reports";
        }

        public void Dispose()
        {
            // Recursive delete; it fails while any handle on staff.dmreport is still open.
            Directory.Delete(_folder, true);
            _api.Dispose();
        }

        /// <summary>
        /// The viewer and requirements as ReportsController joins them, writing to a response of
        /// the test's own: the controller takes HttpContext.Current's, which only a web host has.
        /// </summary>
        ReportViewer Viewer(out ReportRetrieve retrieve)
        {
            // One unit of work is shared by the retriever and the viewer.
            var uow = new ALSARAUow();
            retrieve = new ReportRetrieve(uow, _folder);
            return new ReportViewer(uow, _response);
        }

        static void Entry(ZipArchive zip, string name, string text)
        {
            using (var writer = new StreamWriter(zip.CreateEntry(name).Open(), Encoding.UTF8))
                writer.Write(text);
        }

        /// <summary>
        /// The report file can be replaced: reading it left no handle open.
        /// </summary>
        void AssertReportFileIsFree()
        {
            // FileShare.None makes this open throw if any other handle on the file remains.
            using (File.Open(Path.Combine(_folder, "staff.dmreport"), FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
        }

        static Data_Employee_T Employee(string id, string last)
        {
            return new Data_Employee_T { EmployeeID = id, LastName = last, HireDate = new DateTime(2020, 1, 1) };
        }

        static ReportItem Item(string format = "CSV")
        {
            // The filter allows E1 and E2 only, so E3 drops out of every list and report built
            // from this item.
            return new ReportItem
            {
                Identifier = "staff", Start = new DateTime(2026, 1, 1), End = new DateTime(2026, 1, 31), Format = format, SelectBy = "Employee",
                FilterItems = new List<FilterItem> { new FilterItem { Level = "EMPLOYEE", ValidItems = new List<string> { "E1", "E2" } } }
            };
        }

        [Fact]
        public void TheCatalogueHidesQueriesAndMarksMultipleSelection()
        {
            var report = _api.Get<JArray>("api/reports/" + _auth).Single();
            Assert.Equal("Staff", (string)report["ReportName"]);
            Assert.Null((string)report["FileName"]);
            // The select query is hidden behind "MULTI", the multiple-selection marker.
            Assert.Equal("MULTI", (string)report["SelectBy"][0]["SelectQuery"]);
            Assert.Null((string)report["SelectBy"][0]["ListQuery"]);
            Assert.Null((string)report["FilterLevels"][0]["Where"]);
            ReportRetrieve retrieve;
            Viewer(out retrieve);
            Assert.Equal("Staff", retrieve.GetReportConfigurationList().Single().ReportName);
            AssertReportFileIsFree();

            // A wrong key gives a JSON null instead of a list.
            Assert.Equal(JTokenType.Null, _api.Get<JToken>("api/reports/BADKEY/" + _auth.Split('/')[1]).Type);
        }

        [Fact]
        public void TheSelectionListRunsTheListQueryWithTheCallersFilters()
        {
            ReportRetrieve retrieve;
            var viewer = Viewer(out retrieve);
            // Requirements combine the item, the package and the caller's key and token; the list
            // is ordered by ID and E3 is filtered out.
            var items = viewer.GetSelectionList(ReportViewerRequirements.BuildRequirements(Item(), retrieve, _auth.Split('/')[0], _auth.Split('/')[1]));
            Assert.Equal(new[] { "E1 Lee", "E2 Kim" }, items.Select(x => x.ID + " " + x.Display));

            // Posting with a wrong key yields the literal body "null".
            Assert.Equal("null", _api.Send(HttpMethod.Post, "api/reports/BADKEY/" + _auth.Split('/')[1], Item()).Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void ASavedLinkRendersTheReportsOwnRows()
        {
            // Two saved links; the first is expired by hand below.
            var expired = _api.Put<string>("api/reports/" + _auth, Item());
            var link = _api.Put<string>("api/reports/" + _auth, Item());
            using (var db = new ALSARAContext())
            {
                // A fresh link is kept for more than six days.
                Assert.True(db.DMSystem_Reports_Item.Single(x => x.ItemId == link).DeleteAfter > DateTime.Now.AddDays(6));
                db.DMSystem_Reports_Item.Single(x => x.ItemId == expired).DeleteAfter = DateTime.Now.AddMinutes(-1);
                db.SaveChanges();
            }

            ReportRetrieve retrieve;
            var viewer = Viewer(out retrieve);
            var key = _auth.Split('/')[0];
            var token = _auth.Split('/')[1];
            viewer.GetReport(ReportViewerRequirements.BuildRequirements(retrieve.GetReportItemFromDatabase(link, key, token), retrieve, key, token));
            // Splits on both line endings and drops blank lines, so the CSV header and rows can be
            // matched line by line.
            var lines = _output.ToString().Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Contains("EmployeeID,LastName", lines);
            // Exactly the rows after the header: E1 and E2, without E3.
            Assert.Equal(new[] { "E1,Lee", "E2,Kim" }, lines.SkipWhile(x => x != "EmployeeID,LastName").Skip(1));
            Assert.Contains(lines, x => x.StartsWith("DateLast,") && x.Contains("2026-01-31"));
            // The CSV format sets the response's content type.
            Assert.Equal("text/csv", _response.ContentType);
            AssertReportFileIsFree();

            // Reading any saved link removes the expired ones; the expired link renders no rows.
            using (var db = new ALSARAContext())
                Assert.Equal(new[] { link }, db.DMSystem_Reports_Item.Select(x => x.ItemId));
            // Clears the writer so the next check sees only the expired link's output.
            _output.GetStringBuilder().Clear();
            viewer.GetReport(ReportViewerRequirements.BuildRequirements(retrieve.GetReportItemFromDatabase(expired, key, token), retrieve, key, token));
            Assert.DoesNotContain("E1,Lee", _output.ToString());

            // A wrong key on saving a link returns "0" instead of an item ID.
            Assert.Equal("0", _api.Put<string>("api/reports/BADKEY/" + _auth.Split('/')[1], Item()));
        }
    }
}
