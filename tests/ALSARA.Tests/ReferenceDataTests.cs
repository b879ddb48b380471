/*
 * Exercises the API's reference-data endpoints as a signed-in mobile device. It checks that each
 * list, search, record lookup and setting matches what the device's own row and its level rows
 * allow. The constructor seeds jobs, employees, departments, phases, cost codes, level rows,
 * options and labels, then signs in device DEV1 and keeps the returned key/token pair in _auth.
 * Requests append that pair to the URL path, or split it into key and token query parameters for
 * search actions. A copy whose key is swapped for WrongKey checks that a refused caller gets
 * defaults or empty results rather than data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using ALSARA.Data.Models;
using ALSARA.ORM;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ALSARA.Tests
{
    /// <summary>
    /// Read jobs of a device: each list filtered by what its Data_MobileDevice_T row and
    /// Data_MobileLevels_T rows let it see.
    /// </summary>
    public class ReferenceDataTests : IDisposable
    {
        /// <summary>
        /// xUnit builds this class once per Fact, so every test gets its own Api and seed data, and
        /// Dispose releases it.
        /// </summary>
        readonly Api _api = new Api();
        /// <summary>
        /// Has the form key/token: tests split it on '/' to swap the key, or replace the '/' to
        /// pass both halves as query parameters.
        /// </summary>
        readonly string _auth;
        /// <summary>
        /// Replaces only the key half of _auth, so the token stays as issued but the pair no longer
        /// matches; the trailing slash keeps the key/token shape.
        /// </summary>
        const string WrongKey = "BADKEY/";

        public ReferenceDataTests()
        {
            // JGLCode "10, 30" ties J1 to department 10, which lets DEV2 in the second test reach
            // J1 through its department row.
            var j1 = new Data_Job_T { JobCode = "J1", Description = "Main street", JActive = true, JGLCode = "10, 30" };
            var j2 = new Data_Job_T { JobCode = "J2", Description = "Bridge", JActive = true };
            // J3 is inactive and appears in no job list below.
            var j3 = new Data_Job_T { JobCode = "J3", Description = "Closed", JActive = false };
            // Equipment and materials are also seeded as employee rows, in departments 200 and
            // 300; the equipment and material lists read them back from these rows. E3 shares
            // department 10 with E1 but is inactive.
            _api.Add(j1, j2, j3,
                Employee("E1", "Lee", "Ann", "10"), Employee("E2", "Kim", "Bo", "20"), Employee("E3", "Old", "Al", "10", false),
                Employee("EQ1", "", "Crane", "200"), Employee("EQ2", "", "Truck", "200"),
                Employee("M1", "Sand", "", "300"), Employee("M2", "Gravel", "", "300"),
                new Data_Department_T { DepartmentCode = "10", Description = "Field" },
                new Data_Department_T { DepartmentCode = "20", Description = "Shop" });
            // Phases use the JobID that the first Add filled in, so jobs must be added first, and
            // cost codes need the PhaseID set by this Add.
            var p1 = new Data_Phase_T { PhaseCode = "P1", Description = "Dig", Job = j1.JobID };
            var p2 = new Data_Phase_T { PhaseCode = "P2", Description = "Pour", Job = j2.JobID };
            _api.Add(p1, p2);
            // DEV1's level rows: department 10, job J1, equipment EQ1, and S rows naming settings,
            // one of which (NoSuchSetting) matches none the settings test reads. The labels rename
            // Department to Crew and Job to Project.
            _api.Add(new Data_CostCode_T { CostCode = "C1", Description = "Labor", Job = j1.JobID, PhaseID = p1.PhaseID, Active = true },
                new Data_CostCode_T { CostCode = "C2", Description = "Steel", Job = j2.JobID, PhaseID = p2.PhaseID, Active = true },
                Level("D", "10"), Level("J", "J1"), Level("EQUIP", "EQ1"), Level("S", "UseLevel2"), Level("S", "UseSignature"),
                Level("S", "NoSuchSetting"), new Data_GlobalOptions_T { KeyField = "CustomSigText", ValueField = "Sign here" },
                new Data_Label_T { Label = "Department", ViewAs = "Crew" }, new Data_Label_T { Label = "Job", ViewAs = "Project" });
            // DEV1 acts for E1. Level3AllFromLevel2 is false, so its jobs come only from its J
            // row; the Related flags pull in phases and cost codes of visible jobs.
            _auth = _api.SignInDevice(new Data_MobileDevice_T
            {
                DeviceCode = "DEV1", DeviceToken = "dev secret", EmployeeID = "E1",
                Level1AllFromLevel2 = true, Level3AllFromLevel2 = false, Level4Related = true, Level5Related = true, SyncAllMaterials = true
            });
        }

        public void Dispose()
        {
            _api.Dispose();
        }

        static Data_Employee_T Employee(string id, string last, string first, string department, bool active = true)
        {
            // Only E1, the device's employee, is a supervisor, which the settings test reads back.
            return new Data_Employee_T { EmployeeID = id, LastName = last, FirstName = first, HomeDepartment = department, Active = active, IsSupervisor = id == "E1" };
        }

        static Data_MobileLevels_T Level(string levelId, string code)
        {
            // Every row built here belongs to DEV1; DEV2's department row is built inline in the
            // second test.
            return new Data_MobileLevels_T { LevelID = levelId, LevelCode = code, DeviceCode = "DEV1" };
        }

        string[] Codes(string url, string field = "Code")
        {
            // Projects one string field from each element in the order the server sent them, so
            // equality checks below also check sort order.
            return _api.Get<JArray>(url).Select(x => (string)x[field]).ToArray();
        }

        [Fact]
        public void SettingsAndLabelsComeFromTheDeviceRowsAndOptions()
        {
            var settings = _api.Get<JObject>("api/settings/" + _auth);
            // UseLevel2 and UseSignature are true because DEV1 has S rows for them; UseLevel3 has
            // none and reads false.
            Assert.True((bool)settings["UseLevel2"]);
            Assert.True((bool)settings["UseSignature"]);
            Assert.False((bool)settings["UseLevel3"]);
            Assert.Equal("E1", (string)settings["DefaultEmployeeID"]);
            Assert.True((bool)settings["IsSupervisor"]);
            // Comes from the CustomSigText global option, not from the device.
            Assert.Equal("Sign here", (string)settings["SignatureText"]);

            var labels = _api.Get<JObject>("api/labels/" + _auth);
            // Level2 and Level3 take the ViewAs text of the Department and Job labels; Level4 has
            // no label row and keeps "Phase".
            Assert.Equal("Crew", (string)labels["Level2"]);
            Assert.Equal("Project", (string)labels["Level3"]);
            Assert.Equal("Phase", (string)labels["Level4"]);

            // A refused key still gets a settings object and labels, but with defaults: no
            // UseLevel2 and the unrenamed "Job".
            Assert.False((bool)_api.Get<JObject>("api/settings/" + WrongKey + _auth.Split('/')[1])["UseLevel2"]);
            Assert.Equal("Job", (string)_api.Get<JObject>("api/labels/" + WrongKey + _auth.Split('/')[1])["Level3"]);
        }

        [Fact]
        public void LevelListsShowOnlyWhatTheDeviceMaySee()
        {
            // Level0 row B is given LevelID 2 and A none; L7A is the only Level7 row with an
            // order. Pay types are added REG then OT.
            _api.Add(new DMSystem_Level0 { LevelCode = "B", Description = "Second", LevelID = 2 }, new DMSystem_Level0 { LevelCode = "A", Description = "First" },
                new Data_Level7_T { Level7 = "L7B", Level7_Desc = "b" }, new Data_Level7_T { Level7 = "L7A", Level7_Desc = "a", Level7_Order = 1 },
                new Data_Level8_T { Level8 = "L8B", Description = "b" }, new Data_Level8_T { Level8 = "L8A", Description = "a" },
                new Data_Division_T { DivisionCode = "DVB", Description = "b" }, new Data_Division_T { DivisionCode = "DVA", Description = "a" },
                new Data_Vendor_T { VendorID = "VB", VendorDesc = "b" }, new Data_Vendor_T { VendorID = "VA", VendorDesc = "a" },
                new Data_PayType_T { PayType = "REG", Description = "Regular" }, new Data_PayType_T { PayType = "OT", Description = "Overtime" });

            // B comes before A, so level0 is not sorted by code.
            Assert.Equal(new[] { "B", "A" }, Codes("api/level0/" + _auth, "LevelCode"));
            // Only E1: E3 is in department 10 but inactive, and E2 belongs to department 20.
            Assert.Equal(new[] { "E1" }, Codes("api/level1/" + _auth, "EmployeeID"));
            Assert.Equal("Lee, Ann", (string)_api.Get<JArray>("api/level1/" + _auth)[0]["FullName"]);
            Assert.Equal(new[] { "10" }, Codes("api/level2/" + _auth));
            // Only J1, from the J row; J2 has no row and J3 is inactive.
            Assert.Equal(new[] { "J1" }, Codes("api/level3/" + _auth));
            // P2 belongs to J2, which DEV1 cannot see, so only P1 is returned.
            var phase = _api.Get<JArray>("api/level4/" + _auth).Single();
            Assert.Equal("P1", (string)phase["Code"]);
            Assert.Equal("J1", (string)phase["Level3Code"]);
            var costCode = _api.Get<JArray>("api/level5/" + _auth).Single();
            Assert.Equal(new[] { "C1", "J1", "P1" }, new[] { (string)costCode["Code"], (string)costCode["Level3Code"], (string)costCode["Level4Code"] });
            Assert.Equal(new[] { "L7A", "L7B" }, Codes("api/level7/" + _auth));
            // L7A, the row given Level7_Order 1, reports ID 1, and L7B reports -1.
            Assert.Equal(new[] { 1, -1 }, _api.Get<JArray>("api/level7/" + _auth).Select(x => (int)x["ID"]));
            Assert.Equal(new[] { "L8A", "L8B" }, Codes("api/level8/" + _auth));
            Assert.Equal(new[] { "DVA", "DVB" }, Codes("api/division/" + _auth));
            // Only EQ1, the equipment named by DEV1's EQUIP row; EQ2 is left out.
            Assert.Equal(new[] { "EQ1" }, Codes("api/equipment/" + _auth, "EquipmentID"));
            // Both materials appear although DEV1 has no rows for them, with SyncAllMaterials set.
            Assert.Equal(new[] { "M1", "M2" }, Codes("api/material/" + _auth, "InventoryID"));
            Assert.Equal(new[] { "VA", "VB" }, Codes("api/vendors/" + _auth));
            // REG before OT, which is neither alphabetical by code nor by description.
            Assert.Equal(new[] { "REG", "OT" }, Codes("api/paytypes/" + _auth, "PayType"));

            // A refused key yields empty arrays, not an error.
            Assert.Empty(_api.Get<JArray>("api/level3/" + WrongKey + _auth.Split('/')[1]));
            Assert.Empty(_api.Get<JArray>("api/level7/" + WrongKey + _auth.Split('/')[1]));

            // A device taking the jobs of its departments (here by JGLCode) sees their phases, and
            // with all cost codes also one that has no job or phase.
            _api.Add(new Data_CostCode_T { CostCode = "C3", Description = "Office", Active = true },
                new Data_MobileLevels_T { LevelID = "D", LevelCode = "10", DeviceCode = "DEV2" });
            // DEV2 signs in for E2 with a single department row for 10; Level3AllFromLevel2 gives
            // it J1 through J1's JGLCode, and Level5All lifts the cost code filter.
            var other = _api.SignInDevice(new Data_MobileDevice_T { DeviceCode = "DEV2", DeviceToken = "dev 2", EmployeeID = "E2", Level3AllFromLevel2 = true, Level4Related = true, Level5All = true });
            Assert.Equal(new[] { "P1" }, Codes("api/level4/" + other));
            // C2 belongs to J2 and C3 to no job, yet both appear under Level5All.
            Assert.Equal(new[] { "C1", "C2", "C3" }, Codes("api/level5/" + other));
            // Replacing '/' turns key/token into key=...&token=..., the form search actions take;
            // empty text matches every row.
            Assert.Contains("C3", Codes("api/level5/search?text=&take=10&skip=0&key=" + other.Replace("/", "&token=")));
        }

        [Fact]
        public void AUserTokenFindsItsEmployeesDeviceOnEveryLookup()
        {
            // A user sign-in for E1 rather than a device: each lookup must resolve to E1's device
            // DEV1 and return DEV1's filtered lists.
            var user = _api.SignIn("ann", "pw", "E1");
            Assert.Equal(new[] { "J1" }, Codes("api/level3/" + user));
            Assert.Equal(new[] { "P1" }, Codes("api/level4/" + user));
            Assert.Equal(new[] { "C1" }, Codes("api/level5/" + user));
        }

        [Fact]
        public void SearchesMatchTextAndPage()
        {
            _api.Add(new Data_Level8_T { Level8 = "L8A", Description = "alpha" }, new Data_Level8_T { Level8 = "L8B", Description = "beta" },
                new Data_Division_T { DivisionCode = "DVA", Description = "alpha" }, new Data_Division_T { DivisionCode = "DVB", Description = "beta" },
                new Data_Vendor_T { VendorID = "VA", VendorDesc = "alpha" }, new Data_Vendor_T { VendorID = "VB", VendorDesc = "beta" },
                new Data_Level7_T { Level7 = "L7A", Level7_Desc = "alpha" }, new Data_Level7_T { Level7 = "L7B", Level7_Desc = "beta" });
            // Shared tail of every search URL: first page of up to ten rows, with key and token as
            // separate parameters.
            var query = "&take=10&skip=0&key=" + _auth.Replace("/", "&token=");
            Func<string, string, string[]> search = (controller, text) =>
                _api.Get<JArray>("api/" + controller + "/search?text=" + text + query).Select(x => (string)x["Code"]).ToArray();

            // Text matches a part of a name or description, such as a last name ("Lee"), the start
            // of "Field" or "Crane", or part of "beta".
            Assert.Equal(new[] { "E1" }, search("level1", "Lee"));
            Assert.Equal(new[] { "10" }, search("level2", "Fie"));
            Assert.Equal(new[] { "J1" }, search("level3", "Main"));
            Assert.Equal(new[] { "P1" }, search("level4", "Dig"));
            Assert.Equal(new[] { "C1" }, search("level5", "Lab"));
            Assert.Equal(new[] { "L7B" }, search("level7", "bet"));
            Assert.Equal(new[] { "L8B" }, search("level8", "bet"));
            Assert.Equal(new[] { "DVB" }, search("division", "bet"));
            Assert.Equal(new[] { "EQ1" }, search("equipment", "Cra"));
            Assert.Equal(new[] { "M2" }, search("material", "Grav"));
            Assert.Equal(new[] { "VB" }, search("vendors", "bet"));
            Assert.Equal(new[] { "M1", "M2" }, search("material", ""));
            // Paging over M1, M2 with skip 1 leaves only M2, even though take is 2.
            Assert.Equal(new[] { "M2" }, _api.Get<JArray>("api/material/search?text=&take=2&skip=1&key=" + _auth.Replace("/", "&token="))
                .Select(x => (string)x["Code"]));
            // A wrong key on a search returns an empty array.
            Assert.Empty(_api.Get<JArray>("api/vendors/search?text=&take=10&skip=0&key=BAD&token=" + _auth.Split('/')[1]));

            // A page of one after skipping one is the second item, also by the search action's name.
            foreach (var controller in new[] { "level1", "level2", "level3", "level4", "level5", "level7", "level8", "division", "equipment", "material", "vendors" })
                Assert.Equal(search(controller, "").Skip(1).Take(1), Codes("api/" + controller + "/search/" + _auth + "?text=&take=1&skip=1"));
            Assert.Single(_api.Get<JArray>("api/logs/1/0/" + _auth));
        }

        [Fact]
        public void RecordListsReturnTheVisibleRowsAndRowsById()
        {
            // WO1 and WO4 are E1's, WO3 is E2's, and WO2, added inline, has no technician.
            var wo1 = new Data_ReqHeader_T { ReqNumber = "WO1", TechnicianRef = "E1" };
            var wo3 = new Data_ReqHeader_T { ReqNumber = "WO3", TechnicianRef = "E2" };
            // Employee 100 is active in department 10 and so joins E1 in the employee list. The WO
            // time card of E1 names WO4.
            _api.Add(Employee("100", "Park", "Di", "10"), wo1, new Data_ReqHeader_T { ReqNumber = "WO2" }, wo3,
                new Data_ReqHeader_T { ReqNumber = "WO4", TechnicianRef = "E1" },
                new Data_TimeCards_T { EmployeeID = "E1", PunchType = "WO", Job = "WO4", Level9 = "C" });
            _api.Add(new Data_ReqDetail_T { ReqHeaderID = wo1.ReqHeaderID, Item = "pipe" }, new Data_ReqDetail_T { ReqHeaderID = wo3.ReqHeaderID, Item = "valve" });
            var department = new Data_Department_T { DepartmentCode = "30", Description = "Hidden" };
            var log = new Data_MobileLogs_T { Text = "newest", CreateDate = DateTime.Now.AddYears(2) };
            _api.Add(department, log, new Data_MobileLogs_T { Text = "second", CreateDate = DateTime.Now.AddYears(1) },
                new Data_ScheduleAssignments_T { EmployeeID = "E1", Date = DateTime.Now.AddDays(-1) },
                new Data_ScheduleAssignments_T { EmployeeID = "E2", Date = DateTime.Now.AddDays(-10) });

            // E1 and 100, both active in department 10, in that order; E2 and the inactive E3 are
            // left out.
            Assert.Equal(new[] { "E1", "100" }, Codes("api/employees/" + _auth, "EmployeeID"));
            Assert.Equal("Park", (string)_api.Get<JObject>("api/employees/100/" + _auth)["LastName"]);
            Assert.Equal(new[] { "10" }, Codes("api/departments/" + _auth, "DepartmentCode"));
            // Department 30 is not in the device's list, yet fetching it by ID returns it.
            Assert.Equal("Hidden", (string)_api.Get<JObject>("api/departments/" + department.DeptartmentID + "/" + _auth)["Description"]);
            Assert.Equal(new[] { "J1" }, Codes("api/jobs/" + _auth, "JobCode"));
            Assert.Equal(new[] { "P1" }, Codes("api/phases/" + _auth, "PhaseCode"));
            Assert.Equal(new[] { "C1" }, Codes("api/costcodes/" + _auth, "CostCode"));
            var costCodeId = (int)_api.Get<JArray>("api/costcodes/" + _auth)[0]["CostCodeID"];
            Assert.Equal("C1", (string)_api.Get<JObject>("api/costcodes/" + costCodeId + "/" + _auth)["CostCode"]);
            // WO1 (E1's) and WO2 (unassigned) are listed; WO3 belongs to E2, and WO4, though E1's,
            // is not listed.
            Assert.Equal(new[] { "WO1", "WO2" }, Codes("api/workorders/" + _auth, "ReqNumber"));
            // Fetching by ID returns WO3 even though the list above omits it.
            Assert.Equal("WO3", (string)_api.Get<JObject>("api/workorders/" + wo3.ReqHeaderID + "/" + _auth)["ReqNumber"]);
            // Only the detail of WO1, a listed order; "valve" belongs to WO3.
            Assert.Equal(new[] { "pipe" }, Codes("api/workorderdetails/" + _auth, "Item"));
            // The seeded logs are dated one and two years ahead so they sort before any other log
            // rows, newest first; Take(2) ignores the rest.
            Assert.Equal(new[] { "newest", "second" }, Codes("api/logs/" + _auth, "Text").Take(2));
            // The api2 route pages with take and skip in the query: skipping one leaves "second".
            Assert.Equal(new[] { "second" }, Codes("api2/logs?take=1&skip=1&key=" + _auth.Replace("/", "&token="), "Text"));
            Assert.Equal("newest", (string)_api.Get<JObject>("api/logs/" + log.ID + "/" + _auth)["Text"]);
            // Only E1's assignment from yesterday is listed; E2's, ten days back, is not.
            Assert.Equal(new[] { "E1" }, Codes("api/scheduleassignments/" + _auth, "EmployeeID"));

            Assert.True(_api.Put<bool>("api/timeperiods/add/" + _auth, new TimeSup_Period_T { StartDate = new DateTime(2026, 1, 5), EndDate = new DateTime(2026, 1, 11) }));
            Assert.True(_api.Put<bool>("api/timeperiods/add/" + _auth, new TimeSup_Period_T { StartDate = new DateTime(2026, 1, 12), EndDate = new DateTime(2026, 1, 18) }));
            // Periods come back newest start first: January 12, then January 5.
            Assert.Equal(new[] { 12, 5 }, _api.Get<JArray>("api/timeperiods/" + _auth).Select(x => ((DateTime)x["StartDate"]).Day));

            var refused = WrongKey + _auth.Split('/')[1];
            Assert.Empty(_api.Get<JArray>("api/workorders/" + refused));
            Assert.Null(_api.Get<JObject>("api/costcodes/" + costCodeId + "/" + refused));
            // The result is not checked; the count below shows the refused add stored nothing.
            _api.Put<bool>("api/timeperiods/add/" + refused, new TimeSup_Period_T { StartDate = new DateTime(2026, 2, 1) });
            Assert.Equal(2, _api.Get<JArray>("api/timeperiods/" + _auth).Count);
        }
    }
}
