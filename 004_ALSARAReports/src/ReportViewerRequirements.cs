/*
 * Bundles what ReportViewer needs for one request, built from a stored ReportItem, the retriever,
 * and the key and token.
 */
using System;
using System.Collections.Generic;
using CrystalDecisions.Shared;
using ALSARA.Reports.Models;

namespace ALSARA.Reports
{
    public class ReportViewerRequirements
    {
        public string ID;
        public string Key;
        public string Token;

        public List<FilterItem> Filters;
        public ReportConfiguration ReportConfiguration;
        public ReportRetrieve ReportRetrieve;
        public ExportFormatType Format;
        public bool Attach;
        public DateTime Start;
        public DateTime End;
        public string SearchText;
        public string SelectBy;
        public string SelectByValue;

        /// <summary>
        /// Format is trimmed first, and null becomes "", which maps to NoFormat; for example " pdf
        /// " gives PortableDocFormat. The configuration is read afresh from the archive, and
        /// SelectByValue is left null here.
        /// </summary>
        public static ReportViewerRequirements BuildRequirements(ReportItem reportItem, ReportRetrieve retrieve, string key, string token)
        {
            return new ReportViewerRequirements
            {
                Attach = reportItem.Attach,
                End = reportItem.End,
                Format = ReportViewer.ConvertStringtoExportFormatType((reportItem.Format ?? "").Trim()),
                ID = reportItem.Identifier,
                Key = key,
                ReportConfiguration = retrieve.GetReportConfigurationFromFile(reportItem.Identifier),
                ReportRetrieve = retrieve,
                SearchText = reportItem.SearchText,
                SelectBy = reportItem.SelectBy,
                Start = reportItem.Start,
                Token = token,
                Filters = reportItem.FilterItems
            };
        }
    }
}
