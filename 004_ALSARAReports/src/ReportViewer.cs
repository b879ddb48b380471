/*
 * Renders Crystal Reports defined in .dmreport archives and streams the export to an HTTP
 * response. GetReport loads the .rpt file from ReportRetrieve and picks a data source for it. That
 * source is the archive's SQL with placeholders filled in or, when no SQL exists, a DataSet built
 * from the unit of work's repositories. Subreports get data the same way, known parameters are
 * then set, and the report is exported. SQL is assembled by replacing {{...}} placeholders, with
 * user values quoted and single quotes doubled. GetSelectionList runs the select-by list query,
 * and a static helper maps format names to export types.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using ALSARA.Data.Contracts;
using ALSARA.Data.Models;
using ALSARA.Helpers;
using ALSARA.ORM;
using ALSARA.Reports.Models;

namespace ALSARA.Reports
{
    public class ReportViewer
    {
        /// <summary>
        /// Null when built with the single-argument constructor; GetReport exports to this
        /// response.
        /// </summary>
        HttpResponse _response;
        IDMDBUow _uow;

        public ReportViewer(IDMDBUow uow)
        {
            _uow = uow;
            _response = null;
        }

        public ReportViewer(IDMDBUow uow, HttpResponse response)
        {
            _uow = uow;
            _response = response;
        }

        #region Report View
        public void GetReport(ReportViewerRequirements requirements)
        {
            try
            {
                using var crystalReport = new ReportDocument();
                // Records that SelectByValue already holds a quoted list, so it is not wrapped in
                // quotes a second time below.
                var selectByValueIsList = false;

                // A value that looks like a JSON string array, such as ["A","B'C"], is rewritten
                // to 'A','B''C' for an IN list. If deserialization fails, the raw value is kept
                // and later quoted as one value.
                if (!string.IsNullOrEmpty(requirements.SelectByValue) 
                    && requirements.SelectByValue.Contains("[") 
                    && requirements.SelectByValue.Contains("]")
                    && requirements.SelectByValue.Contains("\""))
                {
                    try
                    {
                        var valueList = ObjectHelpers.Deserialize<List<string>>(requirements.SelectByValue);
                        var valueString = "";
                        foreach (var value in valueList)
                        {
                            if (!string.IsNullOrEmpty(valueString))
                            {
                                valueString += ",";
                            }
                            valueString += string.Format("'{0}'", EscapeSqlValue(value));
                        }
                        requirements.SelectByValue = valueString;
                        selectByValueIsList = true;
                    }
                    catch (Exception ex)
                    {
                        _uow.Logger().AddEntry("Error converting select by list", ex);
                    }
                }

                var fileName = requirements.ReportRetrieve.GetReportFileName(requirements.ID);
                var querySql = requirements.ReportRetrieve.GetReportQueryAll(requirements.ID);

                // With a select-by value, Query_Item.sql replaces Query_All.sql when two
                // conditions hold. The item query must exist, and the SelectBy text must equal a
                // configured DisplayText exactly (case-sensitive, unlike GetSelectionList).
                // {{SELECTQUERY}} becomes that option's SelectQuery, and {{VALUE}} becomes 'X' or
                // the prepared list.
                if (!string.IsNullOrEmpty(requirements.SelectByValue))
                {
                    var itemQuerySql = requirements.ReportRetrieve.GetReportQueryItem(requirements.ID);
                    var selectByReference = requirements.ReportConfiguration.SelectBy.FirstOrDefault(x => x.DisplayText == requirements.SelectBy);
                    if (!string.IsNullOrEmpty(itemQuerySql) && selectByReference != null)
                    {
                        var valueString = string.Format("'{0}'", EscapeSqlValue(requirements.SelectByValue));
                        if (selectByValueIsList)
                        {
                            valueString = requirements.SelectByValue;
                        }
                        querySql = itemQuerySql
                            .Replace("{{SELECTQUERY}}", selectByReference.SelectQuery)
                            .Replace("{{VALUE}}", valueString);
                    }
                }

                crystalReport.Load(fileName);

                // Empty SQL, with neither an item query nor Query_All.sql, falls back to the
                // standard DataSet.
                if (!string.IsNullOrEmpty(querySql))
                {
                    // Standard placeholders are filled before filters are inserted. Placeholders
                    // inside filter Where fragments are therefore left as written, and comment
                    // stripping only sees the archive's SQL.
                    var query = ReplaceQueryStandardPlaceholders(querySql, requirements);
                    query = ApplyQueryFilters(query, requirements.ReportConfiguration.FilterLevels, requirements.Filters);
                    _uow.Logger().AddEntry(string.Format("Report Query: {0}", query));
                    var sqlReader = _uow.GetDataReader(query);
                    crystalReport.SetDataSource(sqlReader);
                }
                else
                {
                    crystalReport.SetDataSource(BuildStandardDataSet(requirements));
                }

                // Subreports are fed only when the report has any.
                if (crystalReport.Subreports.Count > 0)
                {
                    LoadSubReportsDataSources(crystalReport, requirements);
                }

                // Each parameter is set only when the report defines a field with exactly that
                // name; SortBy is always "ID".
                if (HasParameter(crystalReport.ParameterFields, "DateFirst"))
                {
                    crystalReport.SetParameterValue("DateFirst", requirements.Start);
                }
                if (HasParameter(crystalReport.ParameterFields, "DateLast"))
                {
                    crystalReport.SetParameterValue("DateLast", requirements.End);
                }
                if (HasParameter(crystalReport.ParameterFields, "SortBy"))
                {
                    crystalReport.SetParameterValue("SortBy", "ID");
                }

                crystalReport.ExportToHttpResponse(requirements.Format, _response, requirements.Attach, "REPORT");
            }
            catch (Exception ex)
            {
                _uow.Logger().AddEntry("Error In ReportViewer", ex);
            }
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a '...' literal; for example O'Neil
        /// becomes O''Neil. Null stays null, which string.Format renders as ''.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Adds " AND &lt;Where&gt;" for each filter whose Level equals an upper-cased configured
        /// level, so filter levels must already be upper case. For example, level "JOB" with items
        /// 100 and 200 and Where "JobID IN ({{FILTERITEMS}})" gives " AND JobID IN ('100','200')".
        /// With no matching filters, {{FILTERTEXT}} becomes "".
        /// </summary>
        private string ApplyQueryFilters(string sql, List<FilterConfigItem> filterLevels, List<FilterItem> filters)
        {
            var sqlFilterText = "";
            foreach (var filter in filters)
            {
                var filterLevel = filterLevels.FirstOrDefault(x => x.Level.ToUpper() == filter.Level);
                if (filterLevel != null)
                {
                    var validItemsText = "";
                    foreach (var validItem in filter.ValidItems)
                    {
                        if (!string.IsNullOrEmpty(validItemsText))
                        {
                            validItemsText += ",";
                        }
                        validItemsText += string.Format("'{0}'", EscapeSqlValue(validItem));
                    }
                    sqlFilterText += " AND " + filterLevel.Where.Replace("{{FILTERITEMS}}", validItemsText);
                }
            }

            return sql.Replace("{{FILTERTEXT}}", sqlFilterText);
        }

        /// <summary>
        /// Subreport i uses Query_All_Sub{i}.sql with standard placeholders but no filters, or the
        /// standard DataSet when that entry is missing. One failure stops the remaining subreports
        /// and is logged.
        /// </summary>
        public void LoadSubReportsDataSources(ReportDocument selReport, ReportViewerRequirements requirements)
        {
            try
            {
                for (var i = 0; i < selReport.Subreports.Count; i++)
                {
                    var querySql = requirements.ReportRetrieve.GetReportQueryAll(requirements.ID, i);
                    if (!string.IsNullOrEmpty(querySql))
                    {
                        var query = ReplaceQueryStandardPlaceholders(querySql, requirements);

                        var sqlReader = _uow.GetDataReader(query);
                        selReport.Subreports[i].SetDataSource(sqlReader);
                    }
                    else
                    {
                        selReport.Subreports[i].SetDataSource(BuildStandardDataSet(requirements));
                    }
                }
            }
            catch (Exception ex)
            {
                _uow.Logger().AddEntry("Error In ReportViewer.LoadSubReportsDataSources", ex);
            }
        }

        /// <summary>
        /// The name comparison is exact and case-sensitive.
        /// </summary>
        public bool HasParameter(ParameterFields fields, string text)
        {
            return fields.Cast<ParameterField>().Any(field => field.Name == text);
        }

        public string ReplaceQueryStandardPlaceholders(string sql, ReportViewerRequirements requirements)
        {
            if (sql.Contains("*/"))
            {
                sql = sql.Substring(sql.LastIndexOf("*/") + 2);
            }
            sql = sql.Replace("'%{{SEARCHTEXT}}%'", string.Format("'%{0}%'", EscapeSqlValue(requirements.SearchText)));
            sql = sql.Replace("'%{{SEARCHTEXT}}'", string.Format("'%{0}'", EscapeSqlValue(requirements.SearchText)));
            sql = sql.Replace("'{{SEARCHTEXT}}%'", string.Format("'{0}%'", EscapeSqlValue(requirements.SearchText)));
            sql = sql.Replace("'{{SEARCHTEXT}}'", string.Format("'{0}'", EscapeSqlValue(requirements.SearchText)));
            return sql.Replace("{{SEARCHTEXT}}", string.Format("'{0}'", EscapeSqlValue(requirements.SearchText)))
                .Replace("{{ENDDATE}}", string.Format("'{0}'", requirements.End.ToString("yyyy-MM-dd")))
                .Replace("{{STARTDATE}}", string.Format("'{0}'", requirements.Start.ToString("yyyy-MM-dd")));
        }

        /// <summary>
        /// Builds seven tables under fixed names, each list filtered by key and token. Timecards
        /// and totals are limited to the request period and the filtered employees, jobs, phases,
        /// cost codes and departments. On error, the tables added so far are returned.
        /// </summary>
        public DataSet BuildStandardDataSet(ReportViewerRequirements requirements)
        {

            var dataSet = new DataSet();
            try
            {
                var key = requirements.Key;
                var token = requirements.Token;
                var departments = _uow.Departments.GetFilteredResults(key, token).ToList();
                var jobs = _uow.Jobs.GetFilteredResults(key, token).ToList();
                var phases = _uow.Phases.GetFilteredResults(key, token).ToList();
                var costCodes = _uow.CostCodes.GetFilteredResults(key, token).ToList();
                var employees = _uow.Employees.GetFilteredResults(key, token).ToList();

                // HomeDepartments reuses the same department list as Departments.
                var timecardFilter = new TimeCardFilters
                {
                    EmployeeIds = employees.Select(x => x.EmployeeID).ToList(),
                    CostCodes = costCodes,
                    Departments = departments,
                    HomeDepartments = departments,
                    Jobs = jobs,
                    Phases = phases,
                    PeriodBegin = requirements.Start,
                    PeriodEnd = requirements.End
                };

                var timecards = _uow.TimeCards.GetFilteredTimeCards(timecardFilter).ToList();
                var calculatedTotals = _uow.CalculatedTotals.GetFilteredCalculatedTotals(timecardFilter).ToList();

                var employeeTable = employees.ConvertToDataTable();
                employeeTable.TableName = "Data_Employee_T";
                dataSet.Tables.Add(employeeTable);

                var departmentTable = departments.ConvertToDataTable();
                departmentTable.TableName = "Data_Department_T";
                dataSet.Tables.Add(departmentTable);

                var jobTable = jobs.ConvertToDataTable();
                jobTable.TableName = "Data_Job_T";
                dataSet.Tables.Add(jobTable);

                var phaseTable = phases.ConvertToDataTable();
                phaseTable.TableName = "Data_Phase_T";
                dataSet.Tables.Add(phaseTable);

                var costCodeTable = costCodes.ConvertToDataTable();
                costCodeTable.TableName = "Data_CostCode_T";
                dataSet.Tables.Add(costCodeTable);

                var timecardsTable = timecards.ConvertToDataTable();
                timecardsTable.TableName = "Data_TimeCards_T";
                dataSet.Tables.Add(timecardsTable);

                var calculatedTotalsTable = calculatedTotals.ConvertToDataTable();
                calculatedTotalsTable.TableName = "CalculatedTotals_T";
                dataSet.Tables.Add(calculatedTotalsTable);
            }
            catch (Exception ex)
            {
                _uow.Logger().AddEntry("Error In BuildStandardDataSet", ex);
            }

            return dataSet;
        }
        #endregion

        #region Selection List
        /// <summary>
        /// Returns an empty list when the configuration is missing, no option matches SelectBy
        /// (case-insensitive), or an error occurs. Filters are applied first, then {{SELECTBY}}
        /// becomes the option's ListQuery, then standard placeholders are filled, so placeholders
        /// inside ListQuery and Where fragments are replaced too.
        /// </summary>
        public IEnumerable<SelectByItem> GetSelectionList(ReportViewerRequirements requirements)
        {
            var returnList = new List<SelectByItem>();

            try
            {
                var retrieve = requirements.ReportRetrieve;
                var config = retrieve.GetReportConfigurationFromFile(requirements.ID);
                if (config == null)
                {
                    return returnList;
                }

                var configItem = config.SelectBy.FirstOrDefault(x => string.Equals(x.DisplayText, requirements.SelectBy, StringComparison.CurrentCultureIgnoreCase));
                if (configItem == null)
                {
                    return returnList;
                }

                var sql = retrieve.GetReportSelectQuery(requirements.ID);
                sql = ApplyQueryFilters(sql, requirements.ReportConfiguration.FilterLevels, requirements.Filters);
                sql = sql.Replace("{{SELECTBY}}", configItem.ListQuery);
                sql = ReplaceQueryStandardPlaceholders(sql, requirements);

                // Each row must supply Display and ID columns.
                var sqlReader = _uow.GetDataReader(sql);
                while (sqlReader.Read())
                {
                    returnList.Add(new SelectByItem
                    {
                        Display = sqlReader["Display"].ToString(),
                        ID = sqlReader["ID"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                _uow.Logger().AddEntry("Error In ReportViewer", ex);
            }

            return returnList;
        }
        #endregion

        #region Export Format
        /// <summary>
        /// Matching ignores case, and unrecognised names give NoFormat; a null argument throws at
        /// ToUpper.
        /// </summary>
        public static ExportFormatType ConvertStringtoExportFormatType(string type)
        {
            var returnType = ExportFormatType.NoFormat;
            switch (type.ToUpper())
            {
                case "PDF":
                    returnType = ExportFormatType.PortableDocFormat;
                    break;
                case "RTF":
                    returnType = ExportFormatType.RichText;
                    break;
                case "EXCEL":
                    returnType = ExportFormatType.Excel;
                    break;
                case "TEXT":
                    returnType = ExportFormatType.Text;
                    break;
                case "WORD":
                    returnType = ExportFormatType.WordForWindows;
                    break;
                case "CSV":
                    returnType = ExportFormatType.CharacterSeparatedValues;
                    break;
                case "TAB":
                    returnType = ExportFormatType.TabSeperatedText;
                    break;
                case "CRYSTALREPORT":
                    returnType = ExportFormatType.CrystalReport;
                    break;
            }

            return returnType;
        } 
        #endregion



    }
}
