/*
 * Serves vendors from Uow.Vendors. Get returns the full list sorted by code, and GetSearch returns
 * a text-filtered, paged list of LevelItem. Both pass key and token to the repository.
 */
using ALSARA.Data.Contracts;
using ALSARA.Data.Models;
using ALSARA.ORM;
using System.Linq;
using System.Web.Http;

namespace ALSARA.Web.Controllers
{
    public class VendorsController : ApiControllerBase
    {
        public VendorsController(IDMDBUow uow)
        {
            this.Uow = uow;
            this.Init();
        }

        public System.Collections.Generic.IEnumerable<Vendor> Get(string key, string token)
        {
            // Every vendor gets ID -1, so VendorID, carried in Code, is the only value that tells
            // vendors apart.
            return Uow.Vendors.GetAll(key, token).Select(c => new Vendor()
            {
                ID = -1,
                Code = c.VendorID,
                Description = c.VendorDesc
            }).OrderBy(x => x.Code);
        }

        [ActionName("search")]
        public System.Collections.Generic.IEnumerable<LevelItem> GetSearch(string text, int take, int skip, string key, string token)
        {
            System.Collections.Generic.IEnumerable<Data_Vendor_T> results;

            // Null or empty text skips filtering, so paging covers every vendor.
            if (string.IsNullOrEmpty(text))
            {
                results = Uow.Vendors.GetAll(key, token);
            }
            else
            {
                // Matches on VendorID or VendorDesc containing the text.
                results = Uow.Vendors.GetAll(key, token).Where(x => x.VendorID.Contains(text) || x.VendorDesc.Contains(text));
            }
            // Skip comes before Take without a sort, so skip=10 and take=10 give the second ten in
            // the repository's order.
            return results.Select(c => new LevelItem() { Code = c.VendorID, Description = c.VendorDesc })
                .Skip(skip)
                .Take(take);
        }
    }
}
