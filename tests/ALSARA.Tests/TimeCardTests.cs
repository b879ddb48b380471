/*
 * Drives the time card and GPS endpoints through the Api helper against seeded data. Employees E1
 * and E2 sit in departments 10 and 20. The server time zone option is -5 and the device time zone
 * option for DEV1 is -8, so times a device sends are moved three hours back when stored. The
 * constructor signs in DEV1 for E1, and every request uses that key/token pair. A Punch helper
 * builds cards at today's noon, and Stored reads back what the API saved. Each test constructs a
 * new Api, which Dispose releases.
 */
using System;
using System.Linq;
using ALSARA.Data;
using ALSARA.ORM;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ALSARA.Tests
{
    /// <summary>
    /// Punches and locations a time clock sends, on a device whose time zone is three hours
    /// behind the server's.
    /// </summary>
    public class TimeCardTests : IDisposable
    {
        /// <summary>
        /// A new Api for each test instance, released in Dispose.
        /// </summary>
        readonly Api _api = new Api();
        readonly string _auth;
        /// <summary>
        /// Computed once per run. The asserts expect stored device times of Noon.AddHours(-3), that
        /// is 09:00 today.
        /// </summary>
        static readonly DateTime Noon = DateTime.Today.AddHours(12);

        public TimeCardTests()
        {
            // Server -5 minus device -8 gives the three-hour shift. The level row ties department
            // 10 to DEV1.
            _api.Add(new Data_Employee_T { EmployeeID = "E1", LastName = "Lee", FirstName = "Ann", HomeDepartment = "10", Active = true },
                new Data_Employee_T { EmployeeID = "E2", LastName = "Kim", HomeDepartment = "20", Active = true },
                new Data_Department_T { DepartmentCode = "10" }, new Data_Department_T { DepartmentCode = "20" },
                new Data_MobileLevels_T { LevelID = "D", LevelCode = "10", DeviceCode = "DEV1" },
                new Data_GlobalOptions_T { KeyField = "ServerTimeZone", ValueField = "-5" },
                new DMSystem_Options_Apps { DeviceCode = "DEV1", Type = "ALL", Action = "CONFIG", Level = "DEVICETIMEZONE", Value = "-8" });
            // The result has the form "key/token". Tests split it on '/' to get the key ([0]) and
            // the token ([1]).
            _auth = _api.SignInDevice(new Data_MobileDevice_T { DeviceCode = "DEV1", DeviceToken = "clock 1", EmployeeID = "E1", Level1AllFromLevel2 = true });
        }

        public void Dispose()
        {
            _api.Dispose();
        }

        static Data_TimeCards_T Punch(string employee, string type, string mobileId)
        {
            // The employee may be given by ID or by its "Last, First" name.
            return new Data_TimeCards_T { EmployeeID = employee, PunchType = type, DateIn = DateTime.Today, TimeIn = Noon, RealTimeIn = Noon, MobileID = mobileId };
        }

        static Data_TimeCards_T[] Stored()
        {
            // A new context reads what the API stored, in Counter order.
            using (var db = new ALSARAContext())
                return db.Data_TimeCards_T.OrderBy(x => x.Counter).ToArray();
        }

        [Fact]
        public void AnInPunchIsStoredInDeviceTimeOnce()
        {
            // The employee is given by "Last, First" name here and is stored under its ID.
            Assert.True(_api.Put<bool>("api/timecards/add/" + _auth, Punch("Lee, Ann", "I", "m1")));
            // The same MobileID again still answers true, but adds no second row, as Single shows.
            Assert.True(_api.Put<bool>("api/timecards/add/" + _auth, Punch("E1", "I", "m1")));

            var card = Stored().Single();
            Assert.Equal("E1", card.EmployeeID);
            Assert.Equal(Noon.AddHours(-3), card.TimeIn);
            Assert.Equal(Noon.AddHours(-3), card.RealTimeIn);
            // ActualTimeIn keeps the noon the device sent, while TimeIn and RealTimeIn hold 09:00.
            Assert.Equal(Noon, card.ActualTimeIn);
            // No department is stored, even though the employee's home department is 10.
            Assert.Null(card.Department);
            Assert.Equal("E1", _api.Get<JObject>("api/timecards/" + card.Counter + "/" + _auth)["EmployeeID"]);
            // The list is reached by its action name: with the routes as written, GET api/timecards/{key}/{token}
            // matches three actions.
            Assert.Single(_api.Get<JArray>("api/timecards/get/" + _auth));
        }

        [Fact]
        public void ALunchOutPunchBecomesAnOutAndALunchOut()
        {
            // One lunch-out punch yields two rows: an O card with only a TimeOut, and the LO card.
            Assert.True(_api.Put<bool>("api/timecards/add/" + _auth, Punch("E1", "LO", "m2")));

            var cards = Stored();
            // Sorted by text length so the check does not depend on storage order.
            Assert.Equal(new[] { "O", "LO" }, cards.Select(x => x.PunchType).OrderBy(x => x.Length));
            var outCard = cards.Single(x => x.PunchType == "O");
            Assert.Null(outCard.TimeIn);
            Assert.Equal(Noon.AddHours(-3), outCard.TimeOut);
            // The added O card does not reuse the device's MobileID m2.
            Assert.NotEqual("m2", outCard.MobileID);
            Assert.Equal(Noon.AddHours(-3), cards.Single(x => x.PunchType == "LO").TimeIn);
        }

        [Fact]
        public void BulkAddAnswersForEachCardAndRefusesBadInput()
        {
            // The answer has one entry per card, carrying its MobileID and IsAccepted.
            var values = _api.Put<JArray>("api/timecards/bulkadd/" + _auth, new[] { Punch("E1", "I", "b1"), Punch("E2", "I", "b2") });
            Assert.Equal(new[] { "b1", "b2" }, values.Select(x => (string)x["MobileID"]));
            Assert.All(values, x => Assert.True((bool)x["IsAccepted"]));
            Assert.Equal(2, Stored().Length);

            // An empty array is answered with a single status entry.
            Assert.Equal("Missing or invalid timecard data.", (string)_api.Put<JArray>("api/timecards/bulkadd/" + _auth, new Data_TimeCards_T[0])[0]["Status"]);
            // Replacing the key with BADKEY while keeping the token refuses every card, and the
            // count stays at 2.
            var refused = _api.Put<JArray>("api/timecards/bulkadd/BADKEY/" + _auth.Split('/')[1], new[] { Punch("E1", "I", "b3") });
            Assert.Equal("Authentication Error", (string)refused.Single()["Status"]);
            Assert.Equal(2, Stored().Length);

            // A user token finds the device through its employee for every card, not the first only.
            _api.Put<JArray>("api/timecards/bulkadd/" + _api.SignIn("ann", "pw", "E1"), new[] { Punch("E1", "I", "u1"), Punch("E2", "I", "u2") });
            // Both cards, including E2's second one, are shifted by three hours to 09:00.
            Assert.Equal(new DateTime?[] { Noon.AddHours(-3), Noon.AddHours(-3) }, Stored().Skip(2).Select(x => x.TimeIn));
        }

        [Fact]
        public void SyncAndWorkOrderCardsAreTheCallersOnly()
        {
            // The payroll week starts on tomorrow's weekday, six days ago; the sync reaches a week before
            // that, so a card of ten days ago is in it.
            _api.Add(Punch("E1", "I", "s1"), Punch("E2", "I", "s2"), Punch("E1", "O", "s3"),
                new Data_TimeCards_T { EmployeeID = "E2", PunchType = "I", DateIn = DateTime.Today.AddDays(-30), TimeIn = Noon, RealTimeIn = Noon, MobileID = "s4" },
                new Data_TimeCards_T { EmployeeID = "E1", PunchType = "I", DateIn = DateTime.Today.AddDays(-10), TimeIn = Noon.AddDays(-10), RealTimeIn = Noon.AddDays(-10), MobileID = "s5" },
                new Company_T { PayrollStartDay = ((int)DateTime.Today.DayOfWeek + 1) % 7 },
                new Data_ReqHeader_T { ReqNumber = "WO1", TechnicianRef = "E1" },
                new Data_TimeCards_T { EmployeeID = "E2", PunchType = "C", Job = "WO1", MobileID = "w1" });

            // Only E1's cards come back, in stored order: s2 and s4 belong to E2, and w1 is a work
            // order card.
            Assert.Equal(new[] { "s1", "s3", "s5" }, _api.Get<JArray>("api/timecards/synctimecards/" + _auth).Select(x => (string)x["MobileID"]));

            // Each unit of work keeps the filters of its own caller, also while another caller's are set.
            _api.Add(new Data_MobileLevels_T { LevelID = "D", LevelCode = "20", DeviceCode = "DEV2" });
            var other = _api.SignInDevice(new Data_MobileDevice_T { DeviceCode = "DEV2", DeviceToken = "clock 2", EmployeeID = "E2", Level1AllFromLevel2 = true });
            var first = new ALSARAUow();
            var second = new ALSARAUow();
            // FilterTimeCards takes the key and the token separately. The second unit's filter is
            // set after the first's.
            first.FilterTimeCards(_auth.Split('/')[0], _auth.Split('/')[1]);
            second.FilterTimeCards(other.Split('/')[0], other.Split('/')[1]);
            Assert.Equal(new[] { "s1", "s3", "s5" }, first.TimeCards.GetSyncTimeCards(_auth.Split('/')[0], _auth.Split('/')[1]).Select(x => x.MobileID));
            // The WO1 header names E1 as its technician, so E1's token gets the work order card,
            // even though the card's employee is E2.
            Assert.Equal(new[] { "w1" }, _api.Get<JArray>("api/timecards/workordertimecards/" + _auth).Select(x => (string)x["MobileID"]));
        }

        [Fact]
        public void GpsLocationsAreShiftedAndStoredEachWithItsAnswer()
        {
            // Both fixes are stamped at server noon and are expected to be stored at 09:00.
            var locations = new[]
            {
                new Data_GPSLocations_T { LocationID = "g1", EmployeeID = "E1", Latitude = 40.5f, Timestamp = Noon },
                new Data_GPSLocations_T { LocationID = "g2", EmployeeID = "E1", Latitude = 41.5f, Timestamp = Noon }
            };
            var values = _api.Put<JArray>("api/gpslocations/add/" + _auth, locations);
            Assert.Equal(new[] { "g1", "g2" }, values.Select(x => (string)x["MobileID"]));
            Assert.All(values, x => Assert.True((bool)x["IsAccepted"]));
            using (var db = new ALSARAContext())
            {
                // Ordered by ID, the latitudes come back in the order they were sent.
                Assert.Equal(new[] { 40.5f, 41.5f }, db.Data_GPSLocations_T.OrderBy(x => x.ID).Select(x => x.Latitude.Value));
                Assert.All(db.Data_GPSLocations_T, x => Assert.Equal(Noon.AddHours(-3), x.Timestamp));
            }

            // An empty array is answered with a single status entry.
            Assert.Equal("Missing or invalid location data.", (string)_api.Put<JArray>("api/gpslocations/add/" + _auth, new object[0])[0]["Status"]);
            // Replacing the key with BADKEY refuses the whole batch.
            Assert.Equal("Authentication Error", (string)_api.Put<JArray>("api/gpslocations/add/BADKEY/" + _auth.Split('/')[1], locations)[0]["Status"]);
        }
    }
}
