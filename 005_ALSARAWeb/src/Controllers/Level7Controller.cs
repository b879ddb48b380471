/*
 * Serves level-7 codes as lookup lists. Get returns every code with its order as ID, sorted by
 * code, while GetSearch filters by a substring of code or description and returns one page of the
 * result.
 */
using ALSARA.Data.Contracts;
using ALSARA.Data.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;

namespace ALSARA.Web.Controllers
{
    public class Level7Controller : ApiControllerBase
    {
        public Level7Controller(IDMDBUow uow)
        {
            Uow = uow;
            Init();
        }

        // GET api/level7
        public IEnumerable<Level7> Get(string key, string token)
        {
            // A null Level7_Order becomes ID -1, and sorting is by code, not by that order value.
            var level7s = Uow.Level7s.GetAll(key, token)
                .Select(c => new Level7()
                {
                    ID = c.Level7_Order ?? -1,
                    Code = c.Level7,
                    Description = c.Level7_Desc
                });
            return level7s.OrderBy(x => x.Code);

        }

        /// <summary>
        /// Get level items - 'level7s' by search query
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        [ActionName("search")]
        public IEnumerable<LevelItem> GetSearch(string text, int take, int skip, string key, string token)
        {
            IEnumerable<ALSARA.ORM.Data_Level7_T> list;
            // Null or empty text skips filtering, so paging then runs over all codes.
            if (String.IsNullOrEmpty(text))
            {
                list = Uow.Level7s.GetAll(key, token);
            }
            else
            {
                list = Uow.Level7s.GetAll(key, token).Where(x => x.Level7.Contains(text) || x.Level7_Desc.Contains(text));

            }
            // Skip runs before Take: skip 20 with take 10 yields the 21st through 30th item.
            return list.Select(c =>
            {
                return new LevelItem()
                {
                    Code = c.Level7,
                    Description = c.Level7_Desc
                };

            }).Skip(skip).Take(take);


        }
    }
}
