/*
 * Adds a uniqueness check on an image GUID string and a lookup of an image by that GUID.
 */
using System;
using ALSARA.ORM;

namespace ALSARA.Data.Contracts.Repositories
{
    public interface IDataImagesTRepository : IRepository<Data_Images_T>
    {
        bool IsImageGuidUnique(String imageGuid);
        Data_Images_T GetImageByGuid(string imageGuid, string key, string token);
    }
}
