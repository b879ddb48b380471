/*
 * Declares time-entry email notices keyed by employee ID and report ID. ShouldNotify and
 * AddNotificationLog take the same employee and notice type pair.
 */
using ALSARA.ORM;

namespace ALSARA.Data.Contracts.Helpers
{
    public interface INotificationHelpers
    {
        void SendTimeEntrySubmittedEmail(string empId, int reportId);
        void SendTimeEntryReSubmittedEmail(string empId, int reportId);
        void SendTimeEntryApprovalEmail(TimeSup_Data_T tc);
        void SendEmail(string email, string subject, string message);
        bool ShouldNotify(string empId, string type);
        void AddNotificationLog(string empId, string type);
    }
}
