/*
 * Adds AddReturnKey, an add call that returns a string instead of nothing.
 */
using ALSARA.Data.Models;
using ALSARA.ORM;

namespace ALSARA.Data.Contracts.Repositories
{
    public interface IDataGpsLocationsTRepository : IRepository<Data_GPSLocations_T>
    {
        string AddReturnKey(Data_GPSLocations_T gps, string key, string token);
    }
}
