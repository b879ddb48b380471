using System;
using System.Data.Entity.Core.Objects;
using ALSARA.Data.Contracts.Helpers;

namespace ALSARA.Data.Helpers
{
    public class EntityTools : IEntityTools
    {
        /// <summary>
        /// Since DateTime datatype 'date' is 3bytes and 'datetime' is 8bytes
        /// there's no reason not to use Date in USP or Views rather than DateTime.
        /// Simply truncate the DateTime in the LINQ expression in the queries
        /// so that Entity Framework can map them to 'date'
        /// </summary>
        public DateTime TruncateTime(DateTime? date)
        {
            DateTime? truncatedDate = null;

            try
            {
                truncatedDate = EntityFunctions.TruncateTime(date);
            }

            catch { } //swallow error

            // When the canonical function gives no value, the date is truncated in memory. A null
            // date becomes DateTime.MinValue.
            if (!truncatedDate.HasValue)
                truncatedDate = LinqTruncateTime(date);

            return (truncatedDate ?? default(DateTime));
        }

        private DateTime LinqTruncateTime(DateTime? date)
        {
            return date == null ? default(DateTime) : date.Value.Date;
        }

        /// <summary>
        /// A null date or a null result comes back as default(DateTime) rather than null.
        /// </summary>
        public DateTime AddHours(DateTime? date, int diff)
        {
            var added = date.HasValue ? date.Value.AddHours(diff) : (DateTime?)null;
            return added ?? default(DateTime);
        }

        public DateTime AddHours(DateTime? date, float diff)
        {
            // Fractional hours are rounded to whole hours before the call. Math.Round uses
            // banker's rounding, so 2.5 gives 2 and 3.5 gives 4.
            var diffInt = (int)Math.Round(diff, 0);
            var added = date.HasValue ? date.Value.AddHours(diffInt) : (DateTime?)null;
            return added ?? default(DateTime);
        }

        /// <summary>
        /// Returns the hour, minute and second of the date, with fractions of a second dropped. A
        /// null date gives TimeSpan.Zero.
        /// </summary>
        public TimeSpan TimeOfDay(DateTime? date)
        {
            if (date != null)
            {
                var timeOfDay = (DateTime?)new DateTime(((DateTime)date).Year,
                                                        ((DateTime)date).Month,
                                                        ((DateTime)date).Day,
                                                        ((DateTime)date).Hour,
                                                        ((DateTime)date).Minute,
                                                        ((DateTime)date).Second);
                if (timeOfDay != null)
                {
                    var ts = ((DateTime)timeOfDay);
                    return new TimeSpan(0, ts.Hour, ts.Minute, ts.Second);
                }
            }

            return new TimeSpan();
        }
    }
}
