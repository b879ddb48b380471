/*
 * Collapses an employee's paired clock punches into single combined time-card rows when the two
 * punches lie within a company-configured number of minutes. ProcessPunches groups the cards by
 * employee. Each employee's pass first truncates timestamps to the minute, then repeatedly pairs
 * the earliest unconsumed in punch of a kind with the earliest later out punch of the matching
 * kind, for both I/O and LO/LI pairs. Each qualifying pair is replaced in the context by one
 * record built by MatchPunch, which merges fields, notes, locations and images. A shared list of
 * consumed Counter values keeps any card from being paired twice, and the context is saved after
 * all employees are processed.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Drawing;
using System.IO;
using System.Linq;
using ALSARA.Data.Helpers;
using ALSARA.ORM;

namespace ALSARA.Processes
{
    public class MatchPunches : IMatchPunches
    {
        private readonly ALSARAContext _context;
        private readonly Logger _logger;
        private readonly string _customCode;
        private readonly MatchPunchesRequirements _requirements;
        /// <summary>
        /// Read once at construction from the first company row, and supplies both match thresholds
        /// in minutes.
        /// </summary>
        private readonly Company_T _company;
        public MatchPunches(MatchPunchesRequirements requirements)
        {
            _context = requirements.Context;
            _logger = requirements.Logger;
            _customCode = requirements.CustomCode;
            _requirements = requirements;
            if (_requirements.Progress == null)
            {
                // Replaced by a no-op so that Progress is never null for code that invokes it.
                _requirements.Progress = (s, i, j) => {};
            }
            _company = _context.Company_T.FirstOrDefault();
        }

        public bool ProcessPunches(List<Data_TimeCards_T> timeCards)
        {
            var wasSuccessful = true;

            //Always start with first punch as In
            #region Loop through each employee's time cards to attempt to match punches

            var empIds = timeCards.Select(x => x.EmployeeID).Distinct();
            foreach (var empId in empIds)
            {
                // The &= keeps going after an employee fails, so one error marks the whole run
                // unsuccessful without skipping the remaining employees.
                wasSuccessful &= ProcessEmployeeTimeCards(timeCards, empId);
            }
            // Persists every added and removed card in one save. With an empty list no employee is
            // processed, and the method still saves and returns true.
            _context.SaveChanges();

            #endregion

            return wasSuccessful;
        }
        private void StandardizeTimeStamps(List<Data_TimeCards_T> timeCards)
        {
            foreach (var tc in timeCards)
            {
                if (tc.TimeStamp.HasValue)
                {
                    // Drops seconds and fractions, so 08:07:45.300 becomes 08:07:00; the time is
                    // truncated, not rounded.
                    tc.TimeStamp = ReturnRoundedDateTime(tc.TimeStamp.Value);
                }
                else
                {
                    // Without a stamp, one is built from the in side's date plus RealTimeIn's
                    // clock time, then from the out side. A card with neither keeps a null stamp,
                    // which later comparisons never match.
                    if (tc.DateIn.HasValue && tc.RealTimeIn.HasValue)
                    {
                        tc.TimeStamp = ReturnRoundedDateTime(tc.DateIn.Value, tc.RealTimeIn.Value);
                    }
                    else
                    {
                        if (tc.DateOut.HasValue && tc.RealTimeOut.HasValue)
                        {
                            tc.TimeStamp = ReturnRoundedDateTime(tc.DateOut.Value, tc.RealTimeOut.Value);
                        }
                    }
                }
            }
        }
        private static DateTime ReturnRoundedDateTime(DateTime t)
        {
            return new DateTime(t.Year, t.Month, t.Day, t.Hour, t.Minute, 0);
        }
        private static DateTime ReturnRoundedDateTime(DateTime d, DateTime t)
        {
            return new DateTime(d.Year, d.Month, d.Day, t.Hour, t.Minute, 0);
        }
        private IOrderedEnumerable<Data_TimeCards_T> SortTimeCards(List<Data_TimeCards_T> timeCards, List<int> processedTimeCards)
        {
            // The query is deferred, so each enumeration re-reads processedTimeCards and skips
            // cards consumed after the query was built.
            var filteredTimeCards = timeCards.Where(x => !processedTimeCards.Contains(x.Counter)).OrderBy(x => x.TimeStamp);

            if (_customCode.ToUpper() == "SUMMIT")
            {
                // Uses the same filter and order, with Level8 breaking ties between cards that
                // share a minute.
                filteredTimeCards = timeCards.Where(x => !processedTimeCards.Contains(x.Counter)).OrderBy(x => x.TimeStamp).ThenBy(x => x.Level8);
            }

            return filteredTimeCards;
        }
        private bool ProcessEmployeeTimeCards(List<Data_TimeCards_T> timeCards, string empId)
        {
            var successful = true;

            try
            {
                // Returns success without touching anything when the employee has no cards.
                if (timeCards.All(x => x.EmployeeID != empId))
                {
                    return successful;
                }

                // Normalizes the whole list, not only this employee's cards, before any timestamp
                // comparison.
                StandardizeTimeStamps(timeCards);

                var employeeTimeCards = timeCards.Where(x => x.EmployeeID == empId).ToList();
                var processedTimeCards = new List<int>();

                // While false, the first pair found needs an out punch strictly after the in
                // punch; after that, equal stamps are allowed. The custom code below allows equal
                // stamps from the first pair on.
                var isPastFirstPunch = false;

                var employeeTimeCardsCount = employeeTimeCards.Count;

                if (_customCode.ToUpper() == "SUMMIT")
                {
                    isPastFirstPunch = true;
                }

                // Each pass consumes at most one I/O pair and one LO/LI pair, so as many passes as
                // there are cards is enough to reach every pair. Passes that find nothing simply
                // return.
                for (var j = 0; j < employeeTimeCardsCount; j++)
                {
                    ProcessNextPunch(employeeTimeCards, processedTimeCards, ref isPastFirstPunch, "I", "O");
                    ProcessNextPunch(employeeTimeCards, processedTimeCards, ref isPastFirstPunch, "LO", "LI");
                }
            }
            catch (Exception ex)
            {
                _logger.AddEntry("Error ProcessEmployeeTimeCards EmployeeID: " + empId, ex);
                successful = false;
            }

            return successful;
        }
        /// <summary>
        /// Replaces the earliest unconsumed inPunchType punch and the earliest unconsumed
        /// outPunchType punch at or after it with one merged card, when their span fits the
        /// threshold.
        /// </summary>
        private void ProcessNextPunch(List<Data_TimeCards_T> filteredTimeCards, List<int> processedTimeCards, ref bool isPastFirstPunch, string inPunchType, string outPunchType)
        {
            var sortedTimeCards = SortTimeCards(filteredTimeCards, processedTimeCards);

            var inPunch = sortedTimeCards.FirstOrDefault(x => x.PunchType == inPunchType && !processedTimeCards.Contains(x.Counter));

            if (inPunch == null)
            {
                return;
            }

            // A null stamp on either side makes the lifted comparison false. No pair then forms,
            // so the Value reads below never see null.
            var outPunch = sortedTimeCards.FirstOrDefault(x => x.PunchType == outPunchType && x.TimeStamp >= inPunch.TimeStamp && !processedTimeCards.Contains(x.Counter));
            if (!isPastFirstPunch)
            {
                outPunch = sortedTimeCards.FirstOrDefault(x => x.PunchType == outPunchType && x.TimeStamp > inPunch.TimeStamp && !processedTimeCards.Contains(x.Counter));
                // The flag is shared by ref across both pair kinds, so it flips after the first in
                // punch of either kind that gets this far.
                isPastFirstPunch = true;
            }

            if (outPunch == null)
            {
                return;
            }

            // Both punches are marked consumed before the checks below, so a pair rejected there
            // is never retried.
            processedTimeCards.Add(inPunch.Counter);
            processedTimeCards.Add(outPunch.Counter);
            if (sortedTimeCards.Any(x => x.TimeStamp > inPunch.TimeStamp && x.TimeStamp < outPunch.TimeStamp && x.Counter != inPunch.Counter && x.Counter != outPunch.Counter && (x.PunchType == inPunchType || x.PunchType == outPunchType)))
            {
                return;
            }

            var ts = outPunch.TimeStamp.Value.Subtract(inPunch.TimeStamp.Value);

            if (inPunch.PunchType.StartsWith("LO"))
            {
                ts = -inPunch.TimeStamp.Value.Subtract(outPunch.TimeStamp.Value);
            }

            // The threshold is in minutes. A missing value gives 0, so only punches in the same
            // minute merge.
            var threshold = _company.MatchPunchesThreshold ?? 0;

            var employee = _context.Data_Employee_T.FirstOrDefault(x => x.EmployeeID == outPunch.EmployeeID);
            if (employee != null)
            {
                // Employees whose home department is 200 use MatchPunchesThresholdEquipment
                // instead.
                if (employee.HomeDepartment == "200")
                {
                    threshold = _company.MatchPunchesThresholdEquipment ?? 0;
                }
            }

            // Example: in 08:00 and out 08:12 with threshold 15 gives 12 minutes, so one combined
            // card replaces both. With the out punch at 08:20, both cards stay as they are.
            if (ts.TotalMinutes >= 0 && ts.TotalMinutes <= threshold)
            {
                var newPunch = MatchPunch(inPunch, outPunch, ts);

                newPunch.ModDate = DateTime.Now;
                _context.Data_TimeCards_T.Add(newPunch);
                // Removal marks the source rows for deletion on the next save. They stay in the
                // in-memory list, where the consumed list keeps them from reuse.
                _context.Data_TimeCards_T.Remove(inPunch);
                _context.Data_TimeCards_T.Remove(outPunch);
            }
        }
        /// <summary>
        /// Builds the combined card. Identity and home fields come from the in punch, and dates and
        /// times from their own side. Most descriptive fields come from SelectValue: the in punch's
        /// value when non-empty, otherwise the out punch's. Hours fields hold tsDiff in hours, so
        /// 12 minutes gives 0.2.
        /// </summary>
        private Data_TimeCards_T MatchPunch(Data_TimeCards_T tcIn, Data_TimeCards_T tcOut, TimeSpan tsDiff)
        {
            var newTc = new Data_TimeCards_T();

            var inDate = tcIn.DateIn;
            var outDate = tcOut.DateOut;
            var inTime = tcIn.RealTimeIn;
            var outTime = tcOut.RealTimeOut;
            newTc.EmployeeID = tcIn.EmployeeID;
            newTc.ClockID = tcIn.ClockID;
            if (tcIn.DeviceCode == tcOut.DeviceCode)
            {
                newTc.DeviceCode = tcIn.DeviceCode;
            }
            else
            {
                // Differing devices are both kept, as In:A|Out:B.
                newTc.DeviceCode = string.Format("In:{0}|Out:{1}", tcIn.DeviceCode, tcOut.DeviceCode);
            }
            newTc.DateIn = inDate;
            newTc.ActualTimeIn = newTc.TimeIn = newTc.RealTimeIn = inTime;
            newTc.DateOut = outDate;
            newTc.TimeOut = newTc.ActualTimeOut = newTc.RealTimeOut = outTime;
            newTc.EmployeeActive = tcOut.EmployeeActive;
            newTc.EmpHomeDept = tcIn.EmpHomeDept;
            newTc.EmpHomeDepartment = tcIn.EmpHomeDepartment;
            newTc.EmpHomeDivision = tcIn.EmpHomeDivision;
            newTc.EmployeeActive = tcIn.EmployeeActive;
            newTc.PunchType = "C";
            newTc.IsEdited = tcIn.IsEdited || tcOut.IsEdited;
            newTc.ClockTime = (float)tsDiff.TotalHours;
            newTc.TotalTime = (float)tsDiff.TotalHours;
            newTc.Department = SelectValue(tcIn.Department, tcOut.Department);
            newTc.Job = SelectValue(tcIn.Job, tcOut.Job);
            newTc.Phase = SelectValue(tcIn.Phase, tcOut.Phase);
            newTc.CostCode = SelectValue(tcIn.CostCode, tcOut.CostCode);
            if (_customCode.ToUpper() == "ZALVABEX")
            {
                // For ZALVABEX this value stands; the punches' own TCOther5 fills it only when the
                // out punch has no cost code.
                newTc.TCOther5 = SelectValue(tcOut.CostCode);
            }
            newTc.Level7 = SelectValue(tcIn.Level7, tcOut.Level7);
            newTc.Level8 = SelectValue(tcIn.Level8, tcOut.Level8);
            newTc.Level9 = SelectValue(tcIn.Level9, tcOut.Level9);
            newTc.TCOther1 = SelectValue(tcIn.TCOther1, tcOut.TCOther1);
            newTc.TCOther2 = SelectValue(tcIn.TCOther2, tcOut.TCOther2);
            newTc.TCOther3 = SelectValue(tcIn.TCOther3, tcOut.TCOther3);
            newTc.TCOther4 = SelectValue(tcIn.TCOther4, tcOut.TCOther4);
            newTc.TCOther5 = newTc.TCOther5 ?? SelectValue(tcIn.TCOther5, tcOut.TCOther5);
            newTc.TCOther6 = SelectValue(tcIn.TCOther6, tcOut.TCOther6);
            newTc.TCOther7 = SelectValue(tcIn.TCOther7, tcOut.TCOther7);
            newTc.TCOther8 = SelectValue(tcIn.TCOther8, tcOut.TCOther8);
            // When both notes are present they are joined as "in / out"; otherwise whichever one
            // exists is used.
            newTc.Notes = !String.IsNullOrEmpty(tcIn.Notes) && !String.IsNullOrEmpty(tcOut.Notes) ? string.Format("{0} / {1}", tcIn.Notes, tcOut.Notes) : SelectValue(tcIn.Notes, tcOut.Notes);
            newTc.Units = SelectValue(tcOut.Units, null);
            // Each side falls back to NONE, giving for example IN:12,OUT:NONE.
            newTc.LocationID = String.Format("IN:{0},OUT:{1}", SelectValue(tcIn.LocationID, "NONE"), SelectValue(tcOut.LocationID, "NONE"));
            newTc.MobileID = String.Format("IN:{0},OUT:{1}", SelectValue(tcIn.MobileID, "NONE"), SelectValue(tcOut.MobileID, "NONE"));

            // When both punches carry an image, the two stored images are placed side by side in a
            // new image row, and its guid becomes the card's ImageID.
            if (!String.IsNullOrEmpty(tcIn.ImageID) && !String.IsNullOrEmpty(tcOut.ImageID))
            {
                Data_Images_T newImage = null;
                try
                {
                    var imageIn = _context.Data_Images_T.FirstOrDefault(x => x.ImageGuid == tcIn.ImageID);
                    var imageOut = _context.Data_Images_T.FirstOrDefault(x => x.ImageGuid == tcOut.ImageID);

                    // GDI+ reads a bitmap's stream for the bitmap's whole life, so the streams stay open.
                    var bitmapIn = new Bitmap(new MemoryStream(imageIn.Image));
                    var bitmapOut = new Bitmap(new MemoryStream(imageOut.Image));

                    var mergeImages = MergeImages(new List<Bitmap> { bitmapIn, bitmapOut });

                    newImage = new Data_Images_T
                    {
                        CreateDate = DateTime.Now,
                        ImageGuid = Guid.NewGuid().ToString(),
                        Image = ImageToByte(mergeImages),
                        ModDate = DateTime.Now
                    };
                    mergeImages.Dispose();
                    bitmapIn.Dispose();
                    bitmapOut.Dispose();

                    _context.Data_Images_T.Add(newImage);
                    // Saved here so the image row exists. This save also writes every other
                    // pending change in the context, such as earlier merges.
                    _context.SaveChanges();

                    newTc.ImageID = newImage.ImageGuid;
                }
                catch (Exception)
                {
                    // An image that failed to save is no longer tracked, so the final save keeps the batch.
                    if (newImage != null)
                        _context.Entry(newImage).State = EntityState.Detached;
                    // On any failure, the card records both source image ids instead.
                    newTc.ImageID = String.Format("IN:{0},OUT:{1}", SelectValue(tcIn.ImageID, "NONE"), SelectValue(tcOut.ImageID, "NONE"));
                }
            }
            else if (!String.IsNullOrEmpty(tcIn.ImageID))
            {
                newTc.ImageID = tcIn.ImageID;
            }
            else if (!String.IsNullOrEmpty(tcOut.ImageID))
            {
                newTc.ImageID = tcOut.ImageID;
            }

            // For DORVALIN, Level7 comes only from the out punch and is kept only if it parses as
            // a number, re-rendered in double form; otherwise it is null.
            if (_customCode.ToUpper() == "DORVALIN")
            {
                newTc.Level7 = null;

                if (!String.IsNullOrEmpty(tcOut.Level7))
                {
                    double number = 0;
                    if (double.TryParse(tcOut.Level7, out number))
                    {
                        newTc.Level7 = number.ToString();
                    }
                }
            }

            // Only an LO in punch produces a lunch card.
            if (tcIn.PunchType != "LO")
            {
                return newTc;
            }

            // A lunch pair becomes an LC card. Lunch and ClockTime hold the span in hours, and
            // TotalTime is 0.
            newTc.Lunch = (float)tsDiff.TotalHours;
            newTc.TotalTime = 0;
            newTc.ClockTime = newTc.Lunch;
            newTc.PunchType = "LC";

            return newTc;
        }
        /// <summary>
        /// Empty strings count as missing, so two empty inputs give null rather than an empty
        /// string.
        /// </summary>
        private static string SelectValue(string first, string second = null)
        {
            if (!string.IsNullOrEmpty(first)) return first;
            if (!string.IsNullOrEmpty(second)) return second;

            return null;
        }
        private static int? SelectValue(int? first, int? second)
        {
            return first ?? second;
        }
        private static float? SelectValue(float? first, float? second)
        {
            return first ?? second;
        }

        public static byte[] ImageToByte(Image img)
        {
            var converter =  new ImageConverter();
            return (byte[])converter.ConvertTo(img, typeof(byte[]));
        }

        /// <summary>
        /// Lays images out left to right, with width the sum and height the tallest. For example,
        /// 640x480 and 320x600 give 960x600, with the second image drawn at x=640; area below a
        /// shorter image is left blank.
        /// </summary>
        private static Bitmap MergeImages(IEnumerable<Bitmap> images)
        {
            // The sequence is materialized once because it is walked twice.
            var enumerable = images as IList<Bitmap> ?? images.ToList();

            var width = 0;
            var height = 0;

            foreach (var image in enumerable)
            {
                width += image.Width;
                height = image.Height > height ? image.Height : height;
            }

            var bitmap = new Bitmap(width, height);

            using (var g = Graphics.FromImage(bitmap))
            {
                var localWidth = 0;
                foreach (var image in enumerable)
                {
                    g.DrawImage(image, localWidth, 0);
                    localWidth += image.Width;
                }
            }
            return bitmap;
        }
    }
}
