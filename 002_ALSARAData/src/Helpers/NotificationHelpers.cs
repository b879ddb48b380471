/*
 * Sends timecard e-mails about submission, resubmission, approval and rejection, and throttles
 * repeats per employee and notification type. Each Send method first asks ShouldNotify whether the
 * same type was recorded for that employee in the last five minutes. It then builds a message from
 * employee, period and cost-structure rows read through the shared context and calls SendEmail.
 * Finally, AddNotificationLog records the send so a repeat within five minutes is suppressed. SMTP
 * details are read from the settings helper on every send, and each public method passes its
 * failures to the logger instead of throwing.
 */
using ALSARA.Data.Contracts.Helpers;
using ALSARA.ORM;
using System;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Net.Mail;

namespace ALSARA.Data.Helpers
{
    public class NotificationHelpers : INotificationHelpers
    {
        /// <summary>
        /// All three dependencies come from the constructor and are shared by every method; none is
        /// checked for null.
        /// </summary>
        private ALSARAContext DbContext { get; set; }
        private ILogger Logger { get; set; }
        private ISettingsHelpers Settings { get; set; }

        public NotificationHelpers(ALSARAContext dbContext, ILogger logger, ISettingsHelpers settings)
        {
            DbContext = dbContext;
            Logger = logger;
            Settings = settings;
        }


        /// <summary>
        /// Builds "E7 - L, F" from ID E7, last name L and first name F. A missing last name gives
        /// "E7, F", and a missing first name gives "E7 - L".
        /// </summary>
        private string GetFormattedIdAndName(Data_Employee_T e)
        {
            string idAndName = e.EmployeeID;
            if (!string.IsNullOrEmpty(e.LastName))
            {
                idAndName += " - " + e.LastName;
            }
            if (!string.IsNullOrEmpty(e.FirstName))
            {
                idAndName += ", " + e.FirstName;
            }

            return idAndName;
        }



        // LOGIC TO SEND EMAIL BASED ON TIMESUP ACTIONS //
        public void SendTimeEntrySubmittedEmail(string empId, int reportId)
        {
            try
            {
                // First throws when no period matches reportId; the catch logs the error and no
                // e-mail goes out. Here the lookup runs before the throttle check, so it applies
                // even to suppressed notifications.
                DateTime? reportDate = DbContext.TimeSup_Period_T.First(x => x.PeriodID == reportId).StartDate;

                // SHOULD NOTIFY SUPERVISOR //
                bool shouldNotify = ShouldNotify(empId, "SUBMITTED");
                if (shouldNotify)
                {
                    var dataEmp = DbContext.Data_Employee_T.FirstOrDefault(x => x.EmployeeID == empId);
                    if (dataEmp == null)
                    {
                        return;
                    }
                    // The supervisor is found by matching the employee's Supervisor value against
                    // EmployeeID. Without that record nothing is sent and nothing is added to the
                    // throttle table.
                    var supervisor = DbContext.Data_Employee_T.FirstOrDefault(x => x.EmployeeID == dataEmp.Supervisor);
                    if (supervisor == null)
                    {
                        return;
                    }
                    string wholeMessage = "Time submitted for Employee: " + GetFormattedIdAndName(dataEmp) + " for Period: ";
                    if (reportDate != null)
                    {
                        // The period start prints as month/day/two-digit year. A null StartDate
                        // leaves the message ending at "for Period: ".
                        wholeMessage += reportDate.Value.ToString("MM/dd/yy");
                    }
                    string email = supervisor.Email;
                    // SendEmail catches its own errors, so the throttle entry below is written
                    // even when the send fails or the supervisor has no address.
                    SendEmail(email, "Time Entry Timecard Submission", wholeMessage);
                    // Recording after the send is what makes ShouldNotify block a second SUBMITTED
                    // e-mail for this employee within five minutes.
                    AddNotificationLog(empId, "SUBMITTED");
                }
            }
            catch (Exception ex)
            {
                Logger.AddEntry("Error in NotificationHelpers", ex);
            }
        }

        public void SendTimeEntryReSubmittedEmail(string empId, int reportId)
        {
            try
            {
                bool shouldNotify = ShouldNotify(empId, "RESUBMITTED");
                if (shouldNotify)
                {
                    // Unlike the submitted case, the period lookup runs only after the throttle
                    // check passes.
                    DateTime? reportDate = DbContext.TimeSup_Period_T.First(x => x.PeriodID == reportId).StartDate;
                    var dataEmp = DbContext.Data_Employee_T.FirstOrDefault(x => x.EmployeeID == empId);
                    if (dataEmp == null)
                    {
                        return;
                    }
                    var supervisor = DbContext.Data_Employee_T.FirstOrDefault(x => x.EmployeeID == dataEmp.Supervisor);
                    if (supervisor == null)
                    {
                        return;
                    }
                    string wholeMessage = "Time resubmitted for Employee: " + GetFormattedIdAndName(dataEmp) + " for Period: ";
                    if (reportDate != null)
                    {
                        wholeMessage += reportDate.Value.ToString("MM/dd/yy");
                    }
                    string email = supervisor.Email;
                    SendEmail(email, "Time Entry Timecard Resubmission", wholeMessage);
                    AddNotificationLog(empId, "RESUBMITTED");
                }
            }
            catch (Exception ex)
            {
                Logger.AddEntry("Error in NotificationHelpers", ex);
            }
        }

        public void SendTimeEntryApprovalEmail(TimeSup_Data_T tc)
        {
            try
            {
                // The approval flag picks both the throttle type and the message branch, so
                // approvals and rejections are throttled separately.
                string type = tc.isApproved ? "APPROVED" : "REJECTED";
                if (!ShouldNotify(tc.EmployeeID, type))
                {
                    return;
                }

                // The recipient in this method is the employee's own Email, not the supervisor's.
                var dataEmp = DbContext.Data_Employee_T.FirstOrDefault(x => x.EmployeeID == tc.EmployeeID);
                if (dataEmp == null)
                {
                    return;
                }

                DateTime? reportDate = DbContext.TimeSup_Period_T.First(x => x.PeriodID == tc.ReportID).StartDate;

                string message;
                if (tc.isApproved)
                {
                    message = "Time approved for Employee: " + GetFormattedIdAndName(dataEmp) + " for Period: ";

                    if (reportDate != null)
                    {
                        message += reportDate.Value.ToString("MM/dd/yy");
                    }
                }
                else
                {
                    // Reads display names for the Department, Job, Phase and cost-code levels,
                    // querying each label twice. A label that is not found leaves that level at
                    // whatever Labels holds by default.
                    var labels = new Models.Labels();
                    if (DbContext.Data_Label_T.FirstOrDefault(x => x.Label == "Department") != null)
                    {
                        labels.Level2 = DbContext.Data_Label_T.First(x => x.Label == "Department").ViewAs;
                    }
                    if (DbContext.Data_Label_T.FirstOrDefault(x => x.Label == "Job") != null)
                    {
                        labels.Level3 = DbContext.Data_Label_T.First(x => x.Label == "Job").ViewAs;
                    }
                    if (DbContext.Data_Label_T.FirstOrDefault(x => x.Label == "Phase") != null)
                    {
                        labels.Level4 = DbContext.Data_Label_T.First(x => x.Label == "Phase").ViewAs;
                    }
                    // Either spelling of the cost-code label is accepted.
                    if (DbContext.Data_Label_T.FirstOrDefault(x => x.Label == "CostCode" || x.Label == "Cost Code") != null)
                    {
                        labels.Level5 = DbContext.Data_Label_T.First(x => x.Label == "CostCode" || x.Label == "Cost Code").ViewAs;
                    }

                    message = "Time rejected for Employee: " + GetFormattedIdAndName(dataEmp) + " for Period: ";

                    if (reportDate != null)
                    {
                        message += reportDate.Value.ToString("MM/dd/yy") + Environment.NewLine;
                    }

                    // The rejection reason comes from the timecard's Issue field, followed by a
                    // blank line before the level details.
                    message += "Reason for Rejection: " + tc.Issue + Environment.NewLine + Environment.NewLine;

                    // The timecard holds IDs as strings, so each numeric ID is converted with
                    // ToString for the match. A level with no match is left out of the message.
                    var dept = DbContext.Data_Department_T.FirstOrDefault(x => x.DeptartmentID.ToString() == tc.DepartmentID);
                    if (dept != null)
                    {
                        // A null Description throws at Trim, which ends the method in the catch
                        // with no e-mail sent; the same holds for the three lookups below.
                        var deptName = dept.DepartmentCode + " " + dept.Description.Trim();
                        message += labels.Level2 + ": " + deptName + Environment.NewLine;
                    }


                    var job = DbContext.Data_Job_T.FirstOrDefault(x => x.JobID.ToString() == tc.JobID);
                    if (job != null)
                    {
                        var jobName = job.JobCode + " " + job.Description.Trim();
                        message += labels.Level3 + ": " + jobName + Environment.NewLine;
                    }

                    var phase = DbContext.Data_Phase_T.FirstOrDefault(x => x.PhaseID.ToString() == tc.PhaseID);
                    if (phase != null)
                    {
                        var phaseName = phase.PhaseCode + " " + phase.Description.Trim();
                        message += labels.Level4 + ": " + phaseName + Environment.NewLine;
                    }

                    var costCode = DbContext.Data_CostCode_T.FirstOrDefault(x => x.CostCodeID.ToString() == tc.CostCodeID);
                    if (costCode != null)
                    {
                        var costCodeName = costCode.CostCode + " " + costCode.Description.Trim();
                        message += labels.Level5 + ": " + costCodeName + Environment.NewLine;
                    }
                }

                string email = dataEmp.Email;
                SendEmail(email, "Time Entry Timecard Submission", message);
                // Logged under APPROVED or REJECTED, so only that type is throttled for the
                // employee.
                AddNotificationLog(tc.EmployeeID, type);
            }
            catch (Exception ex)
            {
                Logger.AddEntry("Error in NotificationHelpers", ex);
            }
        }

        /// <summary>
        /// Sends a plain-text message from the SMTPFrom address. A null or empty recipient returns
        /// before any setting is read.
        /// </summary>
        public void SendEmail(string email, string subject, string message)
        {
            try
            {
                if (string.IsNullOrEmpty(email))
                {
                    return;
                }
                string server = Settings.GetValue("SMTPServer");
                string user = Settings.GetValue("SMTPUser");
                string pass = Settings.GetValue("SMTPPassword");
                string portString = Settings.GetValue("SMTPPort");
                string from = Settings.GetValue("SMTPFrom");
                int portNum;
                // A missing or unparsable SMTPPort falls back to 25: "587" gives 587, but "" gives
                // 25.
                if (!int.TryParse(portString, out portNum))
                {
                    portNum = 25;
                }

                // USE INTEGRATED SECURITY //
                bool shouldUseIntegratedSecurity = Settings.GetValue("UseSMTPIntegratedSecurity", false);

                // USE LOGIN //
                bool shouldUseLogin = Settings.GetValue("UseSMTPLogin", false);

                using var mail = new MailMessage(from, email)
                {
                    Subject = subject,
                    Body = message
                };
                using var client = new SmtpClient(server);
                // Integrated security wins when both flags are true. With neither flag set, the
                // client falls back to the process's default credentials.
                if (shouldUseIntegratedSecurity)
                {
                    client.UseDefaultCredentials = false;
                    // DefaultNetworkCredentials are the credentials of the current security
                    // context.
                    client.Credentials = CredentialCache.DefaultNetworkCredentials;
                }
                else if (shouldUseLogin)
                {
                    client.UseDefaultCredentials = false;

                    // SMTPUser and SMTPPassword are used only in this branch.
                    var credentials = new NetworkCredential(user, pass);
                    client.Credentials = credentials;
                }
                else
                {
                    client.UseDefaultCredentials = true;
                }

                // The port is set after the credential branch, so it applies in every case. The
                // using declarations dispose the client and message when the method ends.
                client.Port = portNum;
                client.Send(mail);
            }
            catch (Exception ex)
            {
                Logger.AddEntry("Error in NotificationHelpers", ex);
            }
        }

        public bool ShouldNotify(string empId, string type)
        {
            // Starts as true, so a failed query still lets the notification go out.
            bool shouldNotify = true;
            try
            {
                // WITHIN THE LAST FIVE MINUTES //
                var spamTime = DateTime.Now.AddMinutes(-5);
                // Matches only the same employee and type. A SUBMITTED entry three minutes old
                // blocks another SUBMITTED but not a RESUBMITTED, and one six minutes old blocks
                // nothing.
                var recentlyNotified = DbContext.Data_Log_Notifications_T.Any(x => x.EmployeeID == empId && x.CreateDate > spamTime && x.NotificationType == type);
                if (recentlyNotified)
                {
                    shouldNotify = false;
                }
            }
            catch (Exception ex)
            {
                Logger.AddEntry("Error in NotificationHelpers", ex);
            }

            return shouldNotify;
        }

        public void AddNotificationLog(string empId, string type)
        {
            try
            {
                // CreateDate is the value ShouldNotify compares against the five-minute window.
                var notification = new Data_Log_Notifications_T()
                {
                    EmployeeID = empId,
                    NotificationType = type,
                    CreateDate = DateTime.Now,
                    ModDate = DateTime.Now
                };
                DbContext.Set<Data_Log_Notifications_T>().Add(notification);
                // If this save fails, the error is logged and the next ShouldNotify for this
                // employee and type finds no recent entry.
                DbContext.SaveChanges();
            }
            catch (Exception ex)
            {
                Logger.AddEntry("Error in NotificationHelpers", ex);
            }
        }
    }
}
