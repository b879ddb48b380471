/*
 * Accepts batches of GPS locations from mobile clients and stores them, answering with one
 * acceptance record per location. Put rejects the whole call with a single "None" record when the
 * list is empty or the key and token fail authentication. Otherwise each location is time-shifted,
 * stamped, added and committed on its own, so a location that throws is reported in its own record
 * while the others still go through.
 */
using ALSARA.Data.Contracts;
using ALSARA.Data.Helpers;
using ALSARA.Data.Models;
using ALSARA.ORM;
using System;
using System.Collections.Generic;
using System.Web.Http;

namespace ALSARA.Web.Controllers
{
    public class GpsLocationsController : ApiControllerBase
    {
        public GpsLocationsController(IDMDBUow uow)
        {
            Uow = uow;
            Init();
        }

        // GET api/gpslocations
        public bool Get()
        {
            return true;
        }

        [ActionName("add")]
        public List<AcceptanceValue> Put(List<Data_GPSLocations_T> locs, string key, string token)
        {
            List<AcceptanceValue> values = new List<AcceptanceValue>();

            // The data check runs before authentication, so an empty batch reports missing data
            // even when the credentials are bad.
            if (locs == null || locs.Count == 0)
            {
                values.Add(new AcceptanceValue()
                {
                    IsAccepted = false,
                    MobileID = "None",
                    Status = "Missing or invalid location data."
                });

                return values;
            }
            if (!Uow.SecurityTokens.Authenticate(key, token))
            {
                values.Add(new AcceptanceValue()
                {
                    IsAccepted = false,
                    MobileID = "None",
                    Status = "Authentication Error"
                });
                return values;

            }

            foreach (Data_GPSLocations_T loc in locs)
            {
                AcceptanceValue val = new AcceptanceValue() { MobileID = loc.LocationID, IsAccepted = false, Status = "" };
                try
                {
                    // The timestamp is shifted using the time-zone settings from the app and
                    // global options before it is stored.
                    loc.Timestamp = TimeCardHelpers.ShiftDateTimeBasedOnTimeZones(loc.Timestamp, Uow.AppOptions.GetFilteredList(key, token), Uow.GlobalOptions.List(key, token));
                    var clientLocationId = loc.LocationID;
                    loc.ModDate = DateTime.Now;
                    var storedKey = Uow.GpsLocations.AddReturnKey(loc, key, token);
                    Uow.Commit();
                    val.IsAccepted = true;
                    // Status carries the stored key only when it differs from the client's
                    // LocationID, so an empty Status on an accepted record means the client's ID
                    // was kept.
                    if (storedKey != clientLocationId)
                        val.Status = storedKey;
                }
                catch (Exception ex)
                {
                    val.IsAccepted = false;
                    val.Status = ex.Message;
                }
                values.Add(val);
            }
            return values;
        }

    }
}
