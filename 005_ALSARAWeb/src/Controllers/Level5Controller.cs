/*
 * Serves cost codes as Level5 rows, each joined to the code of its job (Level3) and phase
 * (Level4). Both actions first load the caller's filtered jobs and phases into lists. They then
 * map each filtered cost code through GetJobCode and GetPhaseCode, which look up those lists by
 * ID. Get returns every row ordered by code, while the search action filters by text and returns
 * one page.
 */
using ALSARA.Data.Contracts;
using ALSARA.Data.Models;
using ALSARA.ORM;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;

namespace ALSARA.Web.Controllers
{
    public class Level5Controller : ApiControllerBase
    {
        /// <summary>
        /// Stores the injected unit of work, which every action reads through Uow.
        /// </summary>
        public Level5Controller(IDMDBUow uow)
        {
            Uow = uow;
            Init();
        }

        public IEnumerable<Level5> Get(string key, string token)
        {
            // Jobs and phases are loaded into lists once per request, and every cost-code row then
            // does a linear FirstOrDefault over them.
            var jobs = Uow.Jobs.GetFilteredResults(key, token).ToList();
            var phases = Uow.Phases.GetFilteredResults(key, token).ToList();
            // A cost code with no job or phase gets 0 for the missing ID and "" for its code.
            var lines = Uow.CostCodes.GetFilteredResults(key, token).ToList().Select(c => new Level5
            {
                ID = c.CostCodeID,
                Code = c.CostCode,
                Description = c.Description,
                Level3 = c.Job ?? 0,
                Level4 = c.PhaseID ?? 0,
                Level3Code = GetJobCode(jobs, c.Job),
                Level4Code = GetPhaseCode(phases, c.PhaseID)
            }).OrderBy(x => x.Code);

            return lines;
        }

        /// <summary>
        /// Returns the JobCode of the first job whose JobID equals id, or "" when id is null or no
        /// job matches; for example, id 7 with no job 7 loaded gives "".
        /// </summary>
        string GetJobCode(IEnumerable<Data_Job_T> jobs, int? id)
        {
            if (!id.HasValue)
            {
                return "";
            }
            var result = "";
            var job = jobs.FirstOrDefault(x => x.JobID == id);
            if (job != null)
            {
                result = job.JobCode;
            }
            return result;
        }

        /// <summary>
        /// Same lookup as GetJobCode, but over phases by PhaseID, giving "" for a null or unmatched
        /// id.
        /// </summary>
        string GetPhaseCode(IEnumerable<Data_Phase_T> phases, int? id)
        {
            if (!id.HasValue)
            {
                return "";
            }
            var result = "";
            var phase = phases.FirstOrDefault(x => x.PhaseID == id);
            if (phase != null)
            {
                result = phase.PhaseCode;
            }
            return result;
        }

        [ActionName("search")]
        public IEnumerable<LevelItem> GetSearch(string text, int take, int skip, string key, string token)
        {
            var jobs = Uow.Jobs.GetFilteredResults(key, token).ToList();
            var phases = Uow.Phases.GetFilteredResults(key, token).ToList();
            IEnumerable<Data_CostCode_T> results;
            // Null or empty text skips filtering, so paging runs over all filtered cost codes.
            if (string.IsNullOrEmpty(text))
            {
                results = Uow.CostCodes.GetFilteredResults(key, token);
            }
            else
            {
                // Substring match on either the code or the description; a row that matches both
                // still appears once.
                results = Uow.CostCodes.GetFilteredResults(key, token)
                    .Where(x => x.CostCode.Contains(text) || x.Description.Contains(text));
            }
            // Skip and Take run after the projection, so skip 20 and take 10 yields the 21st to
            // 30th matching rows.
            return results.Select(c => new LevelItem
            {
                ID = c.CostCodeID,
                Code = c.CostCode,
                Description = c.Description,
                Level3 = c.Job ?? 0,
                Level4 = c.PhaseID ?? 0,
                Level3Code = GetJobCode(jobs, c.Job),
                Level4Code = GetPhaseCode(phases, c.PhaseID)
            }).Skip(skip).Take(take);
        }
    }
}
