/*
 * Carries the inputs for premium policy processing as public fields. These are the pay period
 * bounds, last process date and mode flags; the logger, custom code and database context; and
 * preloaded policies, minimum-hour rules, employees, schedules, time cards, totals and jobs. The
 * company row and the progress and save callbacks complete the set.
 */
using System;
using System.Collections.Generic;
using ALSARA.Data.Contracts.Helpers;
using ALSARA.ORM.Contracts;
using ALSARA.ORM;


namespace ALSARA.Processes
{
    public class PremiumPolicyRequirements
    {
        public bool SkipExportedPunches;
        public DateTime PeriodStartDate;
        public DateTime PeriodEndDate;
        public ILogger Logger;
        public string CustomCode;
        public IDMDBContext ALSARAContext;
        public IEnumerable<Data_PremiumPolicy_T> PremiumPolicies;
        public IEnumerable<Data_PremiumPolicyMinHours_T> PremiumPoliciesMinHours;
        public IEnumerable<Data_Employee_T> Employees;
        public IEnumerable<Data_Schedule_T> Schedules;
        public IEnumerable<Data_TimeCards_T> TimeCards;
        public IEnumerable<CalculatedTotals_T> CalculatedTotals;
        public IEnumerable<Data_Job_T> Jobs;
        public Company_T Company;
        public DateTime LastProcessDate;
        public bool IsJobDailyPremiumPolicy;
        public bool IsCostCodePremiumPolicy;
        public Action<string, int, int> Progress;
        public Action SaveChanges;
    }
}
