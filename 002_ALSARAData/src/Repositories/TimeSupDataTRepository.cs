/*
 * Manages supervisor-reviewed time entry cards. Add and Update authenticate, validate and persist
 * a card, then send a notification chosen by its state. The query methods return cards of the
 * token's employee or that employee's direct reports for one report period. On approval,
 * ReceiveTimeEntryCardApproval first runs SubmitTimeEntryCard, which expands the per-day hour
 * columns into individual time-card rows, and only then stores the decision through Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ALSARA.Data.Helpers;
using ALSARA.ORM;

namespace ALSARA.Data.Repositories {
	public class TimeSupDataTRepository : Repository<TimeSup_Data_T>, ALSARA.Data.Contracts.Repositories.ITimeSupDataTRepository {
		public TimeSupDataTRepository(RequirementHelpers requirement)
			: base(requirement) {
		}

		/// <summary>
		/// Failed authentication returns silently, but invalid data throws from Validate. The
		/// submitted notification follows base.Add only when the card has a ReportID.
		/// </summary>
		public virtual void Add(TimeSup_Data_T entity, string key, string token) {
			if (!SecurityHelper.Authenticate(key, token)) {
				return;
			}
			if (!Validate(entity)) {
				return;
			}
			base.Add(entity, key, token);
			if (entity.ReportID.HasValue) {
				NotificationHelpers.SendTimeEntrySubmittedEmail(entity.EmployeeID, entity.ReportID.Value);
			}
		}
		public virtual void Update(TimeSup_Data_T entity, string key, string token) {
			if (!SecurityHelper.Authenticate(key, token)) {
				return;
			}
			if (!Validate(entity)) {
				return;
			}
			base.Update(entity, key, token);
			// Approval or rejection takes precedence. Any other update of a card with a period
			// counts as a resubmission.
			if (entity.isApproved || entity.isRejected) {
				NotificationHelpers.SendTimeEntryApprovalEmail(entity);
			} else if (entity.ReportID.HasValue) {
				NotificationHelpers.SendTimeEntryReSubmittedEmail(entity.EmployeeID, entity.ReportID.Value);
			}
		}

		/// <summary>
		/// Never returns false: bad input throws an exception that reaches the caller of Add or
		/// Update. A null ReportID compares false with 1 and passes, while 0 or 1 is refused.
		/// </summary>
		static bool Validate(TimeSup_Data_T tc) {
			if (tc == null || string.IsNullOrEmpty(tc.EmployeeID) || tc.ReportID <= 1) {
				throw new Exception("Invalid Data");
			}
			return true;
		}

		public IQueryable<TimeSup_Data_T> GetEmployeeActiveTimeEntryCards(int reportId, string key, string token) {
			Logger.AddEntry("GetEmployeeActiveTimeEntryCards", key, token, Type);
			if (SecurityHelper.Authenticate(key, token)) {
				string empId = SecurityTokenHelpers.GetTokenEmployee(token).EmployeeID;
                // Only cards flagged rejected are returned. The employee id comes from the token,
                // not from a parameter.
                return DbContext.TimeSup_Data_T.Where(x => x.EmployeeID == empId && x.ReportID == reportId && x.isRejected);
			}
            return new List<TimeSup_Data_T>().AsQueryable();
		}

		public IQueryable<TimeSup_Data_T> GetEmployeeAllTimeEntryCards(int reportId, string key, string token) {
			Logger.AddEntry("GetEmployeeAllTimeEntryCards", key, token, Type);
			if (SecurityHelper.Authenticate(key, token)) {
                string empId = SecurityTokenHelpers.GetTokenEmployee(token).EmployeeID;
				return DbContext.TimeSup_Data_T.Where(x => x.EmployeeID == empId && x.ReportID == reportId);
			}
            return new List<TimeSup_Data_T>().AsQueryable();
		}

		public IQueryable<TimeSup_Data_T> GetSupervisorActiveTimeEntryCards(int reportId, string key, string token) {
			Logger.AddEntry("GetSupervisorActiveTimeEntryCards", key, token, Type);
			if (SecurityHelper.Authenticate(key, token)) {
				string supId = SecurityTokenHelpers.GetTokenEmployee(token).EmployeeID;
				// emps stays an unexecuted query, so Contains is composed into the card query
				// rather than loading the ids first. Only direct reports whose Supervisor equals
				// the caller's id count.
				var emps = DbContext.Data_Employee_T.Where(x => x.Supervisor == supId).Select(y => y.EmployeeID);
                return DbContext.TimeSup_Data_T.Where(x => emps.Contains(x.EmployeeID) && x.ReportID == reportId && x.isApproved == false && x.isRejected == false);
			}
            return new List<TimeSup_Data_T>().AsQueryable();
		}

		public IQueryable<TimeSup_Data_T> GetSupervisorAllTimeEntryCards(int reportId, string key, string token) {
			Logger.AddEntry("GetSupervisorAllTimeEntryCards", key, token, Type);
			if (SecurityHelper.Authenticate(key, token)) {
				string supId = SecurityTokenHelpers.GetTokenEmployee(token).EmployeeID;
				var emps = DbContext.Data_Employee_T.Where(x=>x.Supervisor == supId).Select(y=>y.EmployeeID);
				return DbContext.TimeSup_Data_T.Where(x => emps.Contains(x.EmployeeID) && x.ReportID == reportId);
			}
            return new List<TimeSup_Data_T>().AsQueryable();
		}

		public bool ReceiveTimeEntryCardApproval(ALSARA.Data.Models.TimeEntryApproval app, string key, string token) {
			Logger.AddEntry("ReceiveTimeEntryCardApproval", key, token, Type);
			if (SecurityHelper.Authenticate(key, token)) {
				string supId = SecurityTokenHelpers.GetTokenEmployee(token).EmployeeID;
				var emps = DbContext.Data_Employee_T.Where(x => x.Supervisor == supId).Select(y => y.EmployeeID);
				// A DataID belonging to anyone outside the caller's reports is treated as not
				// found and returns false.
				TimeSup_Data_T data = DbContext.TimeSup_Data_T.FirstOrDefault(x => x.DataID == app.DataID && emps.Contains(x.EmployeeID));
				if (data != null) {
					// Approved hours are archived before the flags change, so a failed archive
					// leaves the card in its previous state. Rejection skips archiving.
					if (app.IsApproved && !SubmitTimeEntryCard(app, key, token)) {
						return false;
					}
					data.isApproved = app.IsApproved;
					data.isRejected = app.IsRejected;
					data.Issue = app.Issue;
					// Update re-authenticates, can throw from Validate, and picks the approval or
					// resubmission notification from the flags just set.
					Update(data, key, token);
					return true;
				}
			}
			return false;
		}

		public bool SubmitTimeEntryCard(ALSARA.Data.Models.TimeEntryApproval app, string key, string token) {
			try {
				Logger.AddEntry("ReceiveTimeEntryCardApproval", key, token, Type);
				if (SecurityHelper.Authenticate(key, token)) {
					// Declarations...
					TimeSup_Data_T tc = DbContext.TimeSup_Data_T.FirstOrDefault(x => x.DataID == app.DataID);
					if (tc == null) {
						return false;
					}
					// The card's ReportID is its period key, and the period's StartDate anchors
					// day 1 of the card.
					TimeSup_Period_T timeperiod = DbContext.TimeSup_Period_T.FirstOrDefault(x => x.PeriodID == tc.ReportID);
					if (timeperiod == null) {
						return false;
					}
					DateTime? dt = timeperiod.StartDate;
					string deptName = null;
					string jobName = null;
					string phName = null;
					string ccName = null;
					// The card stores these ids as strings. IntSafeParse converts each for the
					// lookup, and an unmatched id leaves the code null in every archived row.
					int dptId = Utilities.IntSafeParse(tc.DepartmentID);
					var dpt = DbContext.Data_Department_T.FirstOrDefault(x => x.DeptartmentID == dptId);
					if (dpt != null) {
						deptName = dpt.DepartmentCode;
					}
					int jobId = Utilities.IntSafeParse(tc.JobID);
					var job = DbContext.Data_Job_T.FirstOrDefault(x => x.JobID == jobId);
					if (job != null) {
						jobName = job.JobCode;
					}
					int phId = Utilities.IntSafeParse(tc.PhaseID);
					var ph = DbContext.Data_Phase_T.FirstOrDefault(x => x.PhaseID == phId);
					if (ph != null) {
						phName = ph.PhaseCode;
					}
					int cstId = Utilities.IntSafeParse(tc.CostCodeID);
					var costCode = DbContext.Data_CostCode_T.FirstOrDefault(x => x.CostCodeID == cstId);
					if (costCode != null) {
						ccName = costCode.CostCode;
					}
					// Submit Time Card...
					string[] punchTypes = new string[] { "Reg", "OT", "DT", "OtherHours" };
					// Columns run from 1 to 16 per punch type, such as Reg1 to Reg16. Day i is
					// dated i-1 days after the period start.
					for (int i = 1; i < 17; i++) {
						foreach (string pt in punchTypes) {
							float hours = GetFloatValue(tc, pt + i);

                            // Without a period StartDate nothing is written, yet the method still
                            // returns true.
                            if (dt.HasValue) {
                                // Each entry starts at 07:00 of its day and ends the given hours
                                // later. For example, i = 3 with 8.5 hours runs from 07:00 to
                                // 15:30, two days after the period start.
                                var startDate = new DateTime(dt.Value.AddDays(i - 1).Year, dt.Value.AddDays(i - 1).Month, dt.Value.AddDays(i - 1).Day, 7, 0, 0);
                                var outDate = startDate.AddHours(hours);
                                // Reg, OT and DT rows use punch type C, while OtherHours takes the
                                // matching OtherPunchType column. OT and DT overwrite Level7 with
                                // their own name.
                                Data_TimeCards_T tcArchive = new Data_TimeCards_T() {
                                    EmployeeID = tc.EmployeeID,
                                    PunchType = pt == "OtherHours" ? GetStringValue(tc, "OtherPunchType" + i) : "C",
                                    Department = deptName,
                                    Job = jobName,
                                    Phase = phName,
                                    CostCode = ccName,
                                    Level7 = (pt != "OT" && pt != "DT") ? tc.Level7 : pt,
                                    Level8 = tc.Level8,
                                    Level9 = tc.Level9,
                                    TCOther1 = tc.TCOther1,
                                    TCOther2 = tc.TCOther2,
                                    TCOther3 = tc.TCOther3,
                                    TCOther4 = tc.TCOther4,
                                    TCOther5 = tc.TCOther5,
                                    TCOther6 = tc.TCOther6,
                                    Units = tc.Unit,
                                    Notes = tc.Notes,
                                    ModDate = DateTime.Now,
                                    TotalTime = hours,
                                    ClockTime = hours,
                                    DateIn = startDate,
                                    TimeIn = startDate,
                                    RealTimeIn = startDate,
                                    ActualTimeIn = startDate,
                                    DateOut = outDate,
                                    TimeOut = outDate,
                                    RealTimeOut = outDate,
                                    ActualTimeOut = outDate
                                };
                                // Zero hours, or OtherHours without a punch type, are skipped.
                                // Each row is saved on its own, so an exception partway leaves
                                // earlier rows stored while the method returns false.
                                if (tcArchive.TotalTime > 0 && !string.IsNullOrEmpty(tcArchive.PunchType)) {
                                    DbContext.Set<Data_TimeCards_T>().Add(tcArchive);
                                    DbContext.SaveChanges();
                                }
							}
						}
					}
					return true;
				}
			} catch (Exception ex) {
				Logger.AddEntry("SubmitTimeEntryCard", ex);
			}
			return false;
		}

		/// <summary>
		/// Get a float variable by string.
		/// </summary>
		/// <param name="obj">obj that contains the variable</param>
		/// <param name="field">variable name</param>
		/// <returns>float variable value</returns>
		private float GetFloatValue(object obj, string field) {
			// The unboxing cast works only when the value is a float. A missing property, null, or
			// any other type yields 0, the last through the swallowed exception.
			float value = 0;
			try {
				System.Reflection.PropertyInfo property = obj.GetType().GetProperty(field);
				if (property != null) {
					if (property.GetValue(obj, null) != null) {
						value = (float)property.GetValue(obj, null);
					}
				}
			}
			catch (Exception ex) { }
			return value;
		}

		private string GetStringValue(object obj, string field) {
			// A missing property or null value gives an empty string, which SubmitTimeEntryCard
			// treats as no punch type.
			string value = "";
			try {
				System.Reflection.PropertyInfo property = obj.GetType().GetProperty(field);
				if (property != null) {
					if (property.GetValue(obj, null) != null) {
						value = property.GetValue(obj, null).ToString();
					}
				}
			} catch (Exception ex) { }
			return value;
		}
	}
}
