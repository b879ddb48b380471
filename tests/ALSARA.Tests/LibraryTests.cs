/*
 * Calls the library's helpers directly, with no service or database: hashing and encoding, QR
 * images read back by an outside decoder, export lines built from layout rows and one time card
 * row, filter rules over in-memory lists, object and DataTable conversions, safe parsing and
 * time-zone shifting. Table, Field and Export build the export fixtures, with Field adding every
 * layout row to the shared static Layout table; Filters does the same for FilteredResults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using ALSARA.Data.Helpers;
using ALSARA.Helpers;
using ALSARA.Helpers.Filters;
using ALSARA.ORM;
using ALSARA.Processes;
using Xunit;

namespace ALSARA.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void SecurityHelperHashesAndEncodesAsStored()
        {
            var helper = new SecurityHelper(null, null, null);

            // Empty input gives the empty string rather than a digest; other text comes back as
            // uppercase hexadecimal.
            Assert.Equal("", helper.Hash_SHA256(""));
            Assert.Equal("BA7816BF8F01CFEA414140DE5DAE2223B00361A396177A9CB410FF61F20015AD", helper.Hash_SHA256("abc"));
            Assert.Equal("secret", helper.Decode(helper.Encode("secret")));
            // Encode must change the text, or the round trip above would also pass for a helper
            // that returns its input.
            Assert.NotEqual("secret", helper.Encode("secret"));
        }

        /// <summary>Decodes a QR image with zbarimg (Debian's zbar-tools), independent of the encoder.</summary>
        static string Decode(string file)
        {
            // --raw prints only the decoded text and -q drops the scan summary, so the trimmed
            // output is the text alone; redirecting output requires UseShellExecute to be false.
            var start = new ProcessStartInfo("zbarimg", "--raw -q \"" + file + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
            try
            {
                using (var process = Process.Start(start))
                    return process.StandardOutput.ReadToEnd().Trim();
            }
            catch (Win32Exception)
            {
                throw new InvalidOperationException("zbarimg is missing: apt-get install zbar-tools");
            }
        }

        [Fact]
        public void QrCodesDecodeBackToTheirText()
        {
            const string text = "ALSARA device DEV-0042";
            var png = Path.GetTempFileName();
            var small = Path.GetTempFileName();
            // Both encoders are checked: the static byte array is written as is, and the 100 by
            // 100 image is saved as PNG.
            File.WriteAllBytes(png, QrCode.GetCodeBytes(text));
            using (var image = new QrCode().GetCode(text))
            {
                Assert.Equal(new Size(100, 100), image.Size);
                image.Save(small, ImageFormat.Png);
            }

            Assert.Equal(text, Decode(png));
            Assert.Equal(text, Decode(small));
            File.Delete(png);
            File.Delete(small);
            // Text that cannot be encoded gives the empty array
            Assert.Empty(QrCode.GetCodeBytes(null));
            // 8000 characters are more than a QR code can hold.
            Assert.Empty(QrCode.GetCodeBytes(new string('x', 8000)));
        }

        /// <summary>A table from "Name" columns (suffix % int, # double, @ date) and row values in order.</summary>
        static DataTable Table(string columns, params object[] values)
        {
            // A suffix picks the column type and is cut from the name, so "Length%" becomes an int
            // column called Length; a name without a suffix gives a string column.
            var table = new DataTable();
            foreach (var c in columns.Split(','))
                table.Columns.Add(c.TrimEnd('%', '#', '@'), c.EndsWith("%") ? typeof(int) : c.EndsWith("#") ? typeof(double) : c.EndsWith("@") ? typeof(DateTime) : typeof(string));
            // Values are cut into rows of Columns.Count each, so Table("A,B%", "x", 1, "y", 2)
            // gives two rows; with no values the table has columns only.
            for (var i = 0; i < values.Length; i += table.Columns.Count)
                table.Rows.Add(values.Skip(i).Take(table.Columns.Count).ToArray());
            return table;
        }

        /// <summary>
        /// Each row describes one export field: its kind in TableName, its spec in Field, a null
        /// SplitOn and the fixed width in Length. Because the table is static, rows added by Field
        /// stay in it for the whole run.
        /// </summary>
        static readonly DataTable Layout = Table("TableName,Field,SplitOn,Length%");

        static DataRow Field(string kind, string spec, int length = 0)
        {
            return Layout.Rows.Add(kind, spec, null, length);
        }

        static ExportLogic Export(out DataRow card)
        {
            card = Table("Counter%,EmployeeID,Job,CostCode,Level7,PunchType,DateIn@,RegularTime#,OverTime#",
                42, "E7", "J100", "C1", "REG", "WORK", new DateTime(2024, 3, 4), 8.0, 1.5).Rows[0];
            var foremen = Table("JobCode,Foreman", "J1", "Ann", "J100", "Bob");
            foremen.TableName = "Foremen";
            var lookups = new DataSet();
            lookups.Tables.Add(foremen);
            // Pay type WORK exports as W1 while SICK has no export code, and cost code C1 carries
            // "Crew 5" as its CCOther2.
            return new ExportLogic(new ParseHelpers(null), new LogsHelpers(), lookups)
            {
                RegPayCode = "REG", OTPayCode = "OT", DTPayCode = "DT", i = 1,
                Data_PayType_T = Table("PayType,ExportAs", "WORK", "W1", "SICK", null),
                Data_CostCode_T = Table("CostCode,CCOther2", "C1", "Crew 5")
            };
        }

        [Fact]
        public void AnExportLineJoinsPlainIifAndFormulaFieldsInCsvAndFixedWidth()
        {
            DataRow card;
            var export = Export(out card);
            // Each RetrieveValue call returns the line built so far plus one field, so Aggregate
            // threads the line from field to field.
            var fields = new[] { Field("Data", "EmployeeID", 4), Field("IIF", "IIF [Level7] = REG,[Pay Code],Null", 3), Field("Formula", "2 * [Hours (Reg/OT/DT)]", 4) };

            // The layout name is given only as the argument
            Assert.Equal("E7,W1,16,", fields.Aggregate("", (line, f) => export.RetrieveValue(f, card, "Comma Separated", line, '\t', 0)));
            // In fixed width, "E7" fills 4 columns, "W1" fills 3, and 16 sits right-aligned in the
            // last 4, for 11 characters in all.
            Assert.Equal("E7  W1   16", fields.Aggregate("", (line, f) => export.RetrieveValue(f, card, "Fixed", line, '\t', (int)f["Length"])));

            // In fixed width an empty value keeps its Length, so the next field starts at the same column.
            var plain = new[] { Field("Data", "EmployeeID", 4), Field("Data", "Job", 6), Field("Data", "CostCode", 3) };
            Func<DataRow, string> fixedLine = row => plain.Aggregate("", (line, f) => export.RetrieveValue(f, row, "Fixed", line, '\t', (int)f["Length"]));
            // The copied table gives a row to blank without changing the card the other lines use.
            var noJob = card.Table.Copy().Rows[0];
            noJob["Job"] = "";
            // Job is 6 wide, so "J100" was followed by two spaces; replacing it with four spaces
            // gives the six blanks an empty Job must keep.
            Assert.Equal(fixedLine(card).Replace("J100", "    "), fixedLine(noJob));
        }

        /// <summary>
        /// Traced against the card: 24 is RegularTime 8 × 3, whether written [Hour] or [Hours
        /// (Reg/OT/DT)]; 3 is OverTime 1.5 twice; 6 is RegularTime 8 − 2 by name; and division by
        /// zero gives 0.
        /// </summary>
        [Theory]
        [InlineData("[Hours (Reg/OT/DT)] * 3", 1, "24")]
        [InlineData("[Hour] * 3", 1, "24")]
        [InlineData("[Hour] + [Hours (Reg/OT/DT)]", 2, "3")]
        [InlineData("[Hours (Reg/OT/DT)] + [Hours (Reg/OT/DT)]", 2, "3")]
        [InlineData("[RegularTime] - 2", 1, "6")]
        [InlineData("10 / 0", 1, "0")]
        public void FormulaOperandsAreNumbersTheHoursOfThePassOrNamedFields(string formula, int pass, string expected)
        {
            DataRow card;
            var export = Export(out card);
            export.i = pass;

            // In comma-separated form every value ends with a comma, hence the one appended to the
            // expected text.
            Assert.Equal(expected + ",", export.RetrieveValue(Field("Formula", formula), card, "Comma Separated", "", '\t', 0));
        }

        /// <summary>
        /// Traced: the format after * is applied to DateIn. In StringBuilder the hyphens only
        /// separate parts, {A} is literal text, and [HYPHEN] and [SPACE] stand for those
        /// characters. Level3 is matched through the card's Job, J100, against JobCode. A table
        /// missing from the DataSet gives empty, OverTime 1.5 passes &gt; 1 but not &gt; 2, and a
        /// failing IIF with no else part gives empty.
        /// </summary>
        [Theory]
        [InlineData("DateString", "DateIn*yyyyMMdd", "20240304")]
        [InlineData("StringBuilder", "{A}-[HYPHEN]-[Job]-[SPACE]-[EmployeeID]", "A-J100 E7")]
        [InlineData("Lookup", "{\"Table\":\"Foremen\",\"ReturnField\":\"Foreman\",\"MatchFields\":[{\"TimeCardField\":\"Level3\",\"LookupField\":\"JobCode\"}]}", "Bob")]
        [InlineData("Lookup", "{\"Table\":\"Crews\",\"ReturnField\":\"Foreman\",\"MatchFields\":[]}", "")]
        [InlineData("Boolean", "Boolean:OverTime > 1,[Pay Code],Null", "W1")]
        [InlineData("Boolean", "Boolean:OverTime > 2,[Pay Code],Null", "")]
        [InlineData("IIF", "IIF [Level7] != REG,[Pay Code]", "")]
        public void EachFieldKindGivesOneQuotedField(string kind, string spec, string expected)
        {
            DataRow card;
            var export = Export(out card);

            // Non-empty values are wrapped in double quotes; an empty one is written as a bare
            // comma.
            Assert.Equal(expected == "" ? "," : "\"" + expected + "\",", export.RetrieveValue(Field(kind, spec), card, "Comma Separated W/Quotes", "", '\t', 0));
        }

        /// <summary>
        /// Pay Code maps WORK to W1, while SICK, whose export code is null, gives REG; a Sql: spec
        /// gives ERROR and an unknown name gives the ****NONE**** mark.
        /// </summary>
        [Theory]
        [InlineData("CCOther2", "Crew 5")]
        [InlineData("Pay Code", "W1")]
        [InlineData("Pay Code", "REG", "SICK")]
        [InlineData("DateIn", "03/04/2024")]
        [InlineData("Sql:SELECT 1", "ERROR")]
        [InlineData("NoSuchField", "****NONE****")]
        public void NamedFieldsGiveTheirValueOrTheCodesOwnMarks(string field, string expected, string punchType = "WORK")
        {
            DataRow card;
            var export = Export(out card);
            card["PunchType"] = punchType;

            // Given only a field and a row, RetrieveValue returns the bare value, with no
            // separator or quotes.
            Assert.Equal(expected, export.RetrieveValue(Field("Data", field), card));
        }

        static FilteredResultsRequirements Filters(params FilterItem[] items)
        {
            // All three employees are in D1, and 150 is the only inactive one. Cards 1 and 2, of
            // employees 100 and 150, are on J1, card 3, of 250, is on J2, and only cards 1 and 3
            // have totals.
            Func<string, bool, Data_Employee_T> employee = (id, active) => new Data_Employee_T { EmployeeID = id, HomeDepartment = "D1", Active = active };
            Func<int, string, string, Data_TimeCards_T> card = (counter, id, job) => new Data_TimeCards_T { Counter = counter, EmployeeID = id, Job = job, TimeStamp = new DateTime(2024, 3, 4) };
            return new FilteredResultsRequirements
            {
                FilterItems = items,
                Employees = new[] { employee("100", true), employee("150", false), employee("250", true) },
                TimeCards = new[] { card(1, "100", "J1"), card(2, "150", "J1"), card(3, "250", "J2") },
                CalculatedTotals = new[] { new CalculatedTotals_T { Counter = 1 }, new CalculatedTotals_T { Counter = 3 } },
                Departments = new[] { new Data_Department_T { DepartmentCode = "D1" } },
                Jobs = new[] { new Data_Job_T { JobCode = "J1", JActive = true }, new Data_Job_T { JobCode = "J2", JActive = true } },
                Phases = new Data_Phase_T[0], CostCodes = new Data_CostCode_T[0], Divisions = new Data_Division_T[0], Shifts = new Data_Shifts_T[0]
            };
        }

        [Fact]
        public void TimeCardsOutsideTheEmployeeFilterAreLeftOut()
        {
            var results = new FilteredResults(Filters(new FilterItem { Level = "EmployeeID", First = "100", Last = "199" }));

            // 150 is inactive, 250 outside the range
            Assert.Equal(new[] { 1 }, results.GetTimeCards().Select(x => x.Counter));
            // Totals follow their card's Counter, so only total 1 remains.
            Assert.Equal(new[] { 1 }, results.GetCalculatedTotals().Select(x => x.Counter));
            Assert.Equal("100", results.GetDataTable(FiltersResults.TimeCards).Rows.Cast<DataRow>().Single()["EmployeeID"]);
            Assert.Equal(2, results.GetDataView(FiltersResults.Employee).Count);
        }

        [Fact]
        public void FilterRulesForMissingItemsInactiveEmployeesAndUserSettings()
        {
            var all = new FilteredResults(Filters());
            // With no filter items every card passes, including card 2 of inactive employee 150.
            Assert.Equal(new[] { 1, 2, 3 }, all.GetTimeCards().Select(x => x.Counter));
            Assert.Equal(new[] { "J1", "J2" }, all.GetJobs().Select(x => x.JobCode));

            var inactive = Filters(new FilterItem { Level = "EmployeeID", First = "100", Last = "199" });
            inactive.ShowInactiveEmployees = true;
            // ShowInactiveEmployees admits 150 within the 100–199 range, which adds card 2.
            Assert.Equal(new[] { 1, 2 }, new FilteredResults(inactive).GetTimeCards().Select(x => x.Counter));

            // a card's EmployeeID may name an employee or a piece of equipment: either filter lets it in
            var withEquipment = Filters(new FilterItem { Level = "EmployeeID", First = "100", Last = "199" }, new FilterItem { Level = "Equipment", First = "200", Last = "299" });
            // Employee 250 is moved into department 200 before the Equipment range 200–299 is
            // applied, and card 3 then passes alongside card 1.
            withEquipment.Employees.Last().HomeDepartment = "200";
            Assert.Equal(new[] { 1, 3 }, new FilteredResults(withEquipment).GetTimeCards().Select(x => x.Counter));

            var user = Filters(new FilterItem { Level = "JobCode", First = "J2", Last = FilterDefaults.Last });
            // FirstEmployee holds a list separated by a comma and a space that narrows the
            // employees to 100 and 250, while the JobCode range from J2 to the open default end
            // keeps only card 3.
            user.UserSettings = new Settings_Users_T { FirstEmployee = "100, 250" };
            var results = new FilteredResults(user);
            Assert.Equal(new[] { 3 }, results.GetTimeCards().Select(x => x.Counter));
            Assert.Equal(new[] { "100", "250" }, results.GetEmployees().Select(x => x.EmployeeID));
        }

        public class Rate
        {
            public int Id { get; set; }
            public string Code { get; set; }
            public double? Hours { get; set; }
        }

        [Fact]
        public void ObjectsRoundTripThroughJsonAndDataTables()
        {
            var rates = new List<Rate> { new Rate { Id = 1, Code = "A", Hours = 7.5 }, new Rate { Id = 2 } };

            var back = ObjectHelpers.Deserialize<List<Rate>>(ObjectHelpers.Serialize(rates));
            var table = ObjectHelpers.ConvertToDataTable(back);

            // The nullable double becomes a plain double column, and the second rate's null Hours
            // becomes DBNull.
            Assert.Equal(typeof(double), table.Columns["Hours"].DataType);
            Assert.Equal(DBNull.Value, table.Rows[1]["Hours"]);
            // The table serializes to exactly the list's JSON, nulls included, and a single row
            // serializes to one object in property order.
            Assert.Equal(ObjectHelpers.Serialize(rates), new ObjectHelpers().Serialize(table));
            Assert.Equal("{\"Id\":1,\"Code\":\"A\",\"Hours\":7.5}", new ObjectHelpers().Serialize(table.Rows[0]));
            Assert.Equal(7.5, StringHelpers.Deserialize<List<Rate>>(StringHelpers.Serialize(rates))[0].Hours);
            Assert.Empty(ObjectHelpers.Deserialize<List<Rate>>(""));
        }

        /// <summary>
        /// Public fields rather than properties, including a nullable float and an
        /// underscore-prefixed _Note, so that the field-based helpers are exercised.
        /// </summary>
        public class Punch
        {
            public int Counter;
            public float Hours;
            public string _Note;
            public float? Rate;
        }

        [Fact]
        public void PublicFieldObjectsConvertToAndFromRowsAndReaders()
        {
            var helpers = new ObjectHelpers();
            // The name Note reaches the _Note field, as the read._Note check shows; the method
            // returns object, so the result is cast back.
            var punch = (Punch)helpers.SetObjectFieldValue(new Punch { Counter = 5, Hours = 7.5f }, "Note", "late");

            var table = helpers.ObjectToDataTable(punch);
            // The row is built against the table's columns and then added, so both readers below
            // have a row to copy.
            table.Rows.Add(helpers.ObjectToDataRow(punch, table));
            var copy = (Punch)helpers.DataRowToObject(new Punch(), table.Rows[0]);
            Punch read;
            using (var reader = table.CreateDataReader())
            {
                reader.Read();
                read = (Punch)helpers.DataReaderToObject(new Punch(), reader);
            }

            Assert.Equal(typeof(float), table.Columns["Hours"].DataType);
            Assert.Equal(typeof(float), table.Columns["Rate"].DataType);
            Assert.Equal(typeof(float), new ALSARA.ORM.Helpers.ObjectHelpers().ObjectToDataTable(punch).Columns["Rate"].DataType);
            Assert.Equal(new object[] { 5, 7.5f, "late" }, new object[] { copy.Counter, copy.Hours, helpers.GetObjectFieldValue(copy, "Note") });
            Assert.Equal(new object[] { 5, 7.5f, "late" }, new object[] { read.Counter, read.Hours, read._Note });
        }

        [Fact]
        public void TextHelpersTrimParseAndFallBack()
        {
            // Spaces and one trailing comma are trimmed, and the empty string stays empty.
            Assert.Equal(new[] { "a,b", "a,b", "" }, new[] { " a,b, ", "a,b", "" }.Select(new StringHelpers(null).TrimEndComma));
            var parse = new ParseHelpers(null);
            // A leading space still parses, while text that does not parse gives 0 or
            // DateTime.MinValue instead of throwing.
            Assert.Equal(new object[] { 12, 0, 2.5, DateTime.MinValue }, new object[] { parse.IntSafeParse(" 12"), parse.IntSafeParse("x"), parse.DoubleSafeParse("2.5"), parse.DateTimeSafeParse("never") });
            // "yes" gives false even with a true fallback; of these inputs, only null returns the
            // fallback.
            Assert.Equal(new[] { true, true, false, true }, new[] { Utilities.BoolSafeParse("1", false), Utilities.BoolSafeParse("TRUE", false), Utilities.BoolSafeParse("yes", true), Utilities.BoolSafeParse(null, true) });
            Assert.Equal(new object[] { 7, 0, 1.5f, "-", "x" }, new object[] { Utilities.IntSafeParse((object)"7"), Utilities.IntSafeParse((object)null), Utilities.FloatSafeParse("1.5"), Utilities.StringSafeToString("", "-"), Utilities.StringSafeToString("x") });
        }

        [Fact]
        public void EntityToolsAddHoursAndTakeTheTimeOfDayInMemory()
        {
            var tools = new EntityTools();
            var date = new DateTime(2024, 3, 4, 8, 30, 15, 500);
            // A fractional 3.5 hours comes out as a whole 4.
            Assert.Equal(new[] { date.AddHours(3), date.AddHours(4) }, new[] { tools.AddHours(date, 3), tools.AddHours(date, 3.5f) });
            Assert.Equal(new TimeSpan(8, 30, 15), tools.TimeOfDay(date));
        }

        [Fact]
        public void TimeZoneShiftCopiesToActualTimesOnlyWhenTheyAreNotPreserved()
        {
            // Device zone 2 and server zone -1 are three hours apart, and TimeIn moves three hours
            // later.
            var device = new[] { new DMSystem_Options_Apps { Type = "ALL", Action = "CONFIG", Level = "DEVICETIMEZONE", Value = "2" } };
            var server = new List<Data_GlobalOptions_T> { new Data_GlobalOptions_T { KeyField = "ServerTimeZone", ValueField = "-1" } };
            var noon = new DateTime(2024, 3, 4, 12, 0, 0);
            var card = new Data_TimeCards_T { TimeIn = noon, ActualTimeIn = noon };

            // RealTimeIn, null before, takes the shifted TimeIn. ActualTimeIn stays at noon while
            // there is no PreserveActualTimeStamp option, and TimeOut stays null.
            TimeCardHelpers.ShiftTimeBasedOnTimeZones(card, device, server);
            Assert.Equal(new DateTime?[] { noon.AddHours(3), noon.AddHours(3), noon, null }, new[] { card.TimeIn, card.RealTimeIn, card.ActualTimeIn, card.TimeOut });

            server.Add(new Data_GlobalOptions_T { KeyField = "PreserveActualTimeStamp", ValueField = "False" });
            // With preservation off, the second shift moves TimeIn from 15:00 to 18:00 and copies
            // it to ActualTimeIn.
            TimeCardHelpers.ShiftTimeBasedOnTimeZones(card, device, server);
            Assert.Equal(noon.AddHours(6), card.ActualTimeIn);
            // Without a device time zone nothing moves
            Assert.Equal(noon, TimeCardHelpers.ShiftDateTimeBasedOnTimeZones(noon, new DMSystem_Options_Apps[0], server));
        }
    }
}
