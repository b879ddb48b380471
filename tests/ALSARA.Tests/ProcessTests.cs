/*
 * Runs punch matching and premium policies as a caller of the library would. Each test works on
 * the fresh SQLite database of its own Api, because xUnit makes a new class instance per test and
 * Dispose deletes the folder. Matching tests store raw punches, a Company_T row and photos, run
 * MatchPunches over every stored card and read the cards back sorted. Premium tests turn Card rows
 * into totals in memory, run the policies, and read each total's split and pay through Split.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using ALSARA.Data.Helpers;
using ALSARA.ORM;
using ALSARA.Processes;
using Xunit;

namespace ALSARA.Tests
{
    /// <summary>
    /// The library's two processes as a desktop caller runs them: punch matching over the cards of
    /// the database, premium policies over totals in memory with the database as their context.
    /// </summary>
    public class ProcessTests : IDisposable
    {
        /// <summary>
        /// Every context opened in these tests sees the rows that Api.Add stored.
        /// </summary>
        readonly Api _api = new Api();
        static readonly DateTime Monday = new DateTime(2024, 3, 4);

        public void Dispose()
        {
            _api.Dispose();
        }

        /// <summary>
        /// In and lunch-out punches fill the in side (DateIn, TimeIn, RealTimeIn); every other
        /// type, such as O or LI, fills the out side, all on Monday at the given hour.
        /// </summary>
        static Data_TimeCards_T Punch(string employee, string type, double hour, string imageId = null)
        {
            var card = new Data_TimeCards_T { EmployeeID = employee, PunchType = type, ImageID = imageId };
            if (type == "I" || type == "LO")
            {
                card.DateIn = Monday;
                card.TimeIn = card.RealTimeIn = Monday.AddHours(hour);
            }
            else
            {
                card.DateOut = Monday;
                card.TimeOut = card.RealTimeOut = Monday.AddHours(hour);
            }
            return card;
        }

        /// <summary>
        /// Hands the process its own open context and every stored card, and returns the success
        /// flag it reports.
        /// </summary>
        static bool MatchPunches(string customCode = "")
        {
            using (var db = new ALSARAContext())
                return new MatchPunches(new MatchPunchesRequirements { Context = db, Logger = new Logger(), CustomCode = customCode })
                    .ProcessPunches(db.Data_TimeCards_T.ToList());
        }

        /// <summary>
        /// Ordered by employee, then punch type, so the assertions can index cards by position.
        /// </summary>
        static Data_TimeCards_T[] Cards()
        {
            using (var db = new ALSARAContext())
                return db.Data_TimeCards_T.OrderBy(x => x.EmployeeID).ThenBy(x => x.PunchType).ToArray();
        }

        /// <summary>
        /// A blank bitmap, whose size alone identifies it after merging.
        /// </summary>
        static byte[] Png(int width, int height)
        {
            using (var bitmap = new Bitmap(width, height))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        [Fact]
        public void MatchPunchesJoinsAnInAndAnOutWithinTheThreshold()
        {
            // E2's 12 hours pass the 600-minute threshold; E3 is in department 200, which uses the
            // 780-minute equipment threshold.
            _api.Add(new Company_T { MatchPunchesThreshold = 600, MatchPunchesThresholdEquipment = 780 },
                new Data_Employee_T { EmployeeID = "E3", HomeDepartment = "200" },
                Punch("E1", "I", 8), Punch("E1", "O", 16.5), Punch("E2", "I", 6), Punch("E2", "O", 18), Punch("E3", "I", 6), Punch("E3", "O", 18));

            Assert.True(MatchPunches());

            var cards = Cards();
            Assert.Equal(new[] { "E1 C", "E2 I", "E2 O", "E3 C" }, cards.Select(x => x.EmployeeID + " " + x.PunchType));
            // The matched card keeps the in punch's date and time and the out punch's date and
            // time.
            Assert.Equal(new DateTime?[] { Monday, Monday.AddHours(8), Monday, Monday.AddHours(16.5) },
                new[] { cards[0].DateIn, cards[0].RealTimeIn, cards[0].DateOut, cards[0].RealTimeOut });
            // TotalTime is in hours: 16.5 − 8 = 8.5.
            Assert.Equal(8.5f, cards[0].TotalTime);
            Assert.Equal(12f, cards[3].TotalTime);
        }

        [Fact]
        public void ALunchPairBecomesALunchCardAndBothPunchPhotosAreMerged()
        {
            _api.Add(new Company_T { MatchPunchesThreshold = 600 }, new Data_Images_T { ImageGuid = "in", Image = Png(4, 3) },
                new Data_Images_T { ImageGuid = "out", Image = Png(2, 5) },
                Punch("E1", "I", 8, "in"), Punch("E1", "LO", 12), Punch("E1", "LI", 12.5), Punch("E1", "O", 16.5, "out"));

            // The four punches make one C card and one LC card for the half hour between 12:00 and
            // 12:30.
            Assert.True(MatchPunches());

            var cards = Cards();
            Assert.Equal(new[] { "C", "LC" }, cards.Select(x => x.PunchType));
            // The lunch card counts no worked time; its 0.5 hours go to Lunch and ClockTime.
            Assert.Equal(new float?[] { 0, 0.5f, 0.5f }, new[] { cards[1].TotalTime, cards[1].Lunch, cards[1].ClockTime });
            var merged = cards[0].ImageID;
            // In the merged photo the widths add, 4 + 2 = 6, and the height is the larger one, 5.
            using (var db = new ALSARAContext())
            using (var image = Image.FromStream(new MemoryStream(db.Data_Images_T.Single(x => x.ImageGuid == merged).Image)))
                Assert.Equal(new Size(6, 5), image.Size);
        }

        [Fact]
        public void WhenTheMergedPhotoCannotBeSavedThePairIsStillMatched()
        {
            _api.Add(new Company_T { MatchPunchesThreshold = 600 }, new Data_Images_T { ImageGuid = "in", Image = Png(4, 3) },
                new Data_Images_T { ImageGuid = "out", Image = Png(2, 5) }, Punch("E1", "I", 8, "in"), Punch("E1", "O", 16.5, "out"));
            // The trigger is created after both photos are stored, so only the insert of the
            // merged photo fails.
            using (var db = new ALSARAContext())
                db.Database.ExecuteSqlCommand("CREATE TRIGGER NoImages BEFORE INSERT ON Data_Images_T BEGIN SELECT RAISE(ABORT, 'disk full'); END");

            Assert.True(MatchPunches());
            // The card then names both original photos instead of a merged one.
            Assert.Equal("IN:in,OUT:out", Cards().Single().ImageID);
        }

        [Fact]
        public void ForZalvabexTheOutPunchsCostCodeIsTCOther5()
        {
            var inPunch = Punch("E1", "I", 8);
            inPunch.TCOther5 = "T5";
            var outPunch = Punch("E1", "O", 16.5);
            outPunch.CostCode = "CC9";
            _api.Add(new Company_T { MatchPunchesThreshold = 600 }, inPunch, outPunch);

            Assert.True(MatchPunches("ZALVABEX"));
            // With this custom code, the matched card's TCOther5 takes the out punch's CostCode,
            // CC9, over the in punch's own T5.
            Assert.Equal("CC9", Cards().Single().TCOther5);
        }

        [Fact]
        public void WithoutACompanyMatchPunchesFailsAndKeepsThePunches()
        {
            _api.Add(Punch("E1", "I", 8), Punch("E1", "O", 16.5));

            Assert.False(MatchPunches());
            // Both punches stay unmatched when the run fails.
            Assert.Equal(new[] { "I", "O" }, Cards().Select(x => x.PunchType));
        }

        /// <summary>
        /// Builds an already matched C card on Monday plus day, starting at startHour and ending
        /// the given hours later, with Counter day + 1.
        /// </summary>
        static Data_TimeCards_T Card(int day, float hours, double startHour = 7)
        {
            var start = Monday.AddDays(day).AddHours(startHour);
            return new Data_TimeCards_T { Counter = day + 1, EmployeeID = "E1", PunchType = "C", DateIn = start.Date, RealTimeIn = start, TimeStamp = start, TotalTime = hours, DateOut = start.Date, RealTimeOut = start.AddHours(hours) };
        }

        /// <summary>
        /// Holiday hours at 13:00, after the day's work.
        /// </summary>
        static Data_TimeCards_T HolidayCard(int day, float hours)
        {
            var card = Card(day, 0, 13);
            // Counter 10 + day keeps holiday counters apart from Card's day + 1; the hours go in
            // OtherHours, with zero worked time.
            card.Counter = 10 + day;
            card.PunchType = "H";
            card.OtherHours = hours;
            return card;
        }

        static CalculatedTotals_T Total(int day, float hours)
        {
            return Card(day, hours).ConvertToCalculatedTotals();
        }

        static bool ApplyPremiumPolicies(Data_PremiumPolicy_T policy, params CalculatedTotals_T[] totals)
        {
            return ApplyPremiumPolicies(policy, r => { }, totals);
        }

        /// <summary>
        /// Runs the policy for E1 (20 an hour, billed at 30) over the week from Monday; setup may change the requirements first.
        /// </summary>
        static bool ApplyPremiumPolicies(Data_PremiumPolicy_T policy, Action<PremiumPolicyRequirements> setup, params CalculatedTotals_T[] totals)
        {
            // ID 1 is the PremiumPolicyID given to E1 below.
            policy.PremiumPolicyID = 1;
            using (var db = new ALSARAContext())
            {
                var requirements = new PremiumPolicyRequirements
                {
                    ALSARAContext = db, Logger = new Logger(), CustomCode = "", Progress = (text, i, n) => { },
                    PeriodStartDate = Monday, PeriodEndDate = Monday.AddDays(6), Company = new Company_T { PayrollStartDay = 1 },
                    PremiumPolicies = new[] { policy }, PremiumPoliciesMinHours = new Data_PremiumPolicyMinHours_T[0],
                    Employees = new[] { new Data_Employee_T { EmployeeID = "E1", PremiumPolicyID = 1, HourlyRate = 20, BillRate = 30 } },
                    Schedules = new Data_Schedule_T[0], TimeCards = new Data_TimeCards_T[0], Jobs = new Data_Job_T[0], CalculatedTotals = totals
                };
                // setup runs after the defaults, so a test can replace any requirement, including
                // the context.
                setup(requirements);
                return new PremiumPolicies(requirements).ApplyPremiumPolicies();
            }
        }

        /// <summary>
        /// "regular/overtime/double time pay"
        /// </summary>
        static string Split(CalculatedTotals_T total)
        {
            // "0.##" drops trailing zeros, so 200.00 prints as 200.
            return total.RegularTime + "/" + total.OverTime + "/" + total.DoubleTime + " " + total.TotalPayDol.Value.ToString("0.##");
        }

        [Fact]
        public void AWeeklyPolicyOf40HoursMakesTheLastTenOfFiftyHoursOvertime()
        {
            var totals = Enumerable.Range(0, 5).Select(day => Total(day, 10)).ToArray();

            Assert.True(ApplyPremiumPolicies(new Data_PremiumPolicy_T { WeeklyPolicy = true, WeeklyOTHours = 40 }, totals));

            // Five days of 10 hours: the first 40 are regular at 20 (200 a day), and the last 10
            // are overtime at 1.5 × 20 = 30, giving 300; pay totals 4 × 200 + 300 = 1100.
            Assert.Equal(new[] { "10/0/0 200", "10/0/0 200", "10/0/0 200", "10/0/0 200", "0/10/0 300" }, totals.Select(Split));
            Assert.Equal(1100m, totals.Sum(x => x.TotalPayDol));
            // Billing uses 30 an hour with the same split: 4 × 300 + 10 × 45 = 1650.
            Assert.Equal(1650m, totals.Sum(x => x.TotalBillDol));
        }

        [Fact]
        public void TorvalioSpreadsWeeklyOvertimeOverProductionTotalsWithOrWithoutOtherHours()
        {
            var totals = Enumerable.Range(0, 5).Select(day => Total(day, 10)).ToArray();
            foreach (var total in totals)
                total.CostCode = "1";
            // Every total gets cost code 1 and one loses its OtherHours, and the spread must still
            // reach all five.
            totals[0].OtherHours = null;

            Assert.True(ApplyPremiumPolicies(new Data_PremiumPolicy_T { WeeklyPolicy = true, WeeklyOTHours = 40 }, r => r.CustomCode = "TORVALIO", totals));

            // With this custom code, the same 10 overtime hours are spread evenly, 2 a day: 8 × 20
            // + 2 × 30 = 220 each.
            Assert.Equal(Enumerable.Repeat("8/2/0 220", 5), totals.Select(Split));
        }

        [Fact]
        public void ADailyPolicySplitsEachDayAtItsOvertimeAndDoubleTimeHours()
        {
            // Thursday's 4 holiday hours count toward its limit
            var totals = new[] { Total(0, 10), Total(1, 13), Total(2, 6), Total(3, 6), HolidayCard(3, 4).ConvertToCalculatedTotals() };

            Assert.True(ApplyPremiumPolicies(new Data_PremiumPolicy_T { DailyPolicy = true, DailyOTHours = 8, DailyDTHours = 12, CountHolidayTowardWeekly = true }, totals));

            // Traced with overtime after 8 hours and double time after 12: Tuesday's 13 hours
            // split 8/4/1 for 160 + 120 + 40 = 320, and Thursday's 4 holiday hours take half of
            // its regular 8, so its 6 worked hours split 4/2.
            Assert.Equal(new[] { "8/2/0 220", "8/4/1 320", "6/0/0 120", "4/2/0 140" }, totals.Take(4).Select(Split));
        }

        [Fact]
        public void ADailyPolicyReportsATotalWithoutAnInTimeAndSplitsTheOthers()
        {
            var hoursOnly = Total(1, 10);
            hoursOnly.RealTimeIn = null;
            var totals = new[] { Total(0, 10), hoursOnly, Total(2, 10) };

            // The total without RealTimeIn makes the run return false and is left at 10 regular
            // hours, while Monday and Wednesday are still split.
            Assert.False(ApplyPremiumPolicies(new Data_PremiumPolicy_T { DailyPolicy = true, DailyOTHours = 8 }, totals));

            Assert.Equal(new[] { "8/2/0 220", "10/0/0 200", "8/2/0 220" }, totals.Select(Split));
        }

        [Fact]
        public void JobDailyRulesSplitTheirJobsTotalsAndTheEmployeesOwnPolicyKeepsThatSplit()
        {
            // Tuesday's 4 holiday hours count toward its limit
            var cards = new[] { Card(0, 10), Card(1, 6), HolidayCard(1, 4) };
            foreach (var card in cards)
                card.Job = "J1";
            var totals = cards.Select(x => x.ConvertToCalculatedTotals()).ToArray();

            // The employee's own weekly policy sees only 20 hours, so any overtime comes from job
            // J1's daily policy 2.
            Assert.True(ApplyPremiumPolicies(new Data_PremiumPolicy_T { WeeklyPolicy = true, WeeklyOTHours = 40 }, r =>
            {
                r.IsJobDailyPremiumPolicy = true;
                r.PremiumPolicies = r.PremiumPolicies.Concat(new[] { new Data_PremiumPolicy_T { PremiumPolicyID = 2, DailyOTHours = 8, CountHolidayTowardWeekly = true } }).ToArray();
                r.Jobs = new[] { new Data_Job_T { JobCode = "J1", PayPolicyID = 1, JobPremiumPolicyID = 2 } };
                r.TimeCards = cards;
            }, totals));

            // Monday's 10 hours split 8/2; Tuesday's 6 worked hours plus 4 holiday hours exceed 8
            // by 2.
            Assert.Equal(new[] { "8/2/0 220", "4/2/0 140" }, totals.Take(2).Select(Split));
        }

        [Fact]
        public void WithoutACompanyPremiumPoliciesFail()
        {
            Assert.False(ApplyPremiumPolicies(new Data_PremiumPolicy_T { WeeklyPolicy = true, WeeklyOTHours = 40 }, r => r.Company = null, Total(0, 10)));
        }

        [Fact]
        public void MinimumHoursBandsExtendEachDaysLastPunchOfTheEmployee()
        {
            // Days of 3 hours are brought up to 4; E2 is on no policy.
            var other = Card(0, 3);
            other.Counter = 20;
            other.EmployeeID = "E2";
            var cards = new[] { Card(0, 3), Card(1, 3), other };

            Assert.True(ApplyPremiumPolicies(new Data_PremiumPolicy_T(), r =>
            {
                // A band from 0 to 4 hours on policy 1, which is E1's own policy.
                r.PremiumPoliciesMinHours = new[] { new Data_PremiumPolicyMinHours_T { PremiumPolicyID = 1, Value1 = 0, Value2 = 4, MinHours = 5 } };
                r.TimeCards = cards;
            }, cards.Select(x => x.ConvertToCalculatedTotals()).ToArray()));

            // E1's 3-hour days, 7:00 to 10:00, now end at 11:00, while E2, who is not among the
            // requirements' employees, still ends at 10:00.
            Assert.Equal(new DateTime?[] { Monday.AddHours(11), Monday.AddDays(1).AddHours(11), Monday.AddHours(10) }, cards.Select(x => x.RealTimeOut));
        }

        [Fact]
        public void RobinsAddsEachQualifyingDaysMinimumAfterItsLastPunchAndMarksItHandled()
        {
            var cards = new[] { Card(0, 3), Card(1, 3) };
            foreach (var card in cards)
            {
                // TCOther7 starts at 0, so the -60 asserted later can only come from the run.
                card.TimeOut = card.RealTimeOut;
                card.TCOther7 = 0;
            }

            // The test's own context is passed in, so the cards the run adds to it can be read
            // from its Local view.
            using (var db = new ALSARAContext())
            {
                Assert.True(ApplyPremiumPolicies(new Data_PremiumPolicy_T { MinimumPolicy = true, MinimumQualifier = 2, MinimumHours = 60 }, r =>
                {
                    r.CustomCode = "ROBINS";
                    r.ALSARAContext = db;
                    r.TimeCards = cards;
                }));

                var added = db.Data_TimeCards_T.Local.ToList();
                // Each added card starts at 10:00, where that day's 3-hour card ended.
                Assert.Equal(new DateTime?[] { Monday.AddHours(10), Monday.AddDays(1).AddHours(10) }, added.Select(x => x.TimeIn));
                Assert.Equal(new int?[] { -60, -60, -60, -60 }, cards.Concat(added).Select(x => x.TCOther7));
            }
        }

        [Fact]
        public void AConsecutivePolicyCountsTheStoredDaysBeforeThePeriod()
        {
            // Six 8-hour days stored before the period make the period's Monday the seventh in a row.
            _api.Add(Enumerable.Range(1, 6).Select(day => (object)new Data_TimeCards_T { EmployeeID = "E1", PunchType = "C", TotalTime = 8, TimeStamp = Monday.AddDays(-day).AddHours(7) }).ToArray());
            var totals = new[] { Total(0, 10) };

            Assert.True(ApplyPremiumPolicies(new Data_PremiumPolicy_T
            {
                ConsecutivePolicy = true, ConsecutiveDays = 6, ConsecutiveQualifyingHours = 8, ConsecutiveOTHours = 0, ConsecutiveDTHours = 8
            }, totals));

            // With the streak reached, ConsecutiveOTHours 0 and ConsecutiveDTHours 8 turn Monday's
            // 10 hours into 8 overtime hours at 30 and 2 double-time hours at 40: 240 + 80 = 320.
            Assert.Equal("0/8/2 320", Split(totals[0]));
        }
    }
}
