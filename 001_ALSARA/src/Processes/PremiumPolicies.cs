/*
 * Reclassifies each employee's calculated time totals for a payroll period into regular, overtime
 * and double time under the configured premium rules, then prices them at the employee's pay and
 * bill rates. ApplyPremiumPolicies drives everything: it widens the period to whole payroll weeks,
 * filters the totals, applies cost-code and Level7 markers, and runs the job daily rules. Then,
 * for each policy and employee, it runs the minimum, daily, weekly, Saturday, Sunday, consecutive
 * and rounding rules before computing pay. Every helper mutates the same CalculatedTotals_T
 * objects in place, so call order decides the final split. Some paths also edit time cards or add
 * rows through the data context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ALSARA.Data.Contracts.Helpers;
using ALSARA.Helpers;
using ALSARA.ORM;
using ALSARA.ORM.Contracts;

namespace ALSARA.Processes
{
    public class PremiumPolicies
    {
        /// <summary>
        /// Data context used to read time cards for the consecutive-day lookback, and to add,
        /// remove and save time card and total rows in the minimum-time and punch-splitting paths.
        /// </summary>
        private readonly IDMDBContext _context;
        private readonly ILogger _logger;
        /// <summary>
        /// The constructor materializes policies, minimum-hour rows, schedules and employees with
        /// ToList. The totals, time cards and jobs below are kept as the sequences passed in.
        /// </summary>
        private readonly List<Data_PremiumPolicy_T> _premiumPolicies;
        /// <summary>
        /// Cost code rows, loaded from the context only inside one custom-code branch of
        /// ApplyPremiumPolicies. IsCommercialByPassPremiumPolicy reads this list and needs that
        /// load to have happened first.
        /// </summary>
        private List<Data_CostCode_T> _costCodes;
        private readonly List<Data_PremiumPolicyMinHours_T> _premiumPolicyMin;
        private readonly List<Data_Schedule_T> _schedules;
        private readonly List<Data_Employee_T> _employees;
        private readonly PremiumPolicyRequirements _requirements;
        private IEnumerable<Data_TimeCards_T> _timeCards;
        private IEnumerable<CalculatedTotals_T> _calculatedTotals;
        private readonly IEnumerable<Data_Job_T> _jobs;

        private readonly Company_T _company;

        /// <summary>
        /// The job daily flag both runs JobDailyPolicy and stops the per-employee pass from folding
        /// earlier OT/DT back into regular time. The cost-code flag enables the cost-code
        /// reclassification pass.
        /// </summary>
        private readonly bool _isJobDailyPremiumPolicy;
        private readonly bool _isCostCodePremiumPolicy;

        /// <summary>
        /// Everything comes from one PremiumPolicyRequirements object, and _requirements is kept.
        /// The period dates, custom code, progress callback and skip-exported setting are therefore
        /// read from it at run time rather than copied here.
        /// </summary>
        public PremiumPolicies(PremiumPolicyRequirements requirements)
        {
            _context = requirements.ALSARAContext;
            _logger = requirements.Logger;
            _requirements = requirements;
            _premiumPolicies = requirements.PremiumPolicies.ToList();
            _premiumPolicyMin = requirements.PremiumPoliciesMinHours.ToList();
            _schedules = requirements.Schedules.ToList();
            _employees = requirements.Employees.ToList();
            _calculatedTotals = requirements.CalculatedTotals;
            _timeCards = requirements.TimeCards;
            _jobs = requirements.Jobs;
            _company = requirements.Company;
            _isJobDailyPremiumPolicy = requirements.IsJobDailyPremiumPolicy;
            _isCostCodePremiumPolicy = requirements.IsCostCodePremiumPolicy;
        }

        /// <summary>
        /// Returns true only when every step reports success. Steps are combined with &amp;= or a
        /// non-short-circuit &amp;, so a failing step marks the run false without stopping later
        /// ones. Exceptions are caught per employee and once around the whole run.
        /// </summary>
        public bool ApplyPremiumPolicies()
        {
            bool success = true;

            try
            {
                _logger.WriteToLog("Premium Policy Begun.");

                // get period dates
                var stdate = _requirements.PeriodStartDate;
                // The requested dates are widened to whole payroll weeks, and a null
                // PayrollStartDay means the week starts on Sunday (0). Example: with payroll
                // starting Monday, a requested start on Wednesday moves stdate back two days to
                // Monday.
                var enddate = _requirements.PeriodEndDate;

                // get payroll period represented by start and end date
                while ((int) stdate.DayOfWeek != (_company.PayrollStartDay ?? 0))
                    stdate = stdate.AddDays(-1);
                // The end moves forward to the weekday six days after stdate, the last day of a
                // payroll week. Example: stdate Monday and end Thursday moves the end to Sunday,
                // and periodDays is then the inclusive day count, 7 for one week. Both dates keep
                // their original time of day.
                while (enddate.DayOfWeek != stdate.AddDays(6).DayOfWeek)
                    enddate = enddate.AddDays(1);

                // get number of payroll period days
                int periodDays = (enddate - stdate).Days + 1;

                // calculate premiums
                var valuesToBeCalculated =
                    _calculatedTotals.Where(calc => calc.EmployeeID != null)
                        .Where(calc => (_requirements.SkipExportedPunches && !calc.IsExported) || !_requirements.SkipExportedPunches)
                        .Where(calc => calc.Timestamp >= stdate && calc.Timestamp <= enddate)
                        .ToList();

                // valuesToBeCalculated holds totals that have an employee, fall in the widened
                // period, and are not exported when SkipExportedPunches is set. Every later step
                // works on these same objects, so changes made by one step are seen by the next.
                var progressCount = 0;
                var progress = valuesToBeCalculated.Count;

                // The cost-code pass runs before the Level7 pass, and both run before any policy
                // rule. Totals marked by cost code or Level7 therefore already have their regular
                // time moved when the later rules run.
                if (_isCostCodePremiumPolicy)
                {
                    foreach (var total in valuesToBeCalculated)
                    {
                        _requirements.Progress("Applying Cost Code Policy", progressCount++, progress);
                        success &= CalcCostCodePremiumPolicy(total);
                    }
                }

                // Aggregate with & rather than && makes Level7PremiumPolicy run on every total
                // even after an earlier one failed.
                success = valuesToBeCalculated.Aggregate(success, (current, total) => current & Level7PremiumPolicy(total));

                // With no policies, the job daily rules and all per-employee rules are skipped,
                // but the two-decimal rounding below still runs on the filtered totals.
                if ((_premiumPolicies == null) || (_premiumPolicies.Count == 0))
                {
                    _logger.WriteToLog("No Premium policies to caluclate.");
                }
                else
                {
                    // Job daily rules run once, before the policy loop. Because the same flag
                    // disables the fold-back further down, the OT/DT split made here survives into
                    // the per-policy rules.
                    if (_isJobDailyPremiumPolicy)
                        success &= JobDailyPolicy();

                    var counter = 0;

                    foreach (var policy in _premiumPolicies)
                    {
                        // For one custom code value, minimum time is processed on every pass of
                        // the policy loop. It runs against a fresh list of the period's time cards
                        // and with all policies, not only the current one.
                        if (_requirements.CustomCode.ToUpper() == "ROBINS")
                        {
                            var timecards =
                                _timeCards.Where(tc => (_requirements.SkipExportedPunches && !tc.IsExported) || !_requirements.SkipExportedPunches)
                                    .Where(tc => tc.TimeStamp >= stdate && tc.TimeStamp <= enddate).ToList();
                            ProcessMinimumTime(timecards, valuesToBeCalculated, _employees, _premiumPolicies);
                        }

                        var policy1 = policy;
                        // Employees assigned to this policy through PremiumPolicyID. Employees
                        // with no totals in the period are skipped by the loop below.
                        var employees = _employees.Where(x => x.PremiumPolicyID == policy1.PremiumPolicyID).ToList();

                        // The progress total is the policy count times this policy's employee
                        // count; 2 policies and 3 employees give 6. The counter keeps counting
                        // across policies, so the current value is clamped to never exceed the
                        // total.
                        var total = _premiumPolicies.Count * employees.Count;

                        // only calculate premiums for employees who worked in the period
                        foreach (var emp in employees.Where(e => valuesToBeCalculated.Any(x => x.EmployeeID == e.EmployeeID)))
                        {
                            // add counter to progress
                            var current = counter++;
                            current = current > total ? total : current;

                            // progress bar
                            _requirements.Progress("Applying Premium Policies", current, total);

                            try
                            {
                                // Employees whose schedule has RoundToHours set are skipped
                                // entirely. Employees with no matching schedule are processed.
                                var sched = _schedules.FirstOrDefault(x => x.ScheduleID == emp.ScheduleID);
                                if ((sched == null) || (sched.RoundToHours == false))
                                {
                                    var employ = emp;
                                    // tots holds this employee's dated totals, ordered by
                                    // timestamp. It leaves out totals whose cost-code description
                                    // equals one of the three premium descriptions and totals
                                    // carrying a Level7 marker. It feeds the minimum, Saturday,
                                    // Sunday and consecutive rules and the pay calculation.
                                    var tots = valuesToBeCalculated.Where(calc => calc.EmployeeID == employ.EmployeeID)
                                        .Where(calc => calc.DateIn != null)
                                        .Where(calc => calc.CostCodeDesc == null || calc.CostCodeDesc != "Regular_Time")
                                        .Where(calc => calc.CostCodeDesc == null || calc.CostCodeDesc != "Over_Time")
                                        .Where(calc => calc.CostCodeDesc == null || calc.CostCodeDesc != "Double_Time")
                                        .Where(calc => !HasLevel7PremiumPolicy(calc)) // Added so other weekly premiums won't apply on Level 7 rate changes
                                        .OrderBy(calc => calc.Timestamp)
                                        .ToList();

                                    // An employee with no qualifying totals gets no policy rules,
                                    // no rounding policy and no pay calculation on this pass.
                                    if (tots.Count() != 0)
                                    {
                                        // premiumTots comes from the same query but is a separate
                                        // list over the same objects. Custom branches can narrow
                                        // it for the daily and weekly rules without narrowing
                                        // tots.
                                        var premiumTots = valuesToBeCalculated.Where(calc => calc.EmployeeID == employ.EmployeeID)
                                            .Where(calc => calc.DateIn != null)
                                            .Where(calc => calc.CostCodeDesc == null || calc.CostCodeDesc != "Regular_Time")
                                            .Where(calc => calc.CostCodeDesc == null || calc.CostCodeDesc != "Over_Time")
                                            .Where(calc => calc.CostCodeDesc == null || calc.CostCodeDesc != "Double_Time")
                                            .Where(calc => !HasLevel7PremiumPolicy(calc)) // Added so other weekly premiums won't apply on Level 7 rate changes
                                            .OrderBy(calc => calc.Timestamp)
                                            .ToList();

                                        // Any earlier OT/DT split is folded back into regular
                                        // time, except the split the job daily rules just made.
                                        // Each pass then starts from TotalTime and is not
                                        // counted twice.
                                        foreach (var tot in premiumTots.Where(x => !_isJobDailyPremiumPolicy && (x.OverTime > 0 || x.DoubleTime > 0)).ToList())
                                        {
                                            // A null TotalTime resets regular time to zero.
                                            tot.RegularTime = tot.TotalTime ?? 0;
                                            tot.OverTime = 0;
                                            tot.DoubleTime = 0;
                                        }

                                        // For one custom code value, cost codes are reloaded from
                                        // the context for each employee. Totals whose cost code
                                        // row has CCOther2 equal to "F" are removed from
                                        // premiumTots only, so the daily and weekly rules skip
                                        // them while tots still includes them.
                                        if (_requirements.CustomCode.ToUpper() == "COMMERCIAL")
                                        {
                                            _costCodes = _requirements.ALSARAContext.Data_CostCode_T.ToList();
                                            premiumTots = premiumTots.Where(x => !IsCommercialByPassPremiumPolicy(x)).ToList();
                                        }

                                        // For another custom code value, both lists are replaced
                                        // by this employee's dated totals outside the SHOP and TT
                                        // phases whose OverTime equals zero. A null OverTime fails
                                        // that test, and the cost-code description and Level7
                                        // filters above are not reapplied.
                                        if (_requirements.CustomCode.ToUpper() == "C3")
                                        {
                                            var customTots = valuesToBeCalculated.Where(calc => calc.EmployeeID == employ.EmployeeID)
                                                .Where(calc => calc.DateIn != null)
                                                .Where(calc => calc.Phase != "TT" && calc.Phase != "SHOP")
                                                .Where(calc => calc.OverTime == 0)
                                                .OrderBy(calc => calc.Timestamp);

                                            tots = customTots.ToList();
                                            premiumTots = customTots.ToList();
                                        }

                                        // Minimum runs first because it adds time to TotalTime and
                                        // RegularTime that the daily and weekly rules then count.
                                        // Daily runs before weekly so that
                                        // CountDailyPremiumTowardWeekly can include the daily OT
                                        // and DT.
                                        if (policy.MinimumPolicy)
                                            success &= MinimumPolicy(policy, emp, tots);

                                        if (policy.DailyPolicy)
                                            success &= DailyPolicy(policy, emp, premiumTots);

                                        if (policy.WeeklyPolicy)
                                        {
                                            // start at beginning of period
                                            var dtStart = stdate;
                                            while ((int) dtStart.DayOfWeek != (_company.PayrollStartDay ?? 0)) dtStart = dtStart.AddDays(-1);

                                            // dtStart begins at stdate, which is already on the
                                            // payroll start day, so the loop above leaves it
                                            // unchanged. A span over 7 days means several weeks,
                                            // and each week k covers [dtStart + 7k, dtStart + 7k +
                                            // 7) with its own weekly threshold. Example: a 14-day
                                            // period runs k = 0 and 1, and a week with no totals
                                            // is skipped.
                                            var tsspan = (enddate - dtStart);

                                            if (tsspan.Days > 7)
                                            {
                                                for (int k = 0; k < periodDays / 7; k++)
                                                {
                                                    DateTime subStart = dtStart.AddDays(k * 7);
                                                    var subEnd = subStart.AddDays(7);

                                                    var tot = premiumTots.Where(q => q.Timestamp >= subStart && q.Timestamp < subEnd).ToList();
                                                    if (tot.Any())
                                                        success &= WeeklyPolicy(policy, emp, tot, subStart, subEnd);
                                                }
                                            }
                                            else
                                            {
                                                // A single week runs once over the whole period;
                                                // with periodDays 7, the end is dtStart plus seven
                                                // days.
                                                success &= WeeklyPolicy(policy, emp, premiumTots, dtStart, dtStart.AddDays(periodDays));
                                            }
                                        }

                                        // Saturday, Sunday and consecutive rules take tots, not
                                        // premiumTots, so they still see totals that the custom
                                        // branches removed from the daily and weekly rules. They
                                        // run after weekly, so their assignments can overwrite its
                                        // split.
                                        if (policy.SaturdayPolicy)
                                            success &= SaturdayPolicy(policy, emp, tots);

                                        if (policy.SundayPolicy)
                                            success &= SundayPolicy(policy, emp, tots);

                                        if (policy.ConsecutivePolicy)
                                            success &= ConsecutivePolicy(policy, tots);


                                        //Deal with Rounding
                                        var polMinHours = policy;
                                        // Rounding runs only for policies with minimum-hour rows.
                                        // It receives all filtered totals and the period's time
                                        // cards, and RoundingPolicy narrows the totals to this
                                        // employee itself.
                                        var minHours = _premiumPolicyMin.Where(x => x.PremiumPolicyID == polMinHours.PremiumPolicyID).ToList();
                                        if (minHours.Any())
                                        {
                                            var etimes = _timeCards.Where(tc => (_requirements.SkipExportedPunches && !tc.IsExported) || !_requirements.SkipExportedPunches)
                                                .Where(tc => tc.TimeStamp >= stdate && tc.TimeStamp <= enddate).ToList();
                                            success &= RoundingPolicy(policy, emp, valuesToBeCalculated, etimes, minHours);
                                        }

                                        //method for calculating amounts to be billed and paid are here
                                        success &= CalculateTotalPay(tots, emp);

                                        // Pay was computed just above from tots after every rule
                                        // ran. StandardizeTime is then called on each premiumTots
                                        // entry, which is a different list when a custom branch
                                        // narrowed it.
                                        foreach (var t in premiumTots.ToList())
                                        {
                                            t.StandardizeTime();
                                        }
                                    }
                                }
                            }

                            catch (Exception ex)
                            {
                                // A failure for one employee is logged and marks the run false,
                                // but the loop moves on to the next employee and policy.
                                _logger.WriteToLog("Error calculating premiums for " + emp.EmployeeID + ".", ex);
                                success = false;
                            }
                        }
                    }
                }


                // Two-decimal rounding covers every filtered total, whether or not any policy ran,
                // and leaves null and zero values as they are. Example: 1.6666 hours becomes 1.67.
                _logger.WriteToLog("Rounding Time Values to 2 Decimal Places.");
                foreach (CalculatedTotals_T t in valuesToBeCalculated)
                {
                    if (t.RegularTime != null && Math.Abs((float) t.RegularTime) > 0)
                        t.RegularTime = (float)Math.Round((float)t.RegularTime, 2);

                    if (t.OverTime != null && Math.Abs((float)t.OverTime) > 0)
                        t.OverTime = (float)Math.Round((float)t.OverTime, 2);

                    if (t.DoubleTime != null && Math.Abs((float)t.DoubleTime) > 0)
                        t.DoubleTime = (float)Math.Round((float)t.DoubleTime, 2);
                }
            }
            catch (Exception exc)
            {
                _logger.WriteToLog("Error applying premium policies.", exc);
                success = false;
            }
            _logger.WriteToLog("Premium Policy Completed.");

            // The punch split runs after the completion log line and outside the try block, and
            // its return value is not folded into success. It works on all totals, not only the
            // filtered ones.
            if (_requirements.CustomCode.ToUpper() == "PRIDERIO") //Split Out the Prem Pnches so we can calcuate Prem Code Premium
                SplitPremiumTimePunches();

            return (success);
        }

        /// <summary>
        /// True only when the total has a cost code, a row with that code exists in _costCodes, and
        /// that row's CCOther2 is exactly "F". A missing row yields an empty string and false.
        /// </summary>
        private bool IsCommercialByPassPremiumPolicy(CalculatedTotals_T c)
        {
            if (string.IsNullOrEmpty(c.CostCode)) return false;
            var cc = _costCodes.FirstOrDefault(x => x.CostCode == c.CostCode);
            return !string.IsNullOrEmpty(cc == null ? "" : cc.CCOther2) && cc.CCOther2 == "F";
        }

        /// <summary>
        /// Rounds to two decimals through the double overload of Math.Round, which rounds midpoints
        /// to even by default.
        /// </summary>
        private float Round(float n)
        {
            return (float) Math.Round(n, 2);
        }

        /// <summary>
        /// Splits weekly overtime between production totals (cost code "1") and all others in
        /// proportion to their hours. Example: a threshold of 40 with 30 production and 20 other
        /// hours gives 50 overall, a 0.6 share and 10 overtime hours, 6 on production and 4 on the
        /// rest. DistributeOT spreads each part over the matching totals, repeated up to ten times
        /// until both parts match within 0.01.
        /// </summary>
        private void TorvalioCustomOverTime(Data_PremiumPolicy_T policy, IEnumerable<CalculatedTotals_T> totals, float otThreshold)
        {
            // A total counts when it has positive TotalTime, or is an "H" punch with positive
            // OtherHours. Each counted total contributes its TotalTime plus its OtherHours.
            var filteredTotals = totals.Where(x => (x.TotalTime ?? 0) > 0 || (x.PunchType == "H" && (x.OtherHours ?? 0) > 0));

            // 1. Calculate total employee hours to verify if the threshold was surpassed.
            var totalHoursInMinutes = filteredTotals.Sum(x => (x.TotalTime ?? 0) + (x.OtherHours ?? 0)) * 60;

            // At or below the threshold nothing changes. Example: exactly 40 hours against a
            // 40-hour threshold returns here.
            if (totalHoursInMinutes <= otThreshold * 60)
                return;

            // 2. Calculate non-production and production hours

            // Non Production
            var nonProductionHours = Round(filteredTotals.Where(x => x.CostCode != "1")
                .Sum(x => (x.TotalTime ?? 0) + (x.OtherHours ?? 0)));

            // Production
            var productionHours = Round(filteredTotals.Where(x => x.CostCode == "1")
                .Sum(x => (x.TotalTime ?? 0) + (x.OtherHours ?? 0)));

            var overallHours = nonProductionHours + productionHours;

            // Guards the division that follows. The production share is then rounded to two
            // decimals and clamped at zero.
            if (overallHours == 0)
                return;

            // share of the overtime that is placed on production hours
            var productionAdjustmentValue = Round(productionHours/overallHours);

            if (productionAdjustmentValue < 0)
                productionAdjustmentValue = 0;

            // Overtime is measured from the rounded overall hours, not from the minute total used
            // in the check above. The production part uses the rounded share, so a share of 0.6667
            // becomes 0.67.
            var overtimeHours = overallHours - otThreshold;
            if (overtimeHours < 0)
                overtimeHours = 0;

            var productionOvertimeHours = overtimeHours*productionAdjustmentValue;
            var nonProductionOvertimeHours = overtimeHours - productionOvertimeHours;

            /* the overtime is distributed repeatedly until the overtime placed on production and non production
             * cost codes matches the calculated amounts, or the maximum number of iterations is reached.
             */
            var productionDiff = Round(productionOvertimeHours);
            var nonProductionDiff = Round(nonProductionOvertimeHours);
            var minimumDiff = 0.01;
            const int maximumIterations = 10;
            // Each pass distributes the remaining difference, then recomputes it from all overtime
            // now on the totals in each group. A pass can therefore move overtime back when a part
            // overshoots and its difference turns negative.
            for (var i = 0; i < maximumIterations; i++)
            {
                if ((Math.Abs(nonProductionDiff) < minimumDiff) &&
                    (Math.Abs(productionDiff) < minimumDiff))
                    break;

                if (Math.Abs(nonProductionDiff) > minimumDiff)
                    DistributeOT(totals.Where(x => x.CostCode != "1" && (x.TotalTime ?? 0) > 0), nonProductionDiff, nonProductionHours);

                if (Math.Abs(productionDiff) > minimumDiff)
                    DistributeOT(totals.Where(x => x.CostCode == "1" && (x.TotalTime ?? 0) > 0), productionDiff, productionHours);

                float tempNonProductionTime = totals.Where(x => x.CostCode != "1").Sum(x => x.OverTime ?? 0);
                float tempProductionTime = totals.Where(x => x.CostCode == "1").Sum(x => x.OverTime ?? 0);

                productionDiff = Round(productionOvertimeHours - tempProductionTime);
                nonProductionDiff = Round(nonProductionOvertimeHours - tempNonProductionTime);
            }
        }
        
        /// <summary>
        /// Spreads ot over the totals in proportion to each total's TotalTime over hourTotal, with
        /// each share rounded to two decimals. Example: ot 4 with hourTotal 20 gives a 5-hour total
        /// a 1.0 share. A negative ot moves overtime back into regular time. The totals argument is
        /// a deferred query, so it is re-evaluated at each use here.
        /// </summary>
        private void DistributeOT(IEnumerable<CalculatedTotals_T> totals, float ot, float hourTotal)
        {
            var leftOver = 0.0f;
            foreach (var total in totals)
            {
                var totalTotalTime = total.TotalTime ?? 0;
                var otInterval = Round(ot*(totalTotalTime/hourTotal)) + leftOver;

                // A share moves only when regular time is at least the share. A skipped total does
                // not clear leftOver, so the carry passes on to the next total.
                if (!(total.RegularTime < otInterval))
                {
                    total.OverTime = total.OverTime + otInterval;
                    total.RegularTime = total.RegularTime - otInterval;
                    leftOver = 0.0f; // reset leftover, so overtime is not applied twice

                    // Overtime stops at zero; what could not be taken here is taken from the
                    // next total.
                    if ((total.OverTime ?? 0) < 0)
                    {
                        // Example: a share of -1.5 on a total holding 1.0 overtime leaves -0.5.
                        // Overtime is put back to 0, the total's regular time nets only the 1.0 it
                        // really had, and leftOver = -0.5 is added to the next total's share.
                        var difference = (0.0f - (float) total.OverTime);
                        total.OverTime = total.OverTime + difference;
                        total.RegularTime = total.RegularTime - difference;
                        leftOver = -difference;
                    }
                }
            }

            // This check compares ot with all overtime now on these totals, including any held
            // before this call. The rounding remainder goes to the last total whose regular time
            // exceeds it.
            var diff = ot - Round(totals.Sum(x => x.OverTime ?? 0));
            if (Math.Abs(diff) > 0.0f)
            {
                var tec = totals.LastOrDefault(x => x.RegularTime > diff);

                if (tec != null)
                {
                    tec.OverTime = tec.OverTime + diff;
                    tec.RegularTime = tec.RegularTime - diff;
                }
            }            
        }

        /// <summary>
        /// Overtime is applied first so that double time can then be taken from overtime, including
        /// what was just created.
        /// </summary>
        private void ApplyOverTimeAndDoubleTimeMinutesToTotals(IEnumerable<CalculatedTotals_T> totals, float otMinutes,
            float dtMinutes)
        {
            ApplyOverTimeMinutesToTotals(totals, otMinutes);
            ApplyDoubleTimeMinutesToTotals(totals, dtMinutes);
        }

        private void ApplyOverTimeAndDoubleTimeHoursToTotals(IEnumerable<CalculatedTotals_T> totals, float otHours,
            float dtHours)
        {
            ApplyOverTimeHoursToTotals(totals, otHours);
            ApplyDoubleTimeHoursToTotals(totals, dtHours);
        }

        /// <summary>
        /// Minutes become hours rounded to two decimals; for example, 90 minutes becomes 1.5 hours.
        /// </summary>
        private void ApplyOverTimeMinutesToTotals(IEnumerable<CalculatedTotals_T> totals, float otMinutes)
        {
            var otHours = (float) Math.Round(otMinutes/60.0f, 2);
            ApplyOverTimeHoursToTotals(totals, otHours);
        }

        /// <summary>
        /// Moves regular time into overtime on work-hour totals, newest timestamp first, until
        /// otHours have moved; each total gives at most its own regular time. Example: needing 3
        /// hours, with the newest total at 2 regular and the next at 5, the first moves all 2 and
        /// the second moves 1, leaving it 4. If regular time runs out first, less than otHours is
        /// moved.
        /// </summary>
        private void ApplyOverTimeHoursToTotals(IEnumerable<CalculatedTotals_T> totals, float otHours)
        {
            var currentOt = 0.0f;
            foreach (var total in totals.Where(x => x.IsWorkHours).OrderByDescending(x => x.Timestamp))
            {
                var hoursToAdd = (float) Math.Round(otHours - currentOt, 2);
                if (hoursToAdd <= 0)
                    return;

                var originalRT = (float) Math.Round(total.RegularTime ?? 0, 2);
                var originalOT = (float) Math.Round(total.OverTime ?? 0, 2);

                // if rt is less than needed, all goes into OT and totals are accounted for
                if (originalRT <= hoursToAdd)
                {
                    total.OverTime = total.OverTime + (float) Math.Round(total.RegularTime ?? 0, 2);
                    total.RegularTime = 0.0f;
                }
                else
                {
                    total.OverTime = total.OverTime + (float) Math.Round(hoursToAdd, 2);
                    // Regular time drops by the overtime actually added, measured against the
                    // rounded overtime held before the change.
                    total.RegularTime = (float) Math.Round((total.RegularTime ?? 0) - ((total.OverTime ?? 0) - originalOT), 2);
                }

                //if less than 0, QC.
                if ((total.RegularTime ?? 0) < 0.0f)
                {
                    // A regular time pushed below zero by rounding is returned from overtime, so
                    // the total's combined hours stay the same.
                    float diff = Math.Abs(0.0f - (float) total.RegularTime);
                    total.RegularTime = total.RegularTime + (float) Math.Round(diff, 2);
                    total.OverTime = total.OverTime - (float) Math.Round(diff, 2);
                }

                // currentOt counts only the rounded overtime this total gained, so the next total
                // is asked only for the remainder.
                currentOt += (float) Math.Round((total.OverTime ?? 0) - originalOT, 2);
            }
        }

        /// <summary>
        /// Double-time minutes become hours without rounding, and only totals already holding
        /// overtime are passed on.
        /// </summary>
        private void ApplyDoubleTimeMinutesToTotals(IEnumerable<CalculatedTotals_T> totals, float dtMinutes)
        {
            var dtHours = dtMinutes/60.0f;
            ApplyDoubleTimeHoursToTotals(totals.Where(x => (x.OverTime ?? 0) > 0), dtHours);
        }

        /// <summary>
        /// Moves overtime into double time on work-hour totals, newest first, until dtHours have
        /// moved; each total gives at most its overtime. Example: needing 2 hours from a total with
        /// 5 overtime leaves 3 overtime and adds 2 double time.
        /// </summary>
        private void ApplyDoubleTimeHoursToTotals(IEnumerable<CalculatedTotals_T> totals, float dtHours)
        {
            var currentDt = 0.0f;
            foreach (var total in totals.Where(x => x.IsWorkHours).OrderByDescending(x => x.Timestamp))
            {
                var hoursToAdd = (float) Math.Round(dtHours - currentDt, 2);
                if (hoursToAdd <= 0)
                    return;

                var originalOTTotal = (float) Math.Round(total.OverTime ?? 0, 2);
                var originalDT = (float) Math.Round(total.DoubleTime ?? 0, 2);

                if (originalOTTotal <= hoursToAdd)
                {
                    total.DoubleTime = total.DoubleTime + (float) Math.Round(total.OverTime ?? 0, 2);
                    total.OverTime = 0.0f;
                }
                else
                {
                    total.DoubleTime = total.DoubleTime + (float) Math.Round(hoursToAdd, 2);
                    total.OverTime = (float) Math.Round((total.OverTime ?? 0) - hoursToAdd, 2);
                    // If rounding leaves overtime below zero, the shortfall is taken from regular
                    // time and overtime is set to zero.
                    if ((total.OverTime ?? 0) < 0.0f)
                    {
                        //dt gets what's left from the ot
                        total.RegularTime = (float) Math.Round((total.RegularTime ?? 0) - Math.Abs(0.0f - total.OverTime ?? 0), 2);
                        total.OverTime = 0.0f;
                    }
                }

                currentDt += (float) Math.Round((total.DoubleTime ?? 0) - originalDT, 2);
            }
        }


        // calculate Total Pay and Billed

        private bool CalculateTotalPay(IEnumerable<CalculatedTotals_T> calculatedTotals, Data_Employee_T emp)
        {
            bool result = true;
            try
            {
                float hourly;
                float bill;
                float tot;
                double totalPay;
                double totalBill;

                // Each total is priced from the employee's hourly and bill rates at 1, 1.5 and 2
                // times for regular, overtime and double time, then rounded to cents. Example: a
                // rate of 20 with 8 regular, 2 overtime and 1 double-time hours pays 160 + 60 + 40
                // = 260. Null rates count as zero, and the weekend rate overrides set on totals
                // are not read here.
                foreach (var total in calculatedTotals)
                {
                    hourly = (float) (emp.HourlyRate ?? 0);
                    bill = (float) (emp.BillRate ?? 0);

                    tot = total.RegularTime ?? 0;
                    var ot = total.OverTime ?? 0;
                    var dt = total.DoubleTime ?? 0;

                    totalPay = (tot*hourly) + (ot*hourly*1.5) + (dt*hourly*2);
                    totalBill = (tot*bill) + (ot*bill*1.5) + (dt*bill*2);

                    total.TotalBillDol = (decimal) Math.Round(totalBill, 2);
                    total.TotalPayDol = (decimal) Math.Round(totalPay, 2);
                }
            }
            catch (Exception exc)
            {
                _logger.WriteToLog("Error calculating total pay.", exc);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Returns false for a null policy or employee; otherwise it returns true unless an
        /// exception occurs.
        /// </summary>
        private bool RoundingPolicy(Data_PremiumPolicy_T policy, Data_Employee_T emp,
            List<CalculatedTotals_T> totals, List<Data_TimeCards_T> timeCards, List<Data_PremiumPolicyMinHours_T> minHours)
        {
            if (policy == null || emp == null)
                return false;

            bool result = true;
            try
            {
                if (minHours.Any())
                {
                    double temp = 0;

                    // get all dates to check minhours for
                    List<DateTime> dates = new List<DateTime>();
                    // Dates run from the requested period start at midnight to the requested end,
                    // not the widened weeks, and stop at 500 dates.
                    for (var date = _requirements.PeriodStartDate.Date;
                        date <= _requirements.PeriodEndDate && dates.Count < 500;
                        date = date.AddDays(1))
                        dates.Add(date);

                    var counter = dates.Count;
                    var progress = dates.Count;
                    foreach (var date in dates)
                    {
                        _requirements.Progress("Applying Rounding Policy", counter++, progress);

                        // counter1 ends as the Counter of the last matching total in list order,
                        // or stays -1 when the employee has no work on that date.
                        var counter1 = -1;

                        // Each date counts afresh, and only this employee's totals of that date.
                        temp = 0;
                        foreach (var tot in totals.Where(total => total.HasTime && total.IsWorkHours && total.EmployeeID == emp.EmployeeID && total.DateIn != null && total.DateIn.Value.Date == date))
                        {
                            temp += tot.TotalTime ?? 0;
                            counter1 = tot.Counter;
                        }

                        // Bands are tried in list order. A day qualifies when its hours lie
                        // strictly between Value1 and Value2 and below MinHours, and the last
                        // punch's time out is then pushed forward by Value2 minus the day's hours.
                        // Example: a band of 3 to 4 with MinHours 4 and a 3.5-hour day adds 0.5
                        // hour. The break after a change means at most one band changes a day.
                        foreach (var m in minHours)
                        {
                            var val1 = m.Value1 ?? 0;
                            var val2 = m.Value2 ?? 0;
                            var min = m.MinHours ?? 0;

                            if ((val1 < temp) && (temp < val2) && (temp < min))
                            {
                                var punch = timeCards.FirstOrDefault(x => x.Counter == counter1);
                                var t = totals.FirstOrDefault(x => x.Counter == counter1);
                                if ((punch != null) && (t != null))
                                {
                                    // The punch needs both a real time out and a date out. Only
                                    // the time-out fields and the date out change; TotalTime and
                                    // the hour split stay as they were.
                                    if (punch.RealTimeOut.HasValue)
                                    {
                                        if (punch.DateOut != null)
                                        {
                                            var rTimeOut = (DateTime) punch.RealTimeOut;
                                            var newTime = rTimeOut.AddHours(val2 - temp);
                                            var newDate = (DateTime) punch.DateOut;

                                            punch.TimeOut = newTime;
                                            punch.RealTimeOut = newTime;
                                            t.TimeOut = punch.TimeOut;
                                            t.RealTimeOut = punch.RealTimeOut;

                                            // A new time of day earlier than the old one means the
                                            // extension crossed midnight, so the date out moves to
                                            // the next day. Example: 23:45 extended by 0.5 hour
                                            // becomes 00:15.
                                            if (newTime.TimeOfDay < rTimeOut.TimeOfDay)
                                            {
                                                punch.DateOut = newDate.AddDays(1);
                                                t.DateOut = punch.DateOut;
                                            }

                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                _logger.WriteToLog("Error calculating rounding policy for employee " + emp.EmployeeID + ".", exc);
                result = false;
            }
            return (result);
        }

        /// <summary>
        /// Returns false when there are no totals, when the policy's consecutive flag is off, or
        /// when ConsecutiveDays is null.
        /// </summary>
        private bool ConsecutivePolicy(Data_PremiumPolicy_T policy, List<CalculatedTotals_T> totals)
        {
            if (policy == null || !totals.Any()) return false;
            if (!policy.ConsecutivePolicy || policy.ConsecutiveDays == null) return false;

            var success = true;
            try
            {
                var days = policy.ConsecutiveDays.Value;
                var overTimeHours = policy.ConsecutiveOTHours ?? 0;
                var doubleTimeHours = policy.ConsecutiveDTHours ?? 0;
                var minimumWorkHours = policy.ConsecutiveQualifyingHours ?? 0;

                var employees = new List<EmployeeDate>();

                // One entry per employee and date with a timestamp; how duplicates collapse
                // depends on EmployeeDate's equality.
                var empDates = totals.Where(x => x.Timestamp != null).Select(x => new EmployeeDate
                {
                    EmployeeId = x.EmployeeID,
                    Date = x.Timestamp.Value.Date
                }).Distinct();

                // The lookback starts ConsecutiveDays before the earliest date, so time cards for
                // the preceding days are loaded once from the database. They are then narrowed in
                // memory to the employees present.
                var firstDate = empDates.OrderBy(x => x.Date).First().Date.AddDays(-days);

                var punches = _context.Data_TimeCards_T.Where(x => x.TimeStamp != null && x.TimeStamp.Value >= firstDate).ToList().Where(
                    x => empDates.Any(y => y.EmployeeId == x.EmployeeID)).ToList();

                // For each date, the preceding days are checked one by one going back from the day
                // before, summing time card TotalTime. The first day under the qualifying hours
                // stops the count. Example: 6 days with 4 qualifying hours needs each of the six
                // prior days to have at least 4 hours.
                foreach (var empDate in empDates)
                {
                    var consecCount = 0;
                    for (var i = 1; i <= days; i++)
                    {
                        var wHours = punches.Where(x => x.EmployeeID == empDate.EmployeeId &&
                                                        x.TimeStamp != null &&
                                                        x.TimeStamp.Value.Date == empDate.Date.AddDays(-i))
                            .Sum(x => x.TotalTime);

                        if ((wHours ?? 0) >= minimumWorkHours)
                            consecCount++;
                        else
                            break;
                    }

                    if (consecCount >= days)
                        employees.Add(empDate);
                }

                foreach (var employee in employees)
                {
                    var tots = totals.Where(
                        x => x.EmployeeID == employee.EmployeeId &&
                             x.Timestamp != null &&
                             x.Timestamp.Value.Date == employee.Date);

                    // On a qualifying date, hours above ConsecutiveOTHours go to overtime and
                    // hours above ConsecutiveDTHours go to double time, both measured from the
                    // day's total. Example: 10 hours with thresholds of 8 and 12 gives 2 overtime
                    // and no double time. A null threshold counts as 0, so every hour passes it.
                    var workHours = tots.Sum(x => x.TotalTime) ?? 0;
                    // hours worked beyond the OT and DT thresholds
                    var overtimeHoursWorked = workHours - overTimeHours;
                    var doubleTimeHoursWorked = workHours - doubleTimeHours;

                    if (overtimeHoursWorked > 0)
                        ApplyOverTimeHoursToTotals(tots, overtimeHoursWorked);

                    if (doubleTimeHoursWorked > 0)
                        ApplyDoubleTimeHoursToTotals(tots, doubleTimeHoursWorked);
                }
            }
            catch (Exception exc)
            {
                _logger.WriteToLog("Error calculating consecutive policy.", exc);
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Returns false for a null policy or employee. SundayUnits becomes a minute threshold for
        /// types 1 and 2 after the multiply by 60, and is kept as a rate amount for types 3 and 4.
        /// </summary>
        private bool SundayPolicy(Data_PremiumPolicy_T policy, Data_Employee_T emp, List<CalculatedTotals_T> totals)
        {
            if (policy == null || emp == null) return false;

            var success = true;

            var countRest = policy.SundayUnits ?? 0;
            var countIt = 0f;
            var minutes = 0f;

            if ((policy.SundayType == 1) || (policy.SundayType == 2))
                countRest *= 60;

            CalculatedTotals_T last = null;
            // Add up weekly Sunday time
            // Put time into appropriate buckets

            var counter = 0;
            var progress = totals.Count;
            foreach (var total in totals)
            {
                _requirements.Progress("Applying Sunday Policy", counter++, progress);
                try
                {
                    // The running Sunday count resets whenever the date or employee differs from
                    // the last successfully processed total.
                    if (last != null && (last.DateIn != total.DateIn || last.EmployeeID != total.EmployeeID))
                    {                   
                        countIt = 0;
                    }

                    if (total.HasTime && (total.DateIn != null) && (total.DateIn.Value.DayOfWeek == DayOfWeek.Sunday))
                    {
                        // handle default times
                        if (policy.SundayDefaultType != null)
                        {
                            // Default types 0, 1 and 2 first put the whole total into regular,
                            // overtime or double time. The threshold types below then split only
                            // what exceeds the threshold.
                            if (policy.SundayDefaultType == 0)
                            {
                                total.RegularTime = total.TotalTime;
                                total.OverTime = 0;
                                total.DoubleTime = 0;
                            }

                            if (policy.SundayDefaultType == 1)
                            {
                                total.RegularTime = 0;
                                total.OverTime = total.TotalTime;
                                total.DoubleTime = 0;
                            }

                            if (policy.SundayDefaultType == 2)
                            {
                                total.RegularTime = 0;
                                total.OverTime = 0;
                                total.DoubleTime = total.TotalTime;
                            }
                        }
                        // handle policy times
                        if (policy.SundayType != null)
                        {
                            // Type 1 moves the minutes past the threshold to overtime. Example: an
                            // 8-hour threshold (480 minutes) with 6- and 4-hour totals on one
                            // Sunday: the first reaches 360 and stays, and the second reaches 600,
                            // so 120 minutes exceed it. With default type 0, the second becomes 2
                            // regular and 2 overtime. With default type 1 or none, the partial
                            // case keeps the default assignment.
                            if (policy.SundayType == 1)
                            {
                                countIt += (total.TotalTime*60) ?? 0;

                                if (countIt > countRest)
                                {
                                    // how many minutes to assign to 1.5 or 2.0
                                    minutes = countIt - countRest;
                                    if (((minutes)/60) >= total.TotalTime)
                                    {
                                        total.RegularTime = 0;
                                        total.OverTime = total.TotalTime;
                                        total.DoubleTime = 0;
                                    }
                                    else
                                    {
                                        if (policy.SundayDefaultType == 0)
                                        {
                                            total.RegularTime = total.TotalTime - (minutes/60);
                                            total.OverTime = minutes/60;
                                            total.DoubleTime = 0;
                                        }

                                        if (policy.SundayDefaultType == 2)
                                        {
                                            total.RegularTime = 0;
                                            total.OverTime = minutes/60;
                                            total.DoubleTime = total.TotalTime - (minutes/60);
                                        }
                                    }
                                }
                            }
                            else if (policy.SundayType == 2)
                            {
                                // Type 2 works the same way but moves the excess to double time.
                                // The rest of the total stays regular for default type 0 or
                                // becomes overtime for default type 1.
                                countIt += (total.TotalTime*60) ?? 0;

                                if (countIt > countRest)
                                {
                                    minutes = countIt - countRest;
                                    if (((minutes)/60) >= total.TotalTime)
                                    {
                                        total.RegularTime = 0;
                                        total.OverTime = 0;
                                        total.DoubleTime = total.TotalTime;
                                    }
                                    else
                                    {
                                        if (policy.SundayDefaultType == 0)
                                        {
                                            total.RegularTime = total.TotalTime - (minutes/60);
                                            total.OverTime = 0;
                                            total.DoubleTime = minutes/60;
                                        }

                                        if (policy.SundayDefaultType == 1)
                                        {
                                            total.RegularTime = 0;
                                            total.OverTime = total.TotalTime - (minutes/60);
                                            total.DoubleTime = minutes/60;
                                        }
                                    }
                                }
                            }
                            if (policy.SundayType == 3) // single time, no matter how much worked, replace with custom rate
                            {
                                // Types 3 and 4 store SundayUnits unconverted as a rate override
                                // on every Sunday total: type 3 as a fixed amount, type 4 below as
                                // a percentage. The hour buckets keep whatever the default type
                                // set.
                                total.IncreateRateByPercent = false;
                                total.IncreateRateAmount = (decimal) countRest;
                            }
                            if (policy.SundayType == 4) // single time, no matter how much worked, replace with custom rate
                            {
                                total.IncreateRateByPercent = true;
                                total.IncreateRateAmount = (decimal) countRest;
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    _logger.WriteToLog("Error calculating Sunday policy for employee " + emp.EmployeeID + ".", exc);
                    success = false;
                    // A total that threw does not become the comparison point, so the next count
                    // reset still compares against the last successful total.
                    continue;
                }
                last = total;
            }

            return success;
        }

        /// <summary>
        /// Mirrors SundayPolicy with the Saturday fields, and also covers Friday totals when
        /// UseSaturdayPolicyOnFriday is set. The count resets on the first total and on each change
        /// of date or employee, so Friday and Saturday are counted separately.
        /// </summary>
        private bool SaturdayPolicy(Data_PremiumPolicy_T policy, Data_Employee_T emp, List<CalculatedTotals_T> totals)
        {
            if (policy == null || emp == null)
                return false;

            var success = true;

            var countRest = policy.SaturdayUnits ?? 0;
            var countIt = 0f;
            var minutes = 0f;

            if ((policy.SaturdayType == 1) || (policy.SaturdayType == 2))
                countRest *= 60;

            CalculatedTotals_T last = null;

            var counter = 0;
            var progress = totals.Count;
            foreach (var total in totals)
            {
                _requirements.Progress("Applying Saturday Policy", counter++, progress);
                try
                {
                    if ((last == null) || (last.DateIn != total.DateIn) || last.EmployeeID != total.EmployeeID)
                    {
                        countIt = 0;
                    }

                    if (total.HasTime && ((total.DateIn != null && (total.DateIn.Value.DayOfWeek == DayOfWeek.Saturday)) ||
                                          (total.DateIn != null && (total.DateIn.Value.DayOfWeek == DayOfWeek.Friday && policy.UseSaturdayPolicyOnFriday))))
                    {
                        // handle default times
                        if (policy.SaturdayDefaultType != null)
                        {
                            if (policy.SaturdayDefaultType == 0)
                            {
                                total.RegularTime = total.TotalTime;
                                total.OverTime = 0;
                                total.DoubleTime = 0;
                            }

                            if (policy.SaturdayDefaultType == 1)
                            {
                                total.RegularTime = 0;
                                total.OverTime = total.TotalTime;
                                total.DoubleTime = 0;
                            }

                            if (policy.SaturdayDefaultType == 2)
                            {
                                total.RegularTime = 0;
                                total.OverTime = 0;
                                total.DoubleTime = total.TotalTime;
                            }
                        }
                        // handle policy times
                        if (policy.SaturdayType != null)
                        {
                            if (policy.SaturdayType == 1)
                            {
                                countIt += (total.TotalTime*60) ?? 0;

                                // Example: a 4-hour threshold (240 minutes) and one 5-hour
                                // Saturday total under default type 0. The total reaches 300
                                // minutes and exceeds the threshold by 60, so it becomes 4 regular
                                // and 1 overtime.
                                if (countIt > countRest)
                                {
                                    // how many minutes to assign to 1.5 or 2.0
                                    minutes = countIt - countRest;
                                    if (((minutes)/60) >= total.TotalTime)
                                    {
                                        total.RegularTime = 0;
                                        total.OverTime = total.TotalTime;
                                        total.DoubleTime = 0;
                                    }
                                    else
                                    {
                                        if (policy.SaturdayDefaultType == 0)
                                        {
                                            total.RegularTime = total.TotalTime - (minutes/60);
                                            total.OverTime = minutes/60;
                                            total.DoubleTime = 0;
                                        }

                                        if (policy.SaturdayDefaultType == 2)
                                        {
                                            total.RegularTime = 0;
                                            total.OverTime = minutes/60;
                                            total.DoubleTime = total.TotalTime - (minutes/60);
                                        }
                                    }
                                }
                            }
                            else if (policy.SaturdayType == 2)
                            {
                                countIt += (total.TotalTime*60) ?? 0;

                                if (countIt > countRest)
                                {
                                    minutes = countIt - countRest;
                                    // When the excess covers the whole total, all of it becomes
                                    // double time regardless of the default type.
                                    if (((minutes)/60) >= total.TotalTime)
                                    {
                                        total.RegularTime = 0;
                                        total.OverTime = 0;
                                        total.DoubleTime = total.TotalTime;
                                    }
                                    else
                                    {
                                        if (policy.SaturdayDefaultType == 0)
                                        {
                                            total.RegularTime = total.TotalTime - (minutes/60);
                                            total.OverTime = 0;
                                            total.DoubleTime = minutes/60;
                                        }

                                        if (policy.SaturdayDefaultType == 1)
                                        {
                                            total.RegularTime = 0;
                                            total.OverTime = total.TotalTime - (minutes/60);
                                            total.DoubleTime = minutes/60;
                                        }
                                    }
                                }
                            }
                            if (policy.SaturdayType == 3) // single time, no matter how much worked, replace with custom rate
                            {
                                // The Saturday units go in unconverted, as a fixed amount here and
                                // as a percentage for type 4.
                                total.IncreateRateByPercent = false;
                                total.IncreateRateAmount = (decimal) countRest;
                            }
                            if (policy.SaturdayType == 4) // single time, no matter how much worked, replace with custom rate
                            {
                                total.IncreateRateByPercent = true;
                                total.IncreateRateAmount = (decimal) countRest;
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    _logger.WriteToLog("Error calculating saturday policy for employee " + total.EmployeeID + ".", exc);
                    success = false;
                    continue;
                }
                last = total;
            }

            return success;
        }

        /// <summary>
        /// Applies a weekly threshold to the totals of one week between dtStart and dtEnd. Returns
        /// false only for a null policy or employee.
        /// </summary>
        public bool WeeklyPolicy(Data_PremiumPolicy_T policy, Data_Employee_T emp, List<CalculatedTotals_T> totals, DateTime dtStart, DateTime dtEnd)
        {
            if (policy == null || emp == null)
                return false;

            // get specifics
            float overTimeMinutes = 0;
            float doubleTimeMinutes = 0;
            var success = true;

            // Thresholds become minutes, and -1 disables one. Example: OT 40 and DT 40 disables
            // overtime and keeps the 2400-minute double-time threshold. OT 50 and DT 40 disables
            // double time because it is below overtime, and DT 0 also disables double time.
            overTimeMinutes = (policy.WeeklyOTHours ?? 0)*60;
            doubleTimeMinutes = (policy.WeeklyDTHours ?? 0)*60;

            // is ot equal to or 0
            if (overTimeMinutes.Equals(doubleTimeMinutes) || overTimeMinutes.Equals(0.0f))
                overTimeMinutes = -1;

            // is dt less than or 0
            if (doubleTimeMinutes < overTimeMinutes || doubleTimeMinutes.Equals(0.0f))
                doubleTimeMinutes = -1;

            // For one custom code value, the production split above replaces all the weekly logic
            // for this week, and the method reports success.
            if (_requirements.CustomCode.ToUpper() == "TORVALIO")
            {
                TorvalioCustomOverTime(policy, totals, policy.WeeklyOTHours ?? 0);
                return true;
            }


            // The weekly count, in minutes, is the totals' regular time plus the other hours
            // SumOtherHours counts for the week. Overtime and double time are added too when
            // CountDailyPremiumTowardWeekly is set.
            var hrs = totals.Sum(x => x.RegularTime ?? 0) * 60;
            hrs += SumOtherHours(policy, emp, dtStart, dtEnd, totals) * 60;

            if (policy.CountDailyPremiumTowardWeekly)
            {
                hrs += totals.Sum(x => x.OverTime ?? 0) * 60;
                hrs += totals.Sum(x => x.DoubleTime ?? 0) * 60;
            }

            // weekly overtime
            float doubleTimeDifference = 0.0f;
            float overTimeDifference = 0.0f;
            // Both differences are measured from the whole week's count. Example: 50 regular hours
            // (3000 minutes) with OT 40 and DT 48 gives 600 overtime minutes and 120 double-time
            // minutes. The final pass moves 10 hours to overtime and then 2 of them to double
            // time, leaving 40 regular, 8 overtime and 2 double time.
            if ((hrs > doubleTimeMinutes) && (doubleTimeMinutes > 0))
            {
                doubleTimeDifference = hrs - doubleTimeMinutes;
                if (doubleTimeDifference < 0)
                    doubleTimeDifference = 0;
            }

            if ((hrs > overTimeMinutes) && (overTimeMinutes > 0))
            {
                overTimeDifference = hrs - overTimeMinutes;
                if (overTimeDifference < 0)
                    overTimeDifference = 0;
            }

            // With WeeklyDaysOver8, weekly overtime is first taken from each day's regular work
            // time above 480 minutes, day by day from dtStart. Only what remains goes through the
            // general newest-first pass. Example: 120 overtime minutes and a 600-minute Monday
            // move all 120 from Monday. Double-time minutes are not reduced by this step.
            if (policy.WeeklyDaysOver8)
            {
                var dayAmount = 480f;
                var dayCounter = dtStart.Date;
                while (dayCounter < dtEnd && overTimeDifference > 0)
                {
                    var nextDay = dayCounter.AddDays(1).Date;
                    var dayTotal =
                        totals.Where(x => x.IsWorkHours && (x.Timestamp >= dayCounter && x.Timestamp < nextDay))
                            .Sum(x => (x.RegularTime??0)*60);
                    if (dayTotal > dayAmount)
                    {
                        var dayDifference = dayTotal - dayAmount;
                        var minutesToMove = (overTimeDifference > dayDifference) ? dayDifference : overTimeDifference;
                        ApplyOverTimeAndDoubleTimeMinutesToTotals(
                            totals.Where(x => x.Timestamp >= dayCounter && x.Timestamp < nextDay), minutesToMove, 0);
                        overTimeDifference -= minutesToMove;
                    }
                    dayCounter = dayCounter.AddDays(1).Date;
                }
            }

            // calculate ot and dt
            ApplyOverTimeAndDoubleTimeMinutesToTotals(totals, overTimeDifference, doubleTimeDifference);
            return success;
        }

        /// <summary>
        /// Sums, in hours, this employee's OtherHours in the date range for each punch type whose
        /// Count...TowardWeekly flag is set: H, V, S, P and B. On an exception it logs and returns
        /// what it had summed so far.
        /// </summary>
        private float SumOtherHours(Data_PremiumPolicy_T policy, Data_Employee_T emp, DateTime dtStart, DateTime dtEnd, List<CalculatedTotals_T> totals)
        {
            var sumOtherHours = 0.0f;
            try
            {
                var currentTotal =
                    totals.Where(x => x.EmployeeID == emp.EmployeeID && x.DateIn != null &&
                                      x.DateIn.Value.Date >= dtStart.Date &&
                                      x.DateIn.Value.Date <= dtEnd.Date).ToList();

                if (policy.CountHolidayTowardWeekly)
                    sumOtherHours += CalcOtherHours(currentTotal, "H");

                if (policy.CountVacationTowardWeekly)
                    sumOtherHours += CalcOtherHours(currentTotal, "V");

                if (policy.CountSickTowardWeekly)
                    sumOtherHours += CalcOtherHours(currentTotal, "S");

                if (policy.CountPersonalTowardWeekly)
                    sumOtherHours += CalcOtherHours(currentTotal, "P");

                if (policy.CountBonusTowardWeekly)
                    sumOtherHours += CalcOtherHours(currentTotal, "B");
            }
            catch (Exception exc)
            {
                var str = "";
                if (emp != null)
                    str = "Error summing other hours for employee " + emp.EmployeeID + " on " + dtStart.ToShortDateString() +
                              ".";
                else
                    str = "Error summing other hours.";
                _logger.WriteToLog(str, exc);
            }

            return sumOtherHours;
        }


        /// <summary>
        /// The qualifier is MinimumQualifier times 60, in the same minute scale as TotalTime times
        /// 60, while MinimumHours is used directly as a count of minutes. Both casts truncate.
        /// Example: MinimumHours 60 adds one hour.
        /// </summary>
        public bool MinimumPolicy(Data_PremiumPolicy_T policy, Data_Employee_T emp, List<CalculatedTotals_T> totals)
        {
            if (policy == null || emp == null)
                return false;

            bool success = true;
            int minimumQualifier = 0;
            int minutes = 0;
            minimumQualifier = (int) (policy.MinimumQualifier*60);
            minutes = (int) (policy.MinimumHours ?? 0);

            int progress = 0;
            int progressMax = 0;
            progressMax = totals.Count;

            // iterate through each date
            foreach (var date in totals.ToList().Where(x => x.DateIn != null).Select(x => x.DateIn.Value.Date).Distinct())
            {
                _requirements.Progress("Applying Minimum Policy", progress++, progressMax);

                try
                {
                    var s = totals.Where(x => x.DateIn != null && x.DateIn.Value.Date == date.Date).OrderBy(x => x.Timestamp);

                    // A date qualifies when its summed TotalTime reaches the qualifier. The added
                    // time changes TotalTime, RegularTime, TimeOut and RealTimeOut, and
                    // RegularTime is set to the new TotalTime.
                    if ((s.Sum(x => x.TotalTime??0) * 60) >= minimumQualifier)
                    {
                        var last = s.LastOrDefault();
                        var count = s.Count();

                        // With MinimumStorageType set, or a single total, the whole minimum goes
                        // on the day's last total. Otherwise it is split evenly with integer
                        // division. Example: 50 minutes over 3 totals adds 16 to each, 48 in all.
                        if (policy.MinimumStorageType || (count < 2))
                        {
                            if (last != null)
                            {
                                last.RegularTime = (last.TotalTime ?? 0) + (minutes / 60.0f);
                                last.TotalTime = last.RegularTime;
                                last.TimeOut = last.TimeOut.Value.AddMinutes(minutes);
                                last.RealTimeOut = last.RealTimeOut.Value.AddMinutes(minutes);
                            }
                        }
                        else
                        {
                            foreach (var t in s)
                            {
                                int mins = minutes / count;
                                t.RegularTime = (t.TotalTime ?? 0) + (mins / 60.0f);
                                t.TotalTime = t.RegularTime;
                                t.TimeOut = t.TimeOut.Value.AddMinutes(mins);
                                t.RealTimeOut = t.RealTimeOut.Value.AddMinutes(mins);
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    _logger.WriteToLog("Error calculating minimum policy for employee " + emp.EmployeeID + ".", exc);
                    success = false;
                }
            }
            return success;
        }

        /// <summary>
        /// Applies daily thresholds to the totals in the order given. Returns false only for a null
        /// policy or employee; each failing total is logged and the rest continue.
        /// </summary>
        public bool DailyPolicy(Data_PremiumPolicy_T policy, Data_Employee_T emp, List<CalculatedTotals_T> totals)
        {
            if (policy == null || emp == null)
                return false;

            var success = true;
            var totalMinutes = 0.0f;
            var overTimeMinutes = 0.0f;
            var doubleTimeMinutes = 0.0f;
            var difference = 0.0f;
            CalculatedTotals_T last = null;

            // calculate n adjust
            overTimeMinutes = (policy.DailyOTHours ?? 0)*60;
            doubleTimeMinutes = (policy.DailyDTHours ?? 0)*60;

            // The disabling rule is the same as in WeeklyPolicy. Overtime is off (-1) when zero or
            // equal to double time, and double time is off when zero or below overtime.
            if (overTimeMinutes.Equals(doubleTimeMinutes) || overTimeMinutes.Equals(0.0f))
                overTimeMinutes = -1;

            if (doubleTimeMinutes < overTimeMinutes || doubleTimeMinutes.Equals(0.0f))
                doubleTimeMinutes = -1;

            // iterate through each day
            var counter = 0;
            var progress = totals.Count;
            foreach (var total in totals)
            {
                _requirements.Progress("Applying Daily Policy", counter++, progress);
                try
                {
                    // Non-work totals count only when IncludeOtherHoursinTotalTime is set. Totals
                    // without time are skipped and do not become the comparison point.
                    if (total.HasTime && (total.IsWorkHours || policy.IncludeOtherHoursinTotalTime))
                    {
                        var regularTime = total.RegularTime ?? 0;

                        // A null DayBegin means midnight, so with it work days follow calendar
                        // days in IsNextDay.
                        var dayBegin = policy.DayBegin ?? new DateTime();

                        // The count restarts at a new work day, as set by DayBegin, or at a new
                        // employee. It is seeded with the other hours SumOtherHours counts for
                        // that date, in minutes.
                        if ((last == null) || IsNextDay(last, total, dayBegin) || last.EmployeeID != total.EmployeeID)
                        {
                            totalMinutes = SumOtherHours(policy, emp, total.DateIn.Value, total.DateIn.Value, totals) * 60;
                        }

                        // The count adds regular time, which earlier steps may already have
                        // reduced. Example with an 8-hour OT threshold: totals of 6 and 4 hours
                        // reach 360 and 600 minutes, so the second becomes 2 regular and 2
                        // overtime. A further 1-hour total reaches 660 minutes. Its 3 hours over
                        // exceed its TotalTime, so only its own regular hour becomes overtime.
                        // OverTime and DoubleTime are assigned, replacing earlier values.
                        totalMinutes += regularTime*60;

                        // check to see if hours worked is over ot threshold
                        if ((totalMinutes > overTimeMinutes) && !overTimeMinutes.Equals(-1))
                        {
                            // get amount of hours in minutes over threshold
                            difference = totalMinutes - overTimeMinutes;

                            // prevent ot == 0
                            if ((difference/60) > total.TotalTime)
                                difference = ((total.RegularTime ?? 0)*60);

                            // assign hours in difference variable as over time
                            total.OverTime = (difference/60);

                            // subtract hours in difference variable from regular time
                            total.RegularTime = total.RegularTime - (difference/60);
                        }

                        // check if hours worked is over dt threshold
                        if ((totalMinutes > doubleTimeMinutes) && !doubleTimeMinutes.Equals(-1))
                        {
                            // get amount of hours in minutes over threshold
                            difference = totalMinutes - doubleTimeMinutes;

                            // prevent dt == 0
                            if ((difference/60) > total.TotalTime)
                            {
                                // When the excess is larger than the total, double time takes this
                                // total's whole overtime, or its regular time when overtime is
                                // off. Example with OT 8 and DT 10 hours: the 1-hour total at 660
                                // minutes is 1 hour over, so its 1 overtime hour becomes double
                                // time.
                                difference = (overTimeMinutes.Equals(-1)
                                    ? (total.RegularTime ?? 0)*60
                                    : (total.OverTime ?? 0)*60);
                            }

                            // assign hours in difference variable as double time
                            total.DoubleTime = (difference/60);

                            // subtract difference from ot hours when  ot exist, if not - subtract from regular time
                            if (overTimeMinutes.Equals(-1))
                            {
                                total.RegularTime = total.RegularTime - (difference/60);
                            }
                            else
                            {
                                total.OverTime = total.OverTime - (difference/60);
                            }
                        }

                        // Only totals that passed the filter above become the comparison point for
                        // the next work-day and employee check.
                        last = total;
                    }
                }
                catch (Exception exc)
                {
                    _logger.WriteToLog("Error calculating daily policy for employee " + total.EmployeeID + ".", exc);
                    success = false;
                }
                
            }

            return success;
        }

        /// <summary>
        /// A new work day begins when the current clock-in is at least one day after the previous
        /// total's work-day start. That start is the previous DateIn at DayBegin's hour and minute,
        /// moved back a day when the previous clock-in came before DayBegin. Example with DayBegin
        /// 06:00: a Tuesday 05:00 clock-in belongs to Monday's work day, so Tuesday 07:00 is a new
        /// day and Tuesday 05:30 is not. Returns false without a previous date or clock-in.
        /// </summary>
        private bool IsNextDay(CalculatedTotals_T previousTotal, CalculatedTotals_T total, DateTime dayBegin)
        {
            var isNextDay = false;

            if (previousTotal.DateIn != null && previousTotal.RealTimeIn != null)
            {
                var previousDate = previousTotal.DateIn.Value;
                if (previousTotal.RealTimeIn.Value.TimeOfDay < dayBegin.TimeOfDay)
                    previousDate = previousDate.AddDays(-1);
                var previousDayBegin = new DateTime(previousDate.Year, previousDate.Month,previousDate.Day,dayBegin.Hour,dayBegin.Minute,0);
                var currentDateTime = new DateTime(total.DateIn.Value.Year, total.DateIn.Value.Month,
                    total.DateIn.Value.Day, total.RealTimeIn.Value.Hour, total.RealTimeIn.Value.Minute, total.RealTimeIn.Value.Second);
                if (currentDateTime >= previousDayBegin.AddDays(1))
                    isNextDay = true;
            }

            return isNextDay;
        }

        private float PartialPunchHoursBeforeDayBegin(CalculatedTotals_T total, DateTime dayBegin)
        {
            var hours = 0.0f;
            if (total.TimeIn != null && total.TimeOut != null)
                if (total.TimeIn.Value.TimeOfDay < dayBegin.TimeOfDay)
                    if (total.TimeOut.Value.TimeOfDay > dayBegin.TimeOfDay)
                        hours =
                            (float)(dayBegin.TimeOfDay - total.TimeIn.Value.TimeOfDay).TotalHours;

            return hours;
        }

        // move regular time into ot or dt, depending on the level7 policy
        public bool Level7PremiumPolicy(CalculatedTotals_T total)
        {
            try
            {
                // check if total has level7 policy
                if (!string.IsNullOrEmpty(total.Level7))
                {
                    // Only totals with regular time change. A Level7 containing "OVERTIME" in any
                    // case, or "OT" in exact case, moves all regular time to overtime. One
                    // containing "DOUBLETIME" or "DT" moves regular time and then overtime into
                    // double time. When both markers match, everything ends as double time, so 8
                    // regular hours become 8 double time.
                    if ((total.RegularTime ?? 0) > 0)
                    {
                        if ((total.Level7.ToUpper().Contains("OVERTIME")) || (total.Level7.Contains("OT")))
                        {
                            total.OverTime = total.OverTime + total.RegularTime;

                            // remove total time from reg regular time              
                            total.RegularTime = 0;
                        }

                        // determine if total time is ot or dt
                        if ((total.Level7.ToUpper().Contains("DOUBLETIME")) || (total.Level7.Contains("DT")))
                        {
                            total.DoubleTime = total.DoubleTime + total.RegularTime;

                            // remove total time from reg regular time              
                            total.RegularTime = 0;

                            if ((total.OverTime ?? 0) > 0)
                            {
                                total.DoubleTime = total.DoubleTime + total.OverTime;

                                // remove total time from reg regular time              
                                total.OverTime = 0;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.WriteToLog("Error setting Level7 premium policies.", ex);
                return (false);
            }
            return (true);
        }

        /// <summary>
        /// Uses the same markers as Level7PremiumPolicy but ignores the time values. The per-policy
        /// queries use it to leave these totals out of other premiums.
        /// </summary>
        public bool HasLevel7PremiumPolicy(CalculatedTotals_T total)
        {
            var hasLevel7 = false;
            try
            {
                // check if total has level7 policy
                if (!string.IsNullOrEmpty(total.Level7))
                {
                    if ((total.Level7.ToUpper().Contains("OVERTIME")) || (total.Level7.Contains("OT")))
                    {
                        hasLevel7 = true;
                    }

                    // determine if total time is ot or dt
                    if ((total.Level7.ToUpper().Contains("DOUBLETIME")) || (total.Level7.Contains("DT")))
                    {
                        hasLevel7 = true;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.WriteToLog("Error checking for Level7 premium policies.", ex);
                return false;
            }
            return (hasLevel7);
        }


        /// <summary>
        /// Same reclassification as Level7PremiumPolicy, but keyed on CostCodeDesc containing
        /// "Over_Time" or "Double_Time" in exact case, and without the regular-time check. Contains
        /// also matches longer descriptions, whereas the per-policy queries exclude only exact
        /// matches.
        /// </summary>
        public bool CalcCostCodePremiumPolicy(CalculatedTotals_T total)
        {
            try
            {
                // check if total has a premium cost code
                if (!string.IsNullOrEmpty(total.CostCodeDesc))
                {
                    if ((total.CostCodeDesc.Contains("Over_Time")))
                    {
                        total.OverTime = total.OverTime + total.RegularTime;

                        // remove total time from reg regular time              
                        total.RegularTime = 0;
                    }

                    // determine if total time is ot or dt
                    if ((total.CostCodeDesc.Contains("Double_Time")))
                    {
                        total.DoubleTime = total.DoubleTime + total.RegularTime;

                        // remove total time from reg regular time              
                        total.RegularTime = 0;

                        if ((total.OverTime ?? 0) > 0)
                        {
                            total.DoubleTime = total.DoubleTime + total.OverTime;

                            // remove total time from reg regular time              
                            total.OverTime = 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.WriteToLog("Error setting cost code premium policies.", ex);
                return (false);
            }
            return (true);
        }

        /// <summary>
        /// Applies daily thresholds per job. Each total takes the premium policy linked to its job
        /// through JobPremiumPolicyID, and a running count per employee and calendar date decides
        /// its overtime and double-time split in place.
        /// </summary>
        public bool JobDailyPolicy()
        {
            _logger.WriteToLog("Begin Job Daily Process");

            var success = true;
            var totalMinutes = 0.0f;
            var overTimeMinutes = 0.0f;
            var doubleTimeMinutes = 0.0f;
            var difference = 0.0f;
            CalculatedTotals_T last = null;

            var joinedTotals = _calculatedTotals
                .Join(_jobs, calc => calc.Job, j => j.JobCode, (calc, j) => new {calc, j})
                .Join(_timeCards, c => c.calc.Counter, tc => tc.Counter, (c, tc) => new {c, tc})
                .Where(c => c.tc.TimeStamp >= _requirements.PeriodStartDate && c.tc.TimeStamp <= _requirements.PeriodEndDate)
                .Where(c => c.c.calc.DateIn != null)
                .Where(c => c.c.calc.DateOut != null)
                .Where(c => c.c.calc.TimeIn != null)
                .Where(c => c.c.calc.TimeOut != null)
                .Where(c => c.c.calc.CostCodeDesc == null || c.c.calc.CostCodeDesc != "Regular_Time")
                .Where(c => c.c.calc.CostCodeDesc == null || c.c.calc.CostCodeDesc != "Over_Time")
                .Where(c => c.c.calc.CostCodeDesc == null || c.c.calc.CostCodeDesc != "Double_Time")
                .Where(c => c.c.j.PayPolicyID != null)
                .Where(c => c.c.calc.Job != null)
                .Where(c => c.c.calc.Phase != "SHOP")
                .Where(c => c.c.calc.Phase != "TT")
                .OrderBy(c => c.c.calc.EmployeeID)
                .ThenBy(c => c.c.calc.DateIn)
                .ThenBy(c => c.c.calc.TimeIn)
                .ThenBy(c => c.c.calc.Job)
                .ThenBy(c => c.c.calc.DateOut)
                .ThenBy(c => c.c.calc.TimeOut)
                .Select(c => c.c.calc)
                .ToList();

            // joinedTotals keeps totals whose job has a PayPolicyID and whose Counter matches a
            // time card stamped within the requested, not widened, period. They must have full
            // dates and times, be outside SHOP and TT, and not carry the three premium cost-code
            // descriptions. The order by employee, date and clock-in is what lets the running
            // count accumulate per day.
            var counter = 0;
            var progress = joinedTotals.Count();
            var jobs = _jobs.ToList();
            var policies = _premiumPolicies.ToList();
            // A second list over the same objects, used to sum a day's other hours while
            // joinedTotals is being walked.
            var calcTotalsCopy = new List<CalculatedTotals_T>(joinedTotals);

            foreach (var total in joinedTotals)
            {
                _requirements.Progress("Job Daily Policy", counter++, progress);

                try
                {
                    // A total with an empty job still becomes the comparison point, then is
                    // skipped.
                    if (string.IsNullOrEmpty(total.Job))
                    {
                        last = total;
                        continue;
                    }

                    // The first joined policy for the job code is used, and a job with no policy
                    // skips the total without changing last. Thresholds are recomputed for every
                    // total, so totals on one day under different jobs apply different thresholds
                    // to the same running count.
                    var policy = jobs.Join(policies, j => j.JobPremiumPolicyID, pol => pol.PremiumPolicyID,
                        (j, pol) => new {j, pol})
                        .Where(c => c.j.JobCode == total.Job)
                        .Select(c => c.pol)
                        .FirstOrDefault();

                    if (policy == null)
                        continue;

                    // calculate n adjust
                    overTimeMinutes = (policy.DailyOTHours ?? 0)*60;
                    doubleTimeMinutes = (policy.DailyDTHours ?? 0)*60;

                    if (overTimeMinutes.Equals(doubleTimeMinutes) || overTimeMinutes.Equals(0.0f))
                        overTimeMinutes = -1;

                    if (doubleTimeMinutes < overTimeMinutes || doubleTimeMinutes.Equals(0.0f))
                        doubleTimeMinutes = -1;

                    if (total.HasTime && total.IsWorkHours)
                    {
                        // The count resets on a new calendar date, not DayBegin, or a new
                        // employee. It is seeded with the counted other hours from the same day's
                        // joined totals.
                        if ((last == null) ||
                            ((last.DateIn ?? DateTime.MinValue).Date != (total.DateIn ?? DateTime.MaxValue).Date) ||
                            (last.EmployeeID != total.EmployeeID))
                        {
                            var otherHours = 0.0f;
                            try
                            {
                                var jobTotal = total;
                                var sumTotals =
                                    calcTotalsCopy.Where(
                                        x =>
                                            x.EmployeeID == jobTotal.EmployeeID && x.DateIn != null &&
                                            jobTotal.DateIn != null && x.DateIn.Value.Date == jobTotal.DateIn.Value.Date)
                                        .ToList();

                                if (policy.CountHolidayTowardWeekly)
                                    otherHours += CalcOtherHours(sumTotals, "H");

                                if (policy.CountVacationTowardWeekly)
                                    otherHours += CalcOtherHours(sumTotals, "V");

                                if (policy.CountSickTowardWeekly)
                                    otherHours += CalcOtherHours(sumTotals, "S");

                                if (policy.CountPersonalTowardWeekly)
                                    otherHours += CalcOtherHours(sumTotals, "P");

                                if (policy.CountBonusTowardWeekly)
                                    otherHours += CalcOtherHours(sumTotals, "B");
                            }
                            catch (Exception e)
                            {
                                _logger.WriteToLog("Error summing other hours.", e);
                            }

                            // The counted other hours seed the running total, in minutes, before
                            // this punch's minutes are added.
                            totalMinutes = otherHours * 60;
                        }

                        // Unlike DailyPolicy, this count adds TotalTime rather than regular time.
                        // Example: an 8-hour OT threshold with two 5-hour totals on one day: the
                        // second reaches 600 minutes, so 2 of its hours become overtime.
                        totalMinutes += (total.TotalTime ?? 0)*60f;

                        // check to see if hours worked is over ot threshold
                        if ((totalMinutes > overTimeMinutes) && !overTimeMinutes.Equals(-1))
                        {
                            // get amount of hours in minutes over threshold
                            difference = totalMinutes - overTimeMinutes;

                            // prevent ot == 0
                            if ((difference/60) > total.TotalTime)
                                difference = (total.RegularTime??0)*60;

                            // assign hours in difference variable as over time
                            total.OverTime = (difference/60);

                            // subtract hours in difference variable from regular time
                            total.RegularTime = total.RegularTime - (difference/60);
                        }

                        // check if hours worked is over dt threshold
                        if ((totalMinutes > doubleTimeMinutes) && !doubleTimeMinutes.Equals(-1))
                        {
                            // get amount of hours in minutes over threshold
                            difference = totalMinutes - doubleTimeMinutes;

                            // prevent dt == 0
                            if ((difference/60) > total.TotalTime)
                                if (overTimeMinutes.Equals(-1))
                                    difference = (total.RegularTime ?? 0) * 60;
                                else
                                    difference = (total.OverTime ?? 0) * 60;

                            // assign hours in difference variable as double time
                            total.DoubleTime = (difference/60);

                            // subtract difference from ot hours when  ot exist, if not - subtract from regular time
                            if (overTimeMinutes.Equals(-1))
                            {
                                total.RegularTime = total.RegularTime - (difference/60);
                            }
                            else
                            {
                                total.OverTime = total.OverTime - (difference/60);
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    _logger.WriteToLog("Error calculating job daily policy for employee " + total.EmployeeID + ".", exc);
                    success = false;
                    continue;
                }
                last = total;
            }

            _logger.WriteToLog("End Job Daily Process");
            return success;
        }

        /// <summary>
        /// Sum over nullable floats skips nulls and returns 0 when nothing matches, so Value is
        /// always present.
        /// </summary>
        public float CalcOtherHours(List<CalculatedTotals_T> totals, string punch)
        {
            return totals.Where(x => x.PunchType == punch).Sum(x => x.OtherHours).Value;
        }


        // add enough time to total, so daily policy will equal the minimum hours
        public bool ProcessMinimumTime(List<Data_TimeCards_T> timeCards, List<CalculatedTotals_T> totals, List<Data_Employee_T> emps,
            List<Data_PremiumPolicy_T> policies)
        {
            // process employees for min time policy
            var employeesDatesToCheck = (from emp in emps
                                         join tc in timeCards on emp.EmployeeID equals tc.EmployeeID
                                         join pp in policies on emp.PremiumPolicyID equals pp.PremiumPolicyID
                                         where pp.MinimumPolicy
                                         orderby tc.DateIn
                                         select new { tc.DateIn, tc.EmployeeID }).Distinct();

            // Each distinct date and employee pair belongs to an employee whose policy has
            // MinimumPolicy set, and the pairs come ordered by date. Each pair is handled in its
            // own try, so one failure does not stop the rest. The method always returns true.
            foreach (var empByDate in employeesDatesToCheck)
            {                
                try
                {
                    // The day's punches for that employee, ordered by Counter, each carrying its
                    // policy's minimum fields.
                    var timestamps =
                        (from emp in emps
                         join tc in timeCards on emp.EmployeeID equals tc.EmployeeID
                         join pp in policies on emp.PremiumPolicyID equals pp.PremiumPolicyID
                         where tc.EmployeeID == empByDate.EmployeeID
                         where tc.DateIn == empByDate.DateIn
                         where pp.MinimumPolicy
                         orderby tc.Counter ascending
                         select new
                         {
                             tc.Counter,
                             tc.EmployeeID,
                             tc.DateIn,
                             tc.TimeIn,
                             tc.DateOut,
                             tc.TimeOut,
                             tc.TotalTime,
                             tc.Notes,
                             tc.TCOther7,
                             pp.MinimumQualifier,
                             pp.MinimumHours,
                             pp.MinimumStorageType
                         }).ToList();

                    var autoAdded = timestamps.Any(x => x.TCOther7 < 0);
                    bool added = false;
                    var toAddCount = 0;
                    if (autoAdded)
                    {
                        foreach (var x in timestamps)
                        {
                            if (x.TCOther7 < -98000)
                            {
                                added = true;
                                toAddCount = x.TCOther7 ?? 0;
                            }
                        }
                    }

                    // When both TCOther7 conditions hold, the day's last punch is dropped if its
                    // note marks it as auto-added. It is dropped from the local timeCards list and
                    // from timestamps only; ApplyPremiumPolicies passes a list built with ToList,
                    // so _timeCards still holds it.
                    if (autoAdded && added)
                    {
                        // remove the punch that was previously auto added
                        for (int i = 0; i < timestamps.Count; i++)
                        {
                            var punch = timestamps[i];                                                      
                         
                            if (i + 1 == timestamps.Count && punch.Notes == "Auto Added By Minimum Time Policy")
                            {
                                var timeCard = timeCards.FirstOrDefault(x => x.Counter == punch.Counter);
                                if (timeCard != null)
                                {
                                    timeCards.Remove(timeCard);
                                    timestamps.Remove(punch);
                                }
                            }
                        }
                    }

                    // The day's time is summed over the remaining punches. The day is processed
                    // only when some punch has TCOther7 zero or below -99000.
                    float accumulatedTimeToChk = 0.0f;

                    var notFound = false;
                    foreach (var punch in timestamps)
                    {
                        accumulatedTimeToChk += punch.TotalTime ?? 0;
                        if (punch.TCOther7 == 0 || (punch.TCOther7 < -99000))
                        {
                            notFound = true;
                        }
                    }

                    if (notFound)
                    {
                        float value = 0.0f;
                        var cn = 0;
                        foreach (var punch in timestamps)
                        {                               
                            cn++;

                            // The day total is compared with MinimumQualifier in TotalTime's unit,
                            // without conversion, and is fixed before this loop. value is
                            // therefore zero for every punch, or MinimumHours from the first punch
                            // on. Each time card's TCOther7 gets the negated value truncated to
                            // int, so 2.5 gives -2.
                            if (accumulatedTimeToChk >= punch.MinimumQualifier)
                            {
                                value = punch.MinimumHours ?? 0;
                            }

                            var timecard = timeCards.FirstOrDefault(x => x.Counter == punch.Counter);
                            var total = totals.FirstOrDefault(x => x.Counter == punch.Counter);

                            if (timecard != null)
                            {
                                timecard.TCOther7 = (int)-(value);
                            }

                            // Only the last punch changes, and only when value is positive; value
                            // is used as minutes. With MinimumStorageType, the time card and
                            // matching total end later. Otherwise a new punch and total of value
                            // minutes, starting at the last time out, are added to the context but
                            // not to the totals list, so later steps in this run do not see them.
                            if (cn == timestamps.Count && value > 0) // on the last record
                            {
                                var endDayDate = new DateTime(punch.DateOut.Value.Year, punch.DateOut.Value.Month, punch.DateOut.Value.Day,
                                   punch.TimeOut.Value.Hour, punch.TimeOut.Value.Minute, punch.TimeOut.Value.Second, punch.TimeOut.Value.Millisecond);
                                   
                                if (punch.MinimumStorageType)
                                {
                                    endDayDate = endDayDate.AddMinutes(value);

                                    timecard.DateOut = endDayDate.Date;
                                    timecard.TimeOut = endDayDate;
                                    timecard.RealTimeOut = endDayDate;

                                    total.DateOut = timecard.DateOut;
                                    total.TimeOut = timecard.TimeOut;
                                    total.RealTimeOut = timecard.RealTimeOut;
                                }
                                else
                                {
                                    // add a new punch after the last punch of the day
                                    var newTimeOut = endDayDate.AddMinutes(value);

                                    var newPunch = new Data_TimeCards_T
                                    {
                                        EmployeeID = punch.EmployeeID,
                                        TCOther7 = (int)-(value),
                                        DateIn = endDayDate.Date,
                                        TimeIn = endDayDate,
                                        RealTimeIn = endDayDate,
                                        DateOut = newTimeOut.Date,
                                        TimeOut = newTimeOut,
                                        RealTimeOut = newTimeOut,
                                        PunchType = "E",
                                        Notes = "Auto Added By Minimum Time Policy"
                                    };
                                    _context.Data_TimeCards_T.Add(newPunch);

                                    var newTotal = new CalculatedTotals_T
                                    {
                                        EmployeeID = punch.EmployeeID,
                                        DateIn = endDayDate.Date,
                                        TimeIn = endDayDate,
                                        RealTimeIn = endDayDate,
                                        DateOut = newTimeOut.Date,
                                        TimeOut = newTimeOut,
                                        RealTimeOut = newTimeOut,
                                        PunchType = "E",
                                        Notes = "Auto Added By Minimum Time Policy"
                                    };
                                    _context.CalculatedTotals_T.Add(newTotal);
                                }
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    _logger.WriteToLog("Error calculating minimum premiums.", ex);

                }

            }

            return true;
        }

        private bool ApplyWeeklyPolicy(DateTime stdate, DateTime enddate, Data_Employee_T employ, IEnumerable<CalculatedTotals_T> calcTotals,
            IEnumerable<Data_TimeCards_T> timeCards, Data_PremiumPolicy_T policy, int perioddays, bool bSuccess,
            Data_Employee_T emp)
        {
            return bSuccess;
        }

        /// <summary>
        /// Joins the date part of date with the hour, minute and second of time, dropping
        /// milliseconds. A null time gives midnight. A null date leaves year, month and day at
        /// zero, which the DateTime constructor rejects with ArgumentOutOfRangeException.
        /// </summary>
        private DateTime CombineDateTime(DateTime? date, DateTime? time)
        {
            var year = 0;
            var month = 0;
            var day = 0;
            var hour = 0;
            var minute = 0;
            var second = 0;

            if (date != null)
            {
                year = date.Value.Year;
                month = date.Value.Month;
                day = date.Value.Day;
            }

            if (time != null)
            {
                hour = time.Value.Hour;
                minute = time.Value.Minute;
                second = time.Value.Second;
            }

            return new DateTime(year, month, day, hour, minute, second);
        }

        /// <summary>
        /// Sets the in and out fields, DateIn and DateOut included, to the full date-times, and
        /// stamps the row with the clock-in. The overload below does the same for a total.
        /// </summary>
        private void SetDateTime(Data_TimeCards_T tc, DateTime timeIn, DateTime timeOut)
        {
            tc.DateIn = timeIn;
            tc.TimeIn = timeIn;
            tc.RealTimeIn = timeIn;

            tc.DateOut = timeOut;
            tc.TimeOut = timeOut;
            tc.RealTimeOut = timeOut;

            tc.TimeStamp = timeIn;
        }

        private void SetDateTime(CalculatedTotals_T c, DateTime timeIn, DateTime timeOut)
        {
            c.DateIn = timeIn;
            c.TimeIn = timeIn;
            c.RealTimeIn = timeIn;

            c.DateOut = timeOut;
            c.TimeOut = timeOut;
            c.RealTimeOut = timeOut;

            c.Timestamp = timeIn;
        }

        /// <summary>
        /// For each total holding overtime, the overtime is cut off the end of its punch into a new
        /// OVERTIME punch, while double time stays on the original. Counters are collected first
        /// with ToList, so the loop can change and add rows safely for enumeration. Returns true
        /// when at least one punch was split.
        /// </summary>
        private bool SplitPremiumTimePunches()
        {
            var mobP = false;

            foreach (int counter in _calculatedTotals
                .Where(x => x.RegularTime >= 0 && (x.OverTime > 0 || x.DoubleTime > 0)).Select(x => x.Counter).ToList())
            {

                var punchToBeUpdated = _calculatedTotals.FirstOrDefault(x => x.Counter == counter);

                var punchinTimeCards = _context.Data_TimeCards_T.FirstOrDefault(x => x.Counter == counter);

                if (punchinTimeCards != null && punchToBeUpdated != null)
                {
                    var ottime = punchToBeUpdated.OverTime ?? 0;

                    if (ottime <= 0)
                        continue;

                    // ottime was just read from OverTime, so this test reduces to zero regular
                    // time with Level7 exactly "OVERTIME".
                    if ((punchToBeUpdated.RegularTime == 0) && (punchToBeUpdated.OverTime == ottime) && (punchToBeUpdated.Level7 == "OVERTIME"))
                    {
                        continue; //this punch was already processed
                    }

                    var temp = punchinTimeCards;

                    // The original total's overtime drops to zero, because all of it moves to the
                    // new punch.
                    punchToBeUpdated.OverTime = (punchToBeUpdated.OverTime ?? 0) - ottime;

                    var ntemp = (Data_TimeCards_T) temp.Clone();

                    ntemp.ClockTime = ottime;
                    ntemp.TotalTime = ottime;
                    ntemp.Lunch = 0;

                    if (!string.IsNullOrEmpty(ntemp.CostCode))
                    {
                        // The new punch's cost code has "-01-" replaced with "-02-".
                        ntemp.CostCode = ntemp.CostCode.Replace("-01-", "-02-");
                    }

                    ntemp.Level7 = "OVERTIME";

                    var dtIn = CombineDateTime(temp.DateIn, temp.TimeIn);
                    var dtOut = CombineDateTime(temp.DateOut, temp.TimeOut);
                    // The split point is ottime hours before the clock-out. Example: a punch from
                    // 08:00 to 17:00 with 1 overtime hour becomes 08:00 to 16:00 plus a new 16:00
                    // to 17:00 punch. The original's ClockTime and TotalTime drop by 1.
                    var dtMid = dtOut.AddHours(-ottime);

                    temp.ClockTime = temp.ClockTime - ottime;
                    temp.TotalTime = temp.TotalTime - ottime;

                    punchToBeUpdated.ClockTime = temp.ClockTime;
                    punchToBeUpdated.TotalTime = temp.TotalTime;

                    SetDateTime(temp, dtIn, dtMid);
                    SetDateTime(ntemp, dtMid, dtOut);
                    SetDateTime(punchToBeUpdated, dtIn, dtMid);

                    // A new GUID in MobileID lets the inserted time card be found again after
                    // SaveChanges.
                    var mobID = Guid.NewGuid().ToString();

                    ntemp.MobileID = mobID;                   

                    _context.Data_TimeCards_T.Add(ntemp);

                    // A time card left with zero time is removed before saving, while the matching
                    // total is kept.
                    if (temp.TotalTime == 0)
                        _context.Data_TimeCards_T.Remove(temp);


                    // Each split saves twice: once for the time card changes and once for the new
                    // total.
                    _context.SaveChanges();

                    var timestampInsertedForCalcTotals =
                        _context.Data_TimeCards_T.FirstOrDefault(x => x.MobileID == mobID);

                    if (timestampInsertedForCalcTotals != null)
                    {
                        // The total returned by ConvertToCalculatedTotals for the saved card is
                        // set to all overtime and no regular time.
                        var newCalcTotal = timestampInsertedForCalcTotals.ConvertToCalculatedTotals();
                        newCalcTotal.OverTime = ottime;
                        newCalcTotal.RegularTime = 0;
                        _context.CalculatedTotals_T.Add(newCalcTotal);
                        _context.SaveChanges();
                    }

                    mobP = true;
                }
            }

            return mobP;

        }
    }
}
