using System;
using System.Linq;
using ALSARA.Data.Contracts.Repositories;
using ALSARA.ORM;
using ALSARA.Data.Helpers;

namespace ALSARA.Data.Repositories
{
    /// <summary>
    /// Calls to the Data_GpsLocations_T table.
    /// </summary>
    public class DataGpsLocationsTRepository : Repository<Data_GPSLocations_T>, IDataGpsLocationsTRepository
    {
        public DataGpsLocationsTRepository(RequirementHelpers requirements)
            : base(requirements)
        {
        }

        /// <summary>
        /// Adds a GPS row after authentication and returns its LocationID, or "0" when
        /// authentication fails; the save waits for Commit.
        /// </summary>
        public string AddReturnKey(Data_GPSLocations_T gps, string key, string token)
        {
            // Try to add a record to the database.
            string retValue = "0";
            try
            {
                Logger.AddEntry("Add", Type);

                //conditionals for security policy
                if (!SecurityHelper.Authenticate(key, token))
                {
                    return retValue;
                }

                //check if key is unique
                var isUnique = false;
                int attempts = 0;
                // Replaces a clashing id with a new guid, up to ten tries; after ten clashes the
                // last id is kept unchecked.
                while (!isUnique && attempts < 10)
                {
                    attempts++;
                    if (DbContext.Set<Data_GPSLocations_T>().Any(x => x.LocationID == gps.LocationID))
                        gps.LocationID = Guid.NewGuid().ToString();
                    else
                        isUnique = true;
                }

                //mark a tracked entity as added, otherwise add it to the set
                var entry = DbContext.Entry(gps);
                // A tracked entity is marked Added, since adding it to the set again would
                // duplicate it.
                if (entry.State != System.Data.Entity.EntityState.Detached)
                    entry.State = System.Data.Entity.EntityState.Added;
                else
                    DbContext.Set<Data_GPSLocations_T>().Add(gps);

                // May differ from the id passed in if a clash forced a new guid.
                retValue = gps.LocationID;
            }
            catch (Exception e)
            {
                //if exception add to logger.
                Logger.AddEntry("Commit Error", e);
                // A new exception keeps the message and inner exception, but the original stack
                // trace is lost.
                throw new Exception(e.Message, e.InnerException);
            }
            return retValue;
        }
    }
}
