/*
 * Exposes report configurations to authenticated clients and runs reports from them. GetList
 * returns the configurations with file names and query text removed, Post returns the selectable
 * values for a posted report item, Get renders a stored report straight into the current HTTP
 * response, and Put saves a report request under a fresh unique ID and returns it. Each action
 * checks the key and token first and falls back to null, "0" or an empty message when they fail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Web;
using System.Web.Http;
using ALSARA.Data.Contracts;
using ALSARA.Data.Models;
using ALSARA.ORM;

using ALSARA.Reports;
using ALSARA.Reports.Models;
using ALSARA.Reports.Models.ResponseMessages;
using Ninject.Activation;

namespace ALSARA.Web.Controllers
{
    public class ReportsController : ApiControllerBase
    {
        string _directory;

        public ReportsController(IDMDBUow uow)
        {
            Uow = uow;
            // The report folder is the trimmed ReportLocation setting resolved against the
            // application base directory.
            _directory = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Properties.Settings.Default.ReportLocation.Trim());
            Init();
        }


        public HttpResponseMessage Get(string id, string key, string token, string value ="")
        {
            // When authentication fails nothing is written and the client receives an empty
            // message.
            if (Uow.Authenticate(key, token))
            {
                
                ReportRetrieve retriever = new ReportRetrieve(Uow, _directory);
                ReportViewer viewer = new ReportViewer(Uow, System.Web.HttpContext.Current.Response);
                // The report item is loaded by id from the database; a non-empty value then
                // overrides the requirements' SelectByValue.
                var reqs = ReportViewerRequirements.BuildRequirements(retriever.GetReportItemFromDatabase(id, key, token), retriever, key, token);
                if (!String.IsNullOrEmpty(value))
                    reqs.SelectByValue = value;
                viewer.GetReport(reqs);
            }

            // A message without content: the web host keeps what the viewer wrote.
            return new HttpResponseMessage();
        }

        /// <summary>
        /// Gets available ReportConfigurations
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ReportConfiguration> GetList(string key, string token)
        {
            if (Uow.Authenticate(key, token))
            {
                ReportRetrieve retriever = new ReportRetrieve(Uow, _directory);
                var reports = retriever.GetReportConfigurationList();
                foreach (var report in reports)
                {
                    // Strip unnecessary Items from Report Configs
                    report.FileName = null;
                    foreach (var item in report.SelectBy)
                    {
                        // Upper-casing and removing spaces let any spacing or case of an IN list
                        // match: "where id in (@ids)" becomes "WHEREIDIN(@IDS)", which contains
                        // "IN(" and is reported as MULTI; any other query is SINGLE.
                        var caseSafeQuery = item.SelectQuery.ToUpper().Replace(" ", "");
                        string type = (caseSafeQuery.Contains("IN(")) ? "MULTI" : "SINGLE";
                        // remove selectqueries
                        item.ListQuery = null;
                        // SelectQuery is reused to carry that type, so clients never receive the
                        // query text.
                        item.SelectQuery = type;
                    }

                    // Strip Filtering Queries
                    foreach (var item in report.FilterLevels)
                    {
                        item.Where = null;
                    }
                }
                return reports;
            }

            return null;
         }

        
        

        /// <summary>
        /// Gets the key items for the SelectByData for this report
        /// </summary>
        /// <param name="reportItem"></param>
        /// <returns></returns>
        public IEnumerable<SelectByItem> Post(ReportItem reportItem, string key, string token)
        {
            if (Uow.Authenticate(key, token))
            {
                ReportRetrieve retriever = new ReportRetrieve(Uow, _directory);
                ReportViewer viewer = new ReportViewer(Uow, System.Web.HttpContext.Current.Response);
                var reqs = ReportViewerRequirements.BuildRequirements(reportItem, retriever, key, token);

                // Requirements come from the posted item, not from a database lookup as in Get.
                return viewer.GetSelectionList(reqs);
            }

            return null;

        }

        /// <summary>
        /// Saves report as URL-accessible link
        /// </summary>
        /// <param name="reportItem"></param>
        /// <returns></returns>
        public string Put(ReportItem reportItem, string key, string token)
        {
            
            try
            {
                if (Uow.Authenticate(key, token))
                {
                    // Saved items carry a DeleteAfter of seven days from now; FilterItems are
                    // serialized only when present and otherwise left unset.
                    DMSystem_Reports_Item item = new DMSystem_Reports_Item()
                    {
                        Attach = reportItem.Attach,
                        DeleteAfter = DateTime.Now.AddDays(7),
                        End = reportItem.End,
                        Format = reportItem.Format,
                        Identifier = reportItem.Identifier,
                        ModDate = DateTime.Now,
                        SearchText = reportItem.SearchText,
                        SelectBy = reportItem.SelectBy,
                        Start = reportItem.Start,
                    };

                    if (reportItem.FilterItems != null)
                    {
                        item.FilterItems = Helpers.ObjectHelpers.Serialize(reportItem.FilterItems);
                    }

                    var itemId = Guid.NewGuid().ToString();
                    // Fresh GUIDs are drawn until none matches an existing ItemId among the items
                    // returned for this key and token.
                    while (Uow.ReportItems.GetAll(key, token).Any(x => x.ItemId == itemId))
                    {
                        itemId = Guid.NewGuid().ToString(); 
                    }

                    item.ItemId = itemId;
                    Uow.ReportItems.Add(item, key, token);
                    Uow.Commit();

                    return itemId;
                }
            }
            catch(Exception ex)
            {
                Uow.Logger().AddEntry("Error in ReportsController.Put", ex);
                
            }
            // Reached on failed authentication or on any exception, which is logged first; "0"
            // tells the client no item was saved.
            return "0";
        }
    }
}
