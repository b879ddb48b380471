/*
 * Bundles everything a rounding run needs: period bounds, behavior flags, the company and its data
 * collections, and the logger, progress and save callbacks.
 */
namespace ALSARA.Processes
{
    using ALSARA.Data.Contracts.Helpers;
    using ALSARA.ORM;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Plain field holder with no validation, so unset references stay null and unset dates stay
    /// DateTime.MinValue.
    /// </summary>
    public class RoundingRequirements
    {
        public bool IsAllowBypassRedoAllRounding;

        public bool IsSkipExportedPunches;

        public DateTime PeriodStartDate;

        public DateTime PeriodEndDate;

        public ILogger Logger;

        public string CustomCode;

        public Action<string, int, int> Progress;

        public Action SaveChanges;

        public Company_T Company;

        public IEnumerable<Data_PremiumPolicy_T> PremiumPolicies;

        public IEnumerable<Data_Employee_T> Employees;

        public IEnumerable<Data_TimeCards_T> TimeCards;

        public IEnumerable<Data_Schedule_T> Schedules;

        public IEnumerable<Data_Department_T> Departments;

        public IEntityTools EntityTools;
    }
}
