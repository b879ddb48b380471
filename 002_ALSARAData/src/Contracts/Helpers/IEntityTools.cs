/*
 * Declares date helpers that take a nullable DateTime; AddHours accepts either an int or a float
 * hour offset.
 */
using System;

namespace ALSARA.Data.Contracts.Helpers
{
    public interface IEntityTools
    {
        DateTime TruncateTime(DateTime? date);
        DateTime AddHours(DateTime? date, int diff);
        DateTime AddHours(DateTime? date, float diff);
        TimeSpan TimeOfDay(DateTime? date);
    }
}
