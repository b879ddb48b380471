/*
 * Handles stored images identified by ImageGuid: adds are skipped when the GUID is already stored,
 * and fetching by GUID requires authentication.
 */
using System.Linq;
using ALSARA.Data.Contracts.Repositories;
using ALSARA.ORM;
using ALSARA.Data.Helpers;

namespace ALSARA.Data.Repositories
{
    /// <summary>
    /// Class to work against the Data_Images_T table.
    /// </summary>
    public class DataImagesTRepository : Repository<Data_Images_T>, IDataImagesTRepository
    {
        public DataImagesTRepository(RequirementHelpers requirement)
            : base(requirement)
        {

        }

        public override void Add(Data_Images_T entity, string key, string token)
        {
            // Any queries the database, so rows added earlier in the same unit of work and not yet
            // committed are not seen here. A matching GUID returns silently without calling the
            // base Add.
            if (DbContext.Data_Images_T.Any(x => x.ImageGuid == entity.ImageGuid))
                return;
            base.Add(entity, key, token);
        }

        public Data_Images_T GetImageByGuid(string imageGuid, string key, string token)
        {
            if (SecurityHelper.Authenticate(key, token))
            {
                return DbContext.Data_Images_T.FirstOrDefault(x => x.ImageGuid == imageGuid);
            }
            // A failed authentication gives the same null as an image that is not found.
            return null;
        }

        public bool IsImageGuidUnique(string imageGuid)
        {
            // Returns true when the table is empty.
            return DbContext.Data_Images_T.All(x => x.ImageGuid != imageGuid);
        }

    }
}
