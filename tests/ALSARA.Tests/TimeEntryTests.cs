/*
 * Exercises the time entry endpoints for period cards of employee E1 and supervisor S1. Two pay
 * periods a week apart are seeded, and cards use ReportID 2. The SMTP options point at a local
 * SmtpSink, so sent mail can be read back from the sink's Messages. Notifications() reads the
 * logged notification types in insertion order. The tests follow a card from submit, through
 * update and delete, to approval and rejection, including which token may act.
 */
using System;
using System.Linq;
using System.Net.Http;
using ALSARA.Data.Models;
using ALSARA.ORM;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ALSARA.Tests
{
    /// <summary>
    /// Time-entry cards of employee E1, whose supervisor is S1, for the period with id 2; mail
    /// goes to a local SMTP sink.
    /// </summary>
    public class TimeEntryTests : IDisposable
    {
        readonly Api _api = new Api();
        readonly SmtpSink _smtp = new SmtpSink();
        readonly string _employee;
        readonly string _supervisor;

        public TimeEntryTests()
        {
            _api.Add(new TimeSup_Period_T { StartDate = new DateTime(2025, 12, 29) }, new TimeSup_Period_T { StartDate = new DateTime(2026, 1, 5) },
                new Data_Employee_T { EmployeeID = "E1", LastName = "Lee", FirstName = "Ann", Email = "ann@example.test", Supervisor = "S1" },
                new Data_Employee_T { EmployeeID = "S1", LastName = "Boss", Email = "boss@example.test" },
                new Data_GlobalOptions_T { KeyField = "SMTPServer", ValueField = "127.0.0.1" },
                new Data_GlobalOptions_T { KeyField = "SMTPPort", ValueField = _smtp.Port.ToString() },
                new Data_GlobalOptions_T { KeyField = "SMTPFrom", ValueField = "alsara@example.test" },
                new Data_GlobalOptions_T { KeyField = "UseSMTPLogin", ValueField = "true" },
                new Data_GlobalOptions_T { KeyField = "SMTPUser", ValueField = "alsara" });
            _employee = _api.SignIn("ann", "pw", "E1");
            _supervisor = _api.SignIn("boss", "pw", "S1");
        }

        public void Dispose()
        {
            _smtp.Dispose();
            _api.Dispose();
        }

        static TimeSup_Data_T Card()
        {
            // The review fields are set here so tests can check that the server clears them on add
            // and update.
            return new TimeSup_Data_T { EmployeeID = "E1", ReportID = 2, Reg1 = 8, OT2 = 1.5f, isApproved = true, isRejected = true, Issue = "x" };
        }

        JArray List(string action, string auth)
        {
            // The 2 in the path is the period the cards use.
            return _api.Get<JArray>("api/timeentry/" + action + "/2/" + auth);
        }

        static string[] Notifications()
        {
            using (var db = new ALSARAContext())
                return db.Data_Log_Notifications_T.OrderBy(x => x.ID).Select(x => x.NotificationType).ToArray();
        }

        [Fact]
        public void AnAddedCardIsListedForTheEmployeeAndTheSupervisorWhoIsMailed()
        {
            Assert.True(_api.Put<bool>("api/timeentry/add/" + _employee, Card()));

            var card = List("EmployeeAll", _employee).Single();
            // A newly added card has isApproved and isRejected cleared and Issue emptied.
            Assert.False((bool)card["isApproved"]);
            Assert.False((bool)card["isRejected"]);
            Assert.Null((string)card["Issue"]);
            Assert.Empty(List("EmployeeActive", _employee));
            Assert.Single(List("SupervisorActive", _supervisor));
            Assert.Single(List("SupervisorAll", _supervisor));
            // The employee's token gets nothing from the supervisor list, since E1 supervises no
            // one.
            Assert.Empty(List("SupervisorAll", _employee));

            // Submitting sends exactly one mail, to the supervisor, and logs one SUBMITTED
            // notification.
            var mail = _smtp.Messages.Single();
            Assert.Contains("To: boss@example.test", mail);
            Assert.Contains("Time submitted for Employee: E1 - Lee, Ann for Period: 01/05/26", mail);
            Assert.Equal(new[] { "SUBMITTED" }, Notifications());
        }

        [Fact]
        public void AnUpdateClearsTheReviewAndADeleteRemovesTheCard()
        {
            _api.Add(Card());
            // Read back through the API so the card carries its DataID.
            var card = List("EmployeeAll", _employee).Single().ToObject<TimeSup_Data_T>();
            card.Notes = "changed";

            // An update stores the new notes, clears the approval flags and mails a "resubmitted"
            // notice.
            Assert.True(_api.Put<bool>("api/timeentry/update/" + _employee, card));
            var stored = List("EmployeeAll", _employee).Single();
            Assert.Equal("changed", (string)stored["Notes"]);
            Assert.False((bool)stored["isApproved"]);
            Assert.False((bool)stored["isRejected"]);
            Assert.Contains("Time resubmitted for Employee: E1 - Lee, Ann", _smtp.Messages.Single());

            Assert.True(_api.Put<bool>("api/timeentry/delete/" + _employee, card));
            Assert.Empty(List("EmployeeAll", _employee));
            // The card is gone, so deleting it again fails to save and says so.
            Assert.False(_api.Send(HttpMethod.Put, "api/timeentry/delete/" + _employee, card).IsSuccessStatusCode);
        }

        [Fact]
        public void ApprovalArchivesTheHoursAndRejectionTellsTheReasonOnceInFiveMinutes()
        {
            var first = Card();
            var second = Card();
            _api.Add(first, second);

            // Only the employee's supervisor approves, and only a card that exists.
            Assert.False(_api.Put<bool>("api/timeentry/approve/" + _employee, new TimeEntryApproval { DataID = first.DataID, IsApproved = true }));
            Assert.False(_api.Put<bool>("api/timeentry/approve/" + _supervisor, new TimeEntryApproval { DataID = 999, IsApproved = true }));
            Assert.True(_api.Put<bool>("api/timeentry/approve/" + _supervisor, new TimeEntryApproval { DataID = first.DataID, IsApproved = true }));
            using (var db = new ALSARAContext())
            {
                // Approval archives the card's hours as time cards, one row per hour field. Reg1 =
                // 8 starts at 07:00 on the period's first day. OT2 = 1.5 ends at 08:30 on its
                // second day (07:00 + 1.5 h), with Level7 set to "OT".
                var archived = db.Data_TimeCards_T.OrderBy(x => x.DateIn).ToArray();
                Assert.Equal(new[] { 8f, 1.5f }, archived.Select(x => x.TotalTime.Value));
                Assert.Equal(new DateTime(2026, 1, 5, 7, 0, 0), archived[0].TimeIn);
                Assert.Equal(new DateTime(2026, 1, 6, 8, 30, 0), archived[1].TimeOut);
                Assert.Equal(new[] { "C", "C" }, archived.Select(x => x.PunchType));
                Assert.Equal("OT", archived[1].Level7);
                Assert.True(db.TimeSup_Data_T.Find(first.DataID).isApproved);
            }
            // Approval mails the employee.
            Assert.Contains("To: ann@example.test", _smtp.Messages.Single());
            Assert.Contains("Time approved for Employee: E1 - Lee, Ann for Period: 01/05/26", _smtp.Messages.Single());

            Assert.True(_api.Put<bool>("api/timeentry/approve/" + _supervisor, new TimeEntryApproval { DataID = second.DataID, IsApproved = true }));
            Assert.Single(_smtp.Messages);

            // A rejection still mails, quoting the issue text, and logs REJECTED.
            Assert.True(_api.Put<bool>("api/timeentry/approve/" + _supervisor, new TimeEntryApproval { DataID = second.DataID, IsRejected = true, Issue = "No job given" }));
            Assert.Contains("Reason for Rejection: No job given", _smtp.Messages.Last());
            Assert.Equal(new[] { "APPROVED", "REJECTED" }, Notifications());
            Assert.Single(List("EmployeeActive", _employee));
        }

        [Fact]
        public void ARefusedKeyStoresAndSendsNothing()
        {
            // A refused key still answers true, but nothing is stored or mailed.
            Assert.True(_api.Put<bool>("api/timeentry/add/BADKEY/" + _employee.Split('/')[1], Card()));

            Assert.Empty(List("EmployeeAll", _employee));
            // Listing with the refused key returns nothing either.
            Assert.Empty(List("EmployeeAll", "BADKEY/" + _employee.Split('/')[1]));
            Assert.Empty(_smtp.Messages);
        }
    }
}
