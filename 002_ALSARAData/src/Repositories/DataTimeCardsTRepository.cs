/*
 * Time-card repository that extends the generic repository with duplicate suppression, work-order
 * replacement, field cleanup and period-filtered sync reads. Add skips a card whose EmployeeID and
 * MobileID pair already exists. For "WO" punches, Add first marks the same job's existing WO cards
 * for deletion. NullifyBlankEntries and FindLevelMatches rewrite a card's fields in place;
 * FindLevelMatches resolves free text against the level tables through LevelMatches.
 * GetSyncTimeCards depends on SetTimeCardFilters having been called earlier on the same instance,
 * because the filters are kept in a field.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;
using ALSARA.Data.Contracts;
using ALSARA.Data.Contracts.Repositories;
using ALSARA.Data.Helpers;
using ALSARA.Data.Models;
using ALSARA.ORM;
using Newtonsoft.Json.Linq;

namespace ALSARA.Data.Repositories
{
    public class DataTimeCardsTRepository : Repository<Data_TimeCards_T>, IDataTimeCardsTRepository
    {
        #region web defaults

        /// <summary>
        /// Set by SetTimeCardFilters on this instance, for its own later GetSyncTimeCards.
        /// </summary>
        private TimeCardFilters _filters;

        #endregion

        public DataTimeCardsTRepository(RequirementHelpers requirement) : base(requirement)
        {
        }

        public IEnumerable<Data_TimeCards_T> GetFilteredTimeCards(TimeCardFilters filters)
        {
            // The database query uses a window widened by two days on each side. For example, a
            // period of the 10th to the 16th fetches the 8th to the 18th, and the exact period
            // test then runs on PunchTimestamp.
            var begin = filters.PeriodBegin.Date.AddDays(-2);
            var end = filters.PeriodEnd.Date.AddDays(2);

            // A card is fetched if DateIn or DateOut is on or after begin, and DateIn or DateOut
            // is on or before end, so a card with neither date is never returned. Each ToList runs
            // the work so far, which means the PunchTimestamp date test and the employee test run
            // in memory. An empty EmployeeIds list keeps every employee.
            return DbContext.Data_TimeCards_T
                .Where(x =>((x.DateIn.HasValue && x.DateIn >= begin) || (x.DateOut.HasValue && x.DateOut >= begin)) &&
                                                ((x.DateIn.HasValue && x.DateIn <= end) || (x.DateOut.HasValue && x.DateOut <= end))).ToList()
                                                .Where(x=> x.PunchTimestamp.Date >= filters.PeriodBegin.Date && x.PunchTimestamp.Date <= filters.PeriodEnd.Date).ToList()
                                                .Where(x => filters.EmployeeIds.Contains(x.EmployeeID) || filters.EmployeeIds.Count == 0).ToList();
        }
        public override void Add(Data_TimeCards_T entity, string key, string token)
        {
            // Uses the same test as IsAlreadySubmitted. A resubmitted card returns before any log
            // entry or key/token check, and the caller is given no sign that it was dropped.
            if (DbContext.Data_TimeCards_T.Any(x => x.EmployeeID == entity.EmployeeID&& x.MobileID == entity.MobileID))
            {
                return;
            }
            // Every existing WO card on the same Job, for any employee, is marked deleted through
            // this repository's Delete. Once the context is saved, only the new card remains for
            // that job. If authentication fails, GetAll returns nothing and base.Add also does
            // nothing.
            if (entity.PunchType == "WO")
            {
                var existingWorkOrderCards = this.GetAll(key, token).Where(x => x.Job == entity.Job && x.PunchType == "WO");
                foreach (var t in existingWorkOrderCards)
                {
                    this.Delete(t, key, token);
                }
            }
            base.Add(entity, key, token);
        }

        #region interface additions

        /// <summary>
        /// Counts every time-card row with no key or token check.
        /// </summary>
        public int GetCount()
        {
            return DbContext.Data_TimeCards_T.Count();
        }

        public IEnumerable<Data_TimeCards_T> GetWorkOrderTimeCards(string key, string token)
        {
            if (SecurityHelper.Authenticate(key, token))
            {
                Data_Employee_T employee = SecurityTokenHelpers.GetTokenEmployee(token);
                if (employee != null)
                {
                    // Work-order cards are selected by the employee tied to the token. A token
                    // without an employee, or a failed check, yields an empty list.
                    return FiltersHelpers.FilterWorkOrderTimeCards(employee.EmployeeID);
                }
            }
            return new List<Data_TimeCards_T>().AsQueryable();
        }

        public bool IsAlreadySubmitted(Data_TimeCards_T tc)
        {
            if (DbContext.Data_TimeCards_T.Any(x => x.EmployeeID == tc.EmployeeID && x.MobileID == tc.MobileID))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Turns empty strings into null for exactly these eleven fields; whitespace-only text and
        /// all other fields stay as they are.
        /// </summary>
        public void NullifyBlankEntries(Data_TimeCards_T tc)
        {
            if (tc.Department == "")
                tc.Department = null;
            if (tc.Job == "")
                tc.Job = null;
            if (tc.Phase == "")
                tc.Phase = null;
            if (tc.CostCode == "")
                tc.CostCode = null;
            if (tc.Level7 == "")
                tc.Level7 = null;
            if (tc.Level8 == "")
                tc.Level8 = null;
            if (tc.Level9 == "")
                tc.Level9 = null;
            if (tc.TCOther1 == "")
                tc.TCOther1 = null;
            if (tc.TCOther2 == "")
                tc.TCOther2 = null;
            if (tc.TCOther5 == "")
                tc.TCOther5 = null;
            if (tc.TCOther6 == "")
                tc.TCOther6 = null;
        }

        /// <summary>
        /// Each of the five fields is replaced with LevelMatches' result, so a null or empty value
        /// comes back as an empty string.
        /// </summary>
        public void FindLevelMatches(Data_TimeCards_T tc)
        {
            tc.EmployeeID = LevelMatches<Data_Employee_T>(tc.EmployeeID, "EmployeeID");
            tc.Department = LevelMatches<Data_Department_T>(tc.Department, "DepartmentCode");
            tc.Job = LevelMatches<Data_Job_T>(tc.Job, "JobCode");
            tc.Phase = LevelMatches<Data_Phase_T>(tc.Phase, "PhaseCode");
            tc.CostCode =LevelMatches<ALSARA.ORM.Data_CostCode_T>(tc.CostCode, "CostCode");
        }

        /// <summary>
        /// Tries several steps in order and returns at the first that succeeds. First, the exact
        /// text is matched in the given column of the table named after T. Next, text containing
        /// "{" is read as JSON. Then the part before " - " is tried. For employees only, a "Last,
        /// First" name is tried. Finally, the text is cut at "--".
        /// </summary>
        private string LevelMatches<T>(string txt, string field) where T : class
        {
            if (string.IsNullOrEmpty(txt))
                return "";
            var type = typeof(T);
            // The table and column names come from the type name and the caller's field argument;
            // only the text is passed as a parameter.
            var query = "SELECT * FROM " + type.Name + " WHERE " + field + " = @value";
            if (DbContext.Set<T>().SqlQuery(query, ValueParameter(txt)).ToList().Any())
                return txt;
            // The JSON result is returned without being checked against the table.
            if (txt.Contains("{"))
                return TryToParseTextFieldFromApparentJsonData(txt);
            // For example, "J100 - Warehouse" looks up "J100". If that code is absent, control
            // falls through to the "--" step with the full text.
            if (txt.IndexOf(" - ") >= 0)
            {
                var s = txt.Substring(0, txt.IndexOf(" - "));
                query = "SELECT * FROM " + type.Name + " WHERE " + field + " = @value";
                if (DbContext.Set<T>().SqlQuery(query, ValueParameter(s)).ToList().Any())
                    return s;
            }
            else if (typeof (Data_Employee_T) == type && txt.IndexOf(",") >= 0)
            {
                // Example: "Smith, John" becomes "Smith,John", giving last name "Smith" and first
                // name "John". A matching employee's ID is returned; otherwise the original text
                // continues to the next step.
                var name = txt.Replace(" ", "");
                var lastName = name.Substring(0, name.IndexOf(","));
                var firstName = name.Replace(lastName + ",", "");
                var emp = DbContext.Data_Employee_T.FirstOrDefault(x => x.LastName == lastName && x.FirstName == firstName);
                if (emp != null) return emp.EmployeeID;
            }
            // The cut is made on the trimmed text, so " 55--note" becomes "55"; this result is not
            // checked against the table.
            if (txt.Contains("--"))
                txt = txt.Trim().Substring(0, txt.Trim().IndexOf("--"));
            return txt;
        }

        /// <summary>
        /// The @value parameter of LevelMatches' queries, made by the context's own provider.
        /// </summary>
        private DbParameter ValueParameter(string value)
        {
            // The command serves only to create a parameter and is never executed.
            var parameter = DbContext.Database.Connection.CreateCommand().CreateParameter();
            parameter.ParameterName = "@value";
            parameter.Value = value;
            return parameter;
        }

        /// <summary>
        /// Returns the JSON's Text value, so {"Text":"J100"} gives "J100". Input that fails to
        /// parse as an object, or that has no Text property, comes back unchanged.
        /// </summary>
        private string TryToParseTextFieldFromApparentJsonData(string json)
        {
            try
            {
                var j = JObject.Parse(json);
                if (j != null && j["Text"] != null)
                    return j["Text"].ToString();
            }
            catch
            {
                return json;
            }
            return json;
        }

        public IEnumerable<Data_TimeCards_T> GetSyncTimeCards(string key, string token)
        {
            // Returns nothing until SetTimeCardFilters has been called on this instance.
            if (_filters != null && SecurityHelper.Authenticate(key, token))
            {
                return GetFilteredTimeCards(_filters);
            }
            return new List<Data_TimeCards_T>().AsQueryable();
        }

        public void SetTimeCardFilters(TimeCardFilters filters)
        {
            // Replaces any earlier filters; passing null makes GetSyncTimeCards return an empty
            // result again.
            _filters = filters;
        }

        #endregion
    }
}
