/*
 * Moves time card clock times by whole-hour offsets read from server and device time zone option
 * rows. ShiftTimeBasedOnTimeZones shifts TimeIn and TimeOut through ShiftDateTimeBasedOnTimeZones
 * and copies each result into its Real field. It also copies them into the Actual fields when the
 * PreserveActualTimeStamp option exists and does not read as true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ALSARA.ORM;

namespace ALSARA.Data.Helpers
{
    public class TimeCardHelpers
    {

        public static void ShiftTimeBasedOnTimeZones(Data_TimeCards_T tc, IEnumerable<DMSystem_Options_Apps> appOptions, IEnumerable<Data_GlobalOptions_T> globalOptions)
        {
            if (tc.TimeIn != null)
            {
                tc.TimeIn = ShiftDateTimeBasedOnTimeZones(tc.TimeIn, appOptions, globalOptions);
                tc.RealTimeIn = tc.TimeIn;
            }
            if (tc.TimeOut != null)
            {
                tc.TimeOut = ShiftDateTimeBasedOnTimeZones(tc.TimeOut, appOptions, globalOptions);
                tc.RealTimeOut = tc.TimeOut;
            }

            // Without this row the Actual fields are left untouched. With it, a null TimeIn or
            // TimeOut also nulls the matching Actual field.
            var preserveOption = globalOptions.FirstOrDefault(x => x.KeyField == "PreserveActualTimeStamp");
            if (preserveOption != null)
            {
                var preserveFlag = true;
                // TryParse sets the flag to false for any text other than true or false.
                Boolean.TryParse(preserveOption.ValueField, out preserveFlag);
                if (!preserveFlag)
                {
                    tc.ActualTimeIn = tc.TimeIn;
                    tc.ActualTimeOut = tc.TimeOut;
                }
            }
        }


        public static DateTime? ShiftDateTimeBasedOnTimeZones(DateTime? date, IEnumerable<DMSystem_Options_Apps> appOptions, IEnumerable<Data_GlobalOptions_T> globalOptions)
        {
            if (date == null)
            {
                return date;
            }
            var serverTimeZoneOption = globalOptions.FirstOrDefault(x => x.KeyField == "ServerTimeZone");
            var useDaylightSavingsTimeOption = globalOptions.FirstOrDefault(x => x.KeyField == "UseDaylightSavingsTime");
            var deviceAppOption = appOptions.FirstOrDefault(x => x.Type == "ALL" &&
                                                                   x.Action == "CONFIG" &&
                                                                   x.Level == "DEVICETIMEZONE");
            var useDstTimeAppOption = appOptions.FirstOrDefault(x => x.Type == "ALL" &&
                                                                   x.Action == "CONFIG" &&
                                                                   x.Level == "USEDAYLIGHTSAVINGSTIME");
            // If either zone offset is missing, the value is returned unshifted rather than
            // raising an error.
            if (deviceAppOption == null || serverTimeZoneOption == null)
            {
                return date;
            }

            var tzDiff = 0;
            var tzDiffDevice = 0;
            var useDstServer = false;
            var useDstDevice = false;
            // Unparseable offsets give 0, and each DST flag stays false when its option is absent
            // or unreadable.
            int.TryParse(deviceAppOption.Value, out tzDiffDevice);
            int.TryParse(serverTimeZoneOption.ValueField, out tzDiff);
            if (useDstTimeAppOption != null)
            {
                bool.TryParse(useDstTimeAppOption.Value, out useDstDevice);
            }
            if (useDaylightSavingsTimeOption != null)
            {
                bool.TryParse(useDaylightSavingsTimeOption.ValueField, out useDstServer);
            }

            // DST is judged for the server's local zone at the current moment, not at the card's
            // date, and adds one hour to each side whose flag is set.
            if (TimeZoneInfo.Local.IsDaylightSavingTime(DateTime.Now))
            {
                if (useDstServer)
                {
                    tzDiff += 1;
                } 
                if(useDstDevice)
                {
                    tzDiffDevice += 1;
                }
            }            

            // Example with server -5, device -8 and no DST: 12:00 becomes 17:00, then 09:00. With
            // both DST flags set during DST, -4 and -7 still give 09:00.
            var d1 = date.Value.AddHours(-1 * tzDiff);            
            return d1.AddHours(tzDiffDevice);
        }

    }
}
