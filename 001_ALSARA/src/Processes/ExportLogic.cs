/*
 * Builds the text of payroll export lines from time-card rows, one field at a time, by looking
 * values up in the time-card row, in the reference tables the caller assigns, in a named table of
 * the data set, or through an SQL query on the OLE DB connection. The six-argument RetrieveValue
 * reads one layout row, with TableName, Field, Length and SplitOn columns. It handles the special
 * kinds IIF, Boolean, Formula, DateString, StringBuilder and Lookup, or else the column format
 * given by strType, and appends the result to the line passed in. GetField reads operand tokens
 * for IIF and Boolean. The two-argument RetrieveValue resolves named fields and is also called
 * from Formula, StringBuilder and the mockup overload. Results depend on state shared across
 * calls: i picks the hour bucket and pay code, promptcnt walks through answer, linecnt feeds
 * Count, and strType tells GetLine how to join fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using ALSARA.Data.Models;
using System.IO;
using System.Xml.Serialization;
using System.Data.OleDb;
using System.Runtime.Serialization.Json;
using System.Windows.Forms;
using System.Windows;
using ALSARA.Helpers;

namespace ALSARA.Processes
{
    /// <summary>
    /// One instance keeps mutable state between calls (i, promptcnt, linecnt, strType, the opened
    /// Connection, and Level7 values written back into rows), so what a call returns can depend on
    /// calls made before it on the same instance.
    /// </summary>
    public  class ExportLogic
    {
        private readonly ParseHelpers _parseHelpers;
        private readonly LogsHelpers _logsHelpers;
        /// <summary>
        /// Used only by the Lookup kind, which finds a table in this set by the name given in the
        /// lookup's JSON.
        /// </summary>
        private readonly DataSet _dataSet;
        
        /// <summary>
        /// Each pay code is either a literal or a bracketed column name such as "[PunchType]". The
        /// "Pay Code" case of RetrieveValue reads that column from the row for the bracketed form,
        /// while GetField's "[Pay Code]" returns the text as it is.
        /// </summary>
        public string RegPayCode;
        public string OTPayCode;
        public string DTPayCode;

        /// <summary>
        /// Reference tables the caller must assign before any field that reads them is resolved; a
        /// table left null makes that field throw. Each lookup keeps the first row that matches and
        /// ignores the rest.
        /// </summary>
        public DataTable Data_CostCode_T;
        public DataTable Data_CraftBilling_T;
        public DataTable Data_EmpClassRate_T;
        public DataTable Data_Employee_T;
        public DataTable Data_EmployeeByJob_T;
        public DataTable Data_EquipRate_T;
        public DataTable Data_Job_T;
        public DataTable Data_JobRate_T;
        public DataTable Data_PayType_T;
        public DataTable Data_Phase_T;
        public DataTable Data_TimeCards_T;
        /// <summary>
        /// Opened only when needed by an "Sql:" field, and left open so later queries reuse it.
        /// </summary>
        public OleDbConnection Connection;

        /// <summary>
        /// Count emits linecnt + 1, so a zero-based counter of 0 becomes "1" in the file.
        /// </summary>
        public int linecnt;
        /// <summary>
        /// Prompt answers are read in order, starting at promptcnt, by the "Prompt" case and by the
        /// default fallback for unknown field names.
        /// </summary>
        public string[] answer;
        /// <summary>
        /// Moves forward one each time an answer is read; it is never reset here, so the caller
        /// controls where reading starts.
        /// </summary>
        public int promptcnt;
        public DateTime PeriodStartDate;
        public DateTime PeriodEndDate;
        /// <summary>
        /// The layout name GetLine joins fields with; the fixed/CSV RetrieveValue overload sets it
        /// from its strType parameter.
        /// </summary>
        public string strType;        

        /// <summary>
        /// Selects the hour bucket for the current pass: 1 reads RegularTime, 2 OverTime, 3
        /// DoubleTime, 4 OtherDollars (Formula only) and 5 OtherHours. It also drives the pay code
        /// and the SQL hour type. Any other value falls back to the default of each switch.
        /// </summary>
        public int i; // for finding pay code

        public ExportLogic(ParseHelpers parseHelpers, LogsHelpers logsHelpers, DataSet dataSet)
        {
            this._parseHelpers = parseHelpers;
            this._logsHelpers = logsHelpers;
            this._dataSet = dataSet;
        }

        /// <summary>
        /// Tries three sources in turn and returns the first one found: a rate keyed by the row's
        /// job code with EquipID equal to EmployeeID, then a rate keyed by the job's JobOther1 with
        /// EquipID equal to EmpOther1, then the row's own PayRate. For example, if scenario 1 finds
        /// nothing and scenario 2 finds a rate "85.00", the result is 85.
        /// </summary>
        private double GetEquipmentRate(DataRow rowData)
        {
            double eqRate = 0;
            _logsHelpers.WriteToLog("Being Retrieving Equipment Rate for " + rowData["EmployeeID"].ToString());

            _logsHelpers.WriteToLog("Try Scenario 1");

            #region Scenario 1
            // Scenario 1 try using Job from Curr Job
            string strEqRate = "";

            // The join pairs each job with every equipment rate whose LookupKey equals that job's
            // JobCode. The two Where calls then keep only pairs for this row's job and equipment.
            var jobEqRate = from job in Data_Job_T.AsEnumerable()
                            join er in Data_EquipRate_T.AsEnumerable() on job.Field<string>("JobCode") equals er.Field<string>("LookupKey")
                            select new { job, er };

            jobEqRate = jobEqRate.Where(c => c.job.Field<string>("JobCode") == rowData.Field<string>("Job"));
            jobEqRate = jobEqRate.Where(c => c.er.Field<string>("EquipID") == rowData.Field<string>("EmployeeID"));

            var q = jobEqRate.Select(c => c.er);

            // When several rates match, the first one in table order is used.
            if (q.ToList().Count > 0)
            {
                // Return Equiment Rate
                _logsHelpers.WriteToLog("Scenario 1 Success");
                strEqRate = q.First()["Rate"].ToString();
            }
            else
            {
                #endregion

                #region Scenario 2

                // Scenario 2 try using Phase from Curr Job
                _logsHelpers.WriteToLog("Try Scenario 2");
                var jobEqRate2 = from job in Data_Job_T.AsEnumerable()
                                 join er in Data_EquipRate_T.AsEnumerable() on job.Field<string>("JobOther1") equals er.Field<string>("LookupKey")
                                 select new { job, er };     

                // The job is still matched on JobCode; only the join key switches to JobOther1.
                jobEqRate2 = jobEqRate2.Where(c => c.job.Field<string>("JobCode") == rowData.Field<string>("Job"));
                jobEqRate2 = jobEqRate2.Where(c => c.er.Field<string>("EquipID") == rowData.Field<string>("EmpOther1"));

                var r = jobEqRate2.Select(c => c.er);

                if (r.ToList().Count > 0)
                {
                    // Return Equiment Rate
                    _logsHelpers.WriteToLog("Scenario 2 Success");
                    strEqRate = r.First()["Rate"].ToString();
                }
                else
                {
                    #endregion

                    #region Scenario 3

                    //Scenario 3 Just return rate from TimeCards
                    _logsHelpers.WriteToLog("Try Scenario 3");

                    // A null PayRate gives an empty string here, which the parse below turns into
                    // 0.
                    strEqRate = rowData["PayRate"].ToString();
                    _logsHelpers.WriteToLog("Scenario 3 Success");
                }

                #endregion
            }

            // A rate that will not parse leaves eqRate at 0 and does not throw.
            double.TryParse(strEqRate, out eqRate);

            _logsHelpers.WriteToLog("End Retrieving Equipment Rate.");
            return eqRate;
        }

        /// <summary>
        /// Returns the hours with two decimals, for example 7.5 as "7.50". Zero, unparsable or
        /// missing values give an empty string, so a row with 0 overtime leaves the field blank.
        /// Any exception, such as a missing column, is swallowed and also gives "".
        /// </summary>
        private string HoursRetrieve(DataRow rowData, string field)
        {
            string value = "";
            try
            {
                double hours = 0;
                double.TryParse(rowData[field].ToString(), out hours);
                // An exact zero is skipped on purpose, so an empty field and a zero field look the
                // same in the output.
                if (hours != 0)
                {
                    value = string.Format("{0:0.00}", hours);
                }
            }
            catch { }
            return value;
        }

        /// <summary>
        /// Reads one IIF or Boolean operand. Text without a leading "[" is a literal, and "Null" is
        /// an empty literal. Bracketed tags are either named special cases or a column name. The
        /// "(Reg/OT/DT)" test comes before the generic column branch, so "[Hours (Reg/OT/DT)]"
        /// never reaches it.
        /// </summary>
        private string GetField(DataRow row, string field)
        {
            string value = "";

            // Retrieving field based on metatag
            if (!field.StartsWith("["))
            {
                if (field == "Null")
                {
                    value = "";
                }
                else
                {
                    value = field;
                }
            }
            else if (field == "[Blank]")
            {
                value = "";
            }
            else if (field == "[DayOfWeek]")
            {
                // Maps .NET's Sunday = 0 to 7, so Monday is "1" and Sunday is "7". The "DayOfWeek"
                // case of RetrieveValue numbers Sunday as 1 instead.
                int dayOfWeek = (int)row.Field<DateTime>("DateIn").DayOfWeek;
                if (dayOfWeek == 0) // Doesn't accept a 0 here
                    dayOfWeek = 7;
                value = dayOfWeek.ToString();
            }
            else if (field == "[JGLCode]")
            {
                value = "";
                // Returns the first job row with this job code. No job, or a null JGLCode, gives
                // an empty string.
                DataRow rowJobs = Data_Job_T.Select("JobCode='" + row["Job"].ToString() + "'").FirstOrDefault();
                if (rowJobs == null)
                {
                    value = "";
                }
                else if (rowJobs["JGLCode"] == null || rowJobs["JGLCode"] == DBNull.Value)
                {
                    value = "";
                }
                else
                {
                    value = rowJobs["JGLCode"].ToString();
                }
            }
            else if (field == "[RegularTime]")
            {
                value = HoursRetrieve(row, "RegularTime");
            }
            else if (field == "[OverTime]")
            {
                value = HoursRetrieve(row, "OverTime");
            }
            else if (field == "[DoubleTime]")
            {
                value = HoursRetrieve(row, "DoubleTime");
            }
            else if (field == "[Pay Code]")
            {
                // Level7 is the marker the IIF branch sets to "OT" or "DT" on passes 2 and 3, so
                // an IIF that refers to "[Pay Code]" picks up the overtime or doubletime code on
                // those passes.
                if (row["Level7"].ToString() == "OT" || row["Level7"].ToString() == "Overtime")
                {
                    value = OTPayCode;
                }
                else if (row["Level7"].ToString() == "DT" || row["Level7"].ToString() == "Doubletime")
                {
                    value = DTPayCode;
                }
                else
                {
                    // Check if they have a mapping on the paychex side
                    var pt1 = from p in Data_PayType_T.AsEnumerable()
                              where p.Field<string>("PayType") == row["PunchType"].ToString()
                              where p.Field<string>("ExportAs") != null
                              select p;

                    if (pt1.ToArray().Length == 0)
                    {
                        value = RegPayCode;
                    }
                    else
                    {
                        value = pt1.First().Field<string>("ExportAs").ToString();
                    }
                }
            }
            else if (field.Contains("(Reg/OT/DT)"))
            {
                // Ignores the pass and always formats TotalTime with at least two integer digits:
                // 8.5 becomes "08.50" and an unparsable value becomes "00.00".
                double totalTime = 0;
                double.TryParse(row["TotalTime"].ToString(), out totalTime);
                value = string.Format("{0:00.00}", totalTime);

            }
            else
            {
                // Retrieve Value based on Column Tag
                field = field.Substring(1, field.Length - 2);

                if (row.Table.Columns.Contains(field))
                {
                    // A DBNull value renders as an empty string.
                    value = (row[field] ?? string.Empty).ToString();
                }
            }

            return value;
        }

        // For Mockup (Plain Text) Exports
        public string RetrieveValue(DataRow rowFields, DataRow rowData)
        {
            string field = rowFields.Field<string>("Field");
            return RetrieveValue(field, rowData);
        }

        /// <summary>
        /// Converts the JSON text to UTF-16 bytes and reads it back with the data-contract JSON
        /// serializer. The Lookup kind uses it to read its ExportLookupItem. Malformed JSON throws,
        /// and nothing here catches it.
        /// </summary>
        public static T Deserialize<T>(string jsonString)
        {
            using (MemoryStream ms = new MemoryStream(Encoding.Unicode.GetBytes(jsonString)))
            {
                return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(ms);
            }
        }

        public string RetrieveValue(string field, DataRow rowData)
        {
            // This marker stays in the output when no branch sets a value: an "Sql:" query that is
            // skipped, a Pay Code with i of 4 or 5 and no mapping, or an unknown field once the
            // answers run out.
            string value = "****NONE****";

            switch (field)
            {
                case "Zero fill":
                    value = "0";
                    break;
                case "Space fill":
                    value = " ";
                    break;
                case "Blank":
                    value = "";
                    break;
                case "Chr":
                    value = field.ToString();
                    break;
                case "Count":
                    // linecnt itself is not changed here; the caller advances it between lines.
                    value = (linecnt + 1).ToString();
                    break;
                case "Prompt":
                    // answer must be set and hold an entry at promptcnt, or this throws; unlike
                    // the default branch, there is no bounds check here.
                    value = answer[promptcnt];
                    promptcnt++;
                    break;
                case "RegularTime":
                    value = HoursRetrieve(rowData, "RegularTime");
                    break;
                case "OverTime":
                    value = HoursRetrieve(rowData, "OverTime");
                    break;
                case "DoubleTime":
                    value = HoursRetrieve(rowData, "DoubleTime");
                    break;
                case "PeriodStartDate":
                    // ToShortDateString follows the current culture, so the same date can render
                    // differently on different machines.
                    value = PeriodStartDate.ToShortDateString();
                    break;
                case "PeriodEndDate":
                    value = PeriodEndDate.ToShortDateString();
                    break;
                case "EquipRate":
                    // Uses default double formatting, so 45.5 becomes "45.5" and 40 becomes "40",
                    // with no fixed decimals.
                    double eqRate = GetEquipmentRate(rowData);
                    value = eqRate.ToString();
                    break;
                case "Week Ending Date":
                    value = PeriodEndDate.ToShortDateString();
                    break;

                // Custom fields
                case "Account":
                    // Takes the first five characters of the job code and adds "-5010": job
                    // "12345-01" becomes "12345-5010". A job code shorter than five characters
                    // makes Substring throw.
                    value = rowData["Job"].ToString().Substring(0, 5) + "-5010";
                    break;
                case "JGLCode":
                    value = GetField(rowData, "[JGLCode]");
                    break;
                case "Model # (Equip # in Phase)":
                    {
                        string employeeID = "";
                        // Finds the employee whose EmployeeID equals this row's Phase value and
                        // returns that employee's LastName. If there is no match, the result is an
                        // empty string.
                        var q = from eq in Data_Employee_T.AsEnumerable()
                                where eq.Field<string>("EmployeeID") == rowData.Field<string>("Phase")
                                select eq;
                        if (q != null && q.Count() > 0)
                        {
                            employeeID = q.First()["LastName"].ToString();
                        }
                        value = employeeID;
                    }
                    break;
                case "CCOther2":
                    {
                        string costCode = "";
                        // Matches on cost code alone and returns the CCOther2 of the first match,
                        // or "" if there is none.
                        var q = from cc in Data_CostCode_T.AsEnumerable()
                                where cc.Field<string>("CostCode") == rowData.Field<string>("CostCode")
                                select cc;
                        if (q != null && q.Count() > 0)
                        {
                            costCode = q.First()["CCOther2"].ToString();
                        }
                        value = costCode;
                    }
                    break;
                case "JobOther2":
                    {
                        string jobOther2 = "";
                        // Rows whose JobOther2 is null are skipped, so a later row for the same
                        // job can still supply a value.
                        var q = from c in Data_Job_T.AsEnumerable()
                                where c.Field<string>("JobCode") == rowData.Field<string>("Job") && c.Field<string>("JobOther2") != null
                                select c;
                        if (q.ToList().Count > 0)
                        {
                            jobOther2 = q.First()["JobOther2"].ToString();
                        }
                        value = jobOther2;
                    }
                    break;
                case "JobRate":
                    {
                        string jobRate = "";

                        // Joins jobs to their job rates by JobID, then keeps the rate whose Class
                        // equals the row's TCOther6 for this row's job.
                        var jobRateTuples = from job in Data_Job_T.AsEnumerable()
                                            join jr in Data_JobRate_T.AsEnumerable() on job.Field<int?>("JobID") equals jr.Field<int?>("JobID")
                                            select new { job, jr };

                        jobRateTuples = jobRateTuples.Where(c => c.job.Field<string>("JobCode") == rowData.Field<string>("Job")
                            && c.jr.Field<string>("Class") == rowData.Field<string>("TCOther6"));


                        var jobRates = jobRateTuples.Select(c => c.jr);

                        if (jobRates.ToList().Count > 0)
                        {

                            jobRate = jobRates.First()["Rate"].ToString();
                        }

                        value = jobRate;
                    }
                    break;
                case "JobDesc":
                    {
                        string jobDesc = "";
                        // Returns the Description of the first job with this job code, or "" if
                        // there is none.
                        var q = from job in Data_Job_T.AsEnumerable()
                                where job.Field<string>("JobCode") == rowData.Field<string>("Job")
                                select job;
                        if (q.ToList().Count > 0)
                        {
                            jobDesc = q.First()["Description"].ToString();
                        }
                        value = jobDesc;
                    }
                    break;
                case "PhaseDesc":
                    {
                        string phaseDesc = "";
                        // Returns the Description of the first phase whose PhaseCode equals the
                        // row's Phase, or "" if there is none.
                        var q = from phase in Data_Phase_T.AsEnumerable()
                                where phase.Field<string>("PhaseCode") == rowData.Field<string>("Phase")
                                select phase;
                        if (q.ToList().Count > 0)
                        {
                            phaseDesc = q.First()["Description"].ToString();
                        }
                        value = phaseDesc;
                    }
                    break;                
                case "TCOther1":
                case "TCOther2":
                case "TCOther5":
                case "TCOther6":
                    {
                        string otherNum = "";
                        try
                        {
                            // Finds the time-card row again by Counter and reads the requested
                            // TCOther column from it. Casting errors or missing columns are caught
                            // and give an empty string, as does a null value.
                            var q = from c in Data_TimeCards_T.AsEnumerable()
                                    where c.Field<int?>("Counter") == rowData.Field<int?>("Counter")
                                    where (c.Field<string>(field)) != null
                                    select c;
                            if (q.ToList().Count > 0)
                            {
                                otherNum = q.First()[field].ToString();
                            }
                        }
                        catch
                        {
                            otherNum = "";
                        }
                        value = otherNum;
                    }
                    break;
                case "DayOfWeek":
                    // Here Sunday is 1 and Saturday is 7, so a Wednesday (3) gives "4". This is
                    // outside any try, so a null DateIn throws.
                    DateTime dateIn = rowData.Field<DateTime>("DateIn");

                    int day = (int)(dateIn.DayOfWeek);
                    day++;

                    value = day.ToString();
                    break;
                case "ActivityID":
                    {
                        string costCode = "";
                        // Returns the CostCode of the first cost-code row for this job whose
                        // PhaseID equals the row's EmployeeID.
                        var q = from cc in Data_CostCode_T.AsEnumerable()
                             .Where(cc => cc.Field<string>("Job") == rowData.Field<string>("Job"))
                             .Where(cc => cc.Field<string>("PhaseID") == rowData.Field<string>("EmployeeID"))
                                select cc;
                            if (q != null && q.Count() > 0)
                            {
                                costCode = q.First()["CostCode"].ToString();
                            }
                            value = costCode;
                    }
                    break;
                case "EmpPayRate":
                    {
                        // Picks a pay code from the pass: 1, 2 and 3 use the regular, overtime and
                        // doubletime codes. Any other pass uses the PunchType mapping, or "" if
                        // there is none. The rate is then the employee's EmpClassRate row whose
                        // Class equals that code.
                        string empPayRate = "";

                        string paycode = "";
                        if (i == 1)
                        {
                            paycode = RegPayCode;
                        }
                        else if (i == 2)
                        {
                            paycode = OTPayCode;
                        }
                        else if (i == 3)
                        {
                            paycode = DTPayCode;
                        }
                        else
                        {
                            var pt1 = from p in Data_PayType_T.AsEnumerable()
                                      where p.Field<string>("PayType") == rowData["PunchType"].ToString()
                                      where p.Field<string>("ExportAs") != null
                                      select p;
                            if (pt1.ToList().Count > 0)
                            {
                                paycode = pt1.First().Field<string>("ExportAs").ToString();
                            }
                        }

                        var q = from er in Data_EmpClassRate_T.AsEnumerable()
                                where er.Field<string>("EmployeeID") == rowData["EmployeeID"].ToString()
                                where er.Field<string>("Class") == paycode
                                select er;
                        if (q.ToList().Count > 0)
                        {
                            empPayRate = q.First()["Rate"].ToString();
                        }
                        value = empPayRate;
                    }
                    break;
                case "Total Hours (Reg/OT/DT)":
                    {
                        // Chooses the hour column from the pass and formats it with at least two
                        // integer digits: 40 becomes "40.00" and 7.5 becomes "07.50". Pass 4 and
                        // any other value give a plain "0".
                        if (i == 1)
                        {
                            value = string.Format("{0:00.00}", _parseHelpers.DoubleSafeParse(rowData["RegularTime"].ToString()));
                        }
                        else if (i == 2)
                        {
                            value = string.Format("{0:00.00}", _parseHelpers.DoubleSafeParse(rowData["OverTime"].ToString()));
                        }
                        else if (i == 3)
                        {
                            value = string.Format("{0:00.00}", _parseHelpers.DoubleSafeParse(rowData["DoubleTime"].ToString()));
                        }
                        else if (i == 5)
                        {
                            value = string.Format("{0:00.00}", _parseHelpers.DoubleSafeParse(rowData["OtherHours"].ToString()));
                        }
                        else
                        {
                            value = "0";
                        }
                    }
                    break;
                case "Pay Code":
                    // On pass 0 or 1 the code depends on the row's Level7 marker and the PunchType
                    // mapping. A bracketed OT or DT code such as "[PunchType]" reads that column
                    // from the row, and a column that does not exist throws.
                    if (i < 2) // Hardcoded
                    {
                        if (rowData["Level7"].ToString() == "OT" || rowData["Level7"].ToString() == "Overtime")
                        {
                            if (OTPayCode.Contains("[") && OTPayCode.Contains("]"))
                            {
                                value = rowData[OTPayCode.Replace("[", "").Replace("]", "")].ToString();
                            }
                            else
                            {
                                value = OTPayCode;
                            }
                        }
                        else if (rowData["Level7"].ToString() == "DT" || rowData["Level7"].ToString() == "Doubletime")
                        {
                            if (DTPayCode.Contains("[") && DTPayCode.Contains("]"))
                            {
                                value = rowData[DTPayCode.Replace("[", "").Replace("]", "")].ToString();
                            }
                            else
                            {
                                value = DTPayCode;
                            }
                        }
                        else
                        {
                            // Check if they have a mapping on the paychex side
                            var pt1 = from p in Data_PayType_T.AsEnumerable()
                                      where p.Field<string>("PayType") == rowData["PunchType"].ToString()
                                      where p.Field<string>("ExportAs") != null
                                      select p;

                            if (pt1.ToArray().Length == 0)
                            {
                                value = RegPayCode;
                            }
                            else
                            {
                                value = pt1.First().Field<string>("ExportAs").ToString();
                            }
                        }
                    }
                    // Pass 2 always uses the overtime code, whatever Level7 holds.
                    if (i == 2) // PunchType Field
                    {
                        if (OTPayCode.Contains("[") && OTPayCode.Contains("]"))
                        {
                            value = rowData[OTPayCode.Replace("[", "").Replace("]", "")].ToString();
                        }
                        else
                        {
                            value = OTPayCode;
                        }
                    }
                    if (i == 3) // PunchType Field
                    {
                        if (DTPayCode.Contains("[") && DTPayCode.Contains("]"))
                        {
                            value = rowData[DTPayCode.Replace("[", "").Replace("]", "")].ToString();
                        }
                        else
                        {
                            value = DTPayCode;
                        }
                    }
                    // Passes 4 and 5 report the PunchType mapping only. With no mapping, the value
                    // set before it stays, which is the "****NONE****" marker.
                    if (i == 4 | i == 5) // PunchType Field -- Dollars
                    {
                        var pt1 = from p in Data_PayType_T.AsEnumerable()
                                  where p.Field<string>("PayType") == rowData["PunchType"].ToString()
                                  where p.Field<string>("ExportAs") != null
                                  select p;

                        if (pt1.ToList().Count > 0)
                        {
                            value = pt1.First().Field<string>("ExportAs").ToString();
                        }
                    }
                    break;
                // Same bucket-to-column choice and formatting as "Total Hours (Reg/OT/DT)".
                case "Hours (Reg/OT/DT)":
                    {
                        if (i == 1)
                        {
                            value = string.Format("{0:00.00}", _parseHelpers.DoubleSafeParse(rowData["RegularTime"].ToString()));
                        }
                        else if (i == 2)
                        {
                            value = string.Format("{0:00.00}", _parseHelpers.DoubleSafeParse(rowData["OverTime"].ToString()));
                        }
                        else if (i == 3)
                        {
                            value = string.Format("{0:00.00}", _parseHelpers.DoubleSafeParse(rowData["DoubleTime"].ToString()));
                        }
                        else if (i == 5)
                        {
                            value = string.Format("{0:00.00}", _parseHelpers.DoubleSafeParse(rowData["OtherHours"].ToString()));
                        }
                        else
                        {
                            value = "0";
                        }
                    }
                    break;
                case "PayrollUnionCode":
                    {
                        string typeName = "";
                        // Reads the column named by the field itself, PayrollUnionCode, from the
                        // first employee-by-job row for this employee and job.
                        var q = from c in Data_EmployeeByJob_T.AsEnumerable()
                                    .Where(c => c.Field<string>("EmployeeID") == rowData.Field<string>("EmployeeID"))
                                    .Where(c => c.Field<string>("JobCode") == rowData.Field<string>("Job"))
                                select c;
                        if (q.ToList().Count > 0)
                        {
                            typeName = q.First()[field].ToString();
                        }
                        value = typeName;
                    }
                    break;
                case "ShiftNumber":
                    {
                        string typeName = "";

                        // Reads the ShiftNumber column from the first employee-by-job row for this
                        // employee and job, or "" if there is none.
                        var q = from c in Data_EmployeeByJob_T.AsEnumerable()
                                    .Where(c => c.Field<string>("EmployeeID") == rowData.Field<string>("EmployeeID"))
                                    .Where(c => c.Field<string>("JobCode") == rowData.Field<string>("Job"))
                                select c;

                        if (q.ToList().Count > 0)
                        {
                            typeName = q.First()[field].ToString();
                        }
                        value = typeName;
                    }
                    break;

                // Retrieving field based on metatag
                default:
                        // The text after "Sql:" is a query with placeholders. For example,
                        // "Sql:SELECT X FROM T WHERE Counter=[[COUNTER]] AND Kind=[[HOURTYPE]]"
                        // with Counter 42 on pass 2 becomes "SELECT X FROM T WHERE Counter=42 AND
                        // Kind='OT'". The dates are quoted in yyyy-MM-dd HH:mm:ss form.
                        if (field.StartsWith("Sql:"))
                        {
                            // Get Extra field value
                            try
                            {
                                // Passes other than 2 and 3, including 4 and 5, report REG.
                                string countType = "REG";
                                if (i == 2)
                                {
                                    countType = "OT";
                                }
                                else if (i == 3)
                                {
                                    countType = "DT";
                                }

                                // The check looks for these words anywhere in the uppercased
                                // query, even inside a longer name such as UPDATED. A query that
                                // contains one is not run and returns "****NONE****".
                                string[] restrictedWords = { "UPDATE", "DELETE", "INSERT", "ALTER" };
                                string sql = field.Replace("Sql:", "").Replace("[[COUNTER]]", rowData["Counter"].ToString())
                                    .Replace("[[STARTDATE]]", "'" + PeriodStartDate.ToString("yyyy-MM-dd HH:mm:ss") + "'")
                                    .Replace("[[ENDDATE]]", "'" + PeriodEndDate.ToString("yyyy-MM-dd HH:mm:ss") + "'")
                                    .Replace("[[HOURTYPE]]", string.Format("'{0}'", countType));
                                // Restricted Words
                                if (!restrictedWords.Any(x => sql.ToUpper().Contains(x)))
                                {
                                    // Opens the shared connection on first use and leaves it open
                                    // for later fields and rows.
                                    if (Connection.State != ConnectionState.Open) Connection.Open();
                                    OleDbCommand cmd = new OleDbCommand(sql, Connection);
                                    // A null scalar result gives an empty string.
                                    value = (cmd.ExecuteScalar() == null ? "" : cmd.ExecuteScalar().ToString());
                                }
                            }
                            catch (Exception exc) {
                                // Any failure in building, opening or running the query is logged
                                // and puts "ERROR" in the output instead of stopping the export.
                                _logsHelpers.WriteToLog("Error with query.", exc);
                                value = "ERROR";
                            }

                        }
                        else if (field.Contains("CraftBilling"))
                        {
                            // Custom per Job
                            string rateCB = "";

                            // A field such as "CraftBillingRate" returns the "Rate" column, the
                            // field name with "CraftBilling" removed. It reads the first
                            // CraftBilling row whose JobCode equals the row's Job and whose Craft
                            // equals TCOther1. This test comes after the "Sql:" one, so a query
                            // that contains the word is still run as SQL.
                            var q = from c in Data_CraftBilling_T.AsEnumerable()
                                    .Where(c => c.Field<string>("JobCode") == rowData.Field<string>("Job"))
                                    .Where(c => c.Field<string>("Craft") == rowData.Field<string>("TCOther1"))
                                    select c;
                            if (q.ToList().Count > 0)
                            {
                                rateCB = q.First()[field.Replace("CraftBilling", "")].ToString();
                            }
                            value = rateCB;
                        }
                        else if (rowData.Table.Columns.Contains(field))
                        {
                            // A DateTime value is formatted as MM/dd/yyyy when the column name
                            // contains "DATE" in any case, such as DateIn, and as HH:mm:ss
                            // otherwise, such as TimeIn. A null value gives "".
                            if (rowData[field] != null && rowData[field] != DBNull.Value)
                            {
                                if (rowData[field].GetType().Name.ToUpper() == "DATETIME")
                                {
                                    string format = "";
                                    DateTime paraDate;
                                    if (DateTime.TryParse(rowData[field].ToString(), out paraDate))
                                    {
                                        if (field.ToUpper().Contains("DATE"))
                                        {
                                            format = "MM/dd/yyyy";
                                        }
                                        else
                                        {
                                            format = "HH:mm:ss";
                                        }
                                        value = paraDate.ToString(format);
                                    }
                                    else
                                    {
                                        value = rowData[field].ToString();
                                    }
                                }
                                else
                                {
                                    value = rowData[field].ToString();
                                }
                            }
                            else
                            {
                                value = "";
                            }
                        }
                        else
                        {
                            // An unknown name that is not a column is read as the next prompt
                            // answer. When the answers run out, the "****NONE****" marker stays.
                            if ((answer != null) && (answer.Length != 0) && (answer.Length > promptcnt))
                            {
                                value = answer[promptcnt];
                                promptcnt++;
                            }
                        }

                        break;
            }

            return value;
        }

        // For Fixed/CSV Exports
        public string RetrieveValue(DataRow rowFields, DataRow rowData, string strType, string line, char tab, int len)
        {
            this.strType = strType;
            // If Logic
            if (rowFields.Field<string>("TableName") == "IIF")
            {
                string fieldInfo = rowFields.Field<string>("Field");

                fieldInfo = fieldInfo.Substring(4, fieldInfo.Length - 4);
                string[] logics = fieldInfo.Split(new char[] { ',' });

                string[] info = logics[0].Split(new char[] { ' ' });
                string field1 = GetField(rowData, info[0]);
                string field2 = GetField(rowData, info[2]);
            
                // Writes OT or DT into the row's Level7 after the condition is read but before the
                // result tokens are, so "[Pay Code]" in a result resolves to the pass's code. The
                // change stays on the row for later calls.
                if (i == 2)
                {
                    rowData["Level7"] = "OT"; //  pay code for overtime
                }
                else if (i == 3)
                {
                    rowData["Level7"] = "DT"; //  pay code for doubletime
                }
                string field3 = GetField(rowData, logics[1]);
                string field4 = "";

                if (logics.Length == 3)
                {
                    field4 = GetField(rowData, logics[2]);
                }

                // With an operator other than "=" or "!=", nothing is appended and only the final
                // padding applies.
                switch (info[1])
                {
                    case "=":
                        if (field1 == field2)
                        {
                            line = GetLine(line, field3, len);
                        }
                        else
                        {
                            line = GetLine(line, field4, len);
                        }
                        break;
                    case "!=":
                        if (field1 != field2)
                        {
                            line = GetLine(line, field3, len);
                        }
                        else
                        {
                            line = GetLine(line, field4, len);
                        }
                        break;
                    default:
                        break;
                }
            }
            else if (rowFields.Field<string>("TableName") == "Boolean")
            {
                // Drops the first eight characters of Field and expects three comma-separated
                // parts: a filter expression, the token to use when true, and the token to use
                // when false. With Counter 42 and "RegularTime > 0", the filter "Counter =42 AND
                // RegularTime > 0" is run on the row's own table. Fewer than three parts appends
                // nothing.
                string fieldInfo = rowFields.Field<string>("Field");

                fieldInfo = fieldInfo.Substring(8, fieldInfo.Length - 8);
                string[] logics = fieldInfo.Split(new char[] { ',' });

                if (logics.Length >= 3)
                {
                    string lf = logics[0];
                    string rt1 = logics[1];
                    string rt2 = logics[2];
                    string ReturnType = "";

                    string rowID = rowData["Counter"].ToString();
                    string linkField = "Counter =" + rowID + " AND " + lf;

                    DataRow[] dr = rowData.Table.Select(linkField);
                    if (dr != null && dr.Length > 0)
                    {
                        ReturnType = rt1;
                    }
                    else
                    {
                        ReturnType = rt2;
                    }

                    // The chosen token goes through GetField, so it may be a literal, "Null" or a
                    // bracketed tag.
                    string ret = GetField(rowData, ReturnType);

                    line = GetLine(line, ret, len);
                }
            }
            else if (rowFields.Field<string>("TableName") == "Formula")
            {
                double numT = 0;
                double numP = 0;
                // Formula spec: "left op right", split on single spaces. Each operand is a number,
                // [Hour] (one token) or [Hours (Reg/OT/DT)] (two tokens) for the current pass's
                // bucket, or [Name] resolved through the plain RetrieveValue.
                string[] fieldInfo = rowFields.Field<string>("Field").Split(new char[] { ' ' });

                // First param
                if (fieldInfo[0].StartsWith("["))
                {
                    // Substring removes the first and last characters, so both "[Hour]" and the
                    // first token "[Hours" of "[Hours (Reg/OT/DT)]" give "Hour".
                    string fl = fieldInfo[0].Substring(1, fieldInfo[0].Length - 2);

                    if (fl == "Hour")
                    {
                        if (i == 1)
                        {
                            numT = _parseHelpers.DoubleSafeParse(rowData["RegularTime"].ToString());
                        }
                        else if (i == 2)
                        {
                            numT = _parseHelpers.DoubleSafeParse(rowData["OverTime"].ToString());
                        }
                        else if (i == 3)
                        {
                            numT = _parseHelpers.DoubleSafeParse(rowData["DoubleTime"].ToString());
                        }
                        else if (i == 4)
                        {
                            numT = _parseHelpers.DoubleSafeParse(rowData["OtherDollars"].ToString());
                        }
                        else if (i == 5)
                        {
                            numT = _parseHelpers.DoubleSafeParse(rowData["OtherHours"].ToString());
                        }
                        else
                        {
                            numT = 0;
                        }

                        // The two-token form moves the operator and right operand into place.
                        if (!fieldInfo[0].EndsWith("]"))
                        {
                            // For "[Hours (Reg/OT/DT)] * 2", the tokens are "[Hours",
                            // "(Reg/OT/DT)]", "*" and "2". This shift makes "*" the operator and
                            // "2" the right operand, so OverTime 3 on pass 2 gives 6.
                            fieldInfo[1] = fieldInfo[2];
                            fieldInfo[2] = fieldInfo[3];
                        }
                    }
                    else
                    {
                        // The "0" prefix turns an empty result into "0" and "12.5" into "012.5",
                        // which still parses as 12.5. Resolving the name can also use up a prompt
                        // answer or run a query.
                        numT = _parseHelpers.DoubleSafeParse("0" + RetrieveValue(fl, rowData));
                    }
                }
                else
                {
                    numT = _parseHelpers.DoubleSafeParse(fieldInfo[0]);
                }

                // Other Param
                if (fieldInfo[2].StartsWith("["))
                {
                    // Unlike the left operand, the right operand supports only the one-token
                    // "[Hour]" form.
                    string fl = fieldInfo[2].Substring(1, fieldInfo[2].Length - 2);

                    if (fl == "Hour")
                    {
                        if (i == 1)
                        {
                            numP = _parseHelpers.DoubleSafeParse(rowData["RegularTime"].ToString());
                        }
                        else if (i == 2)
                        {
                            numP = _parseHelpers.DoubleSafeParse(rowData["OverTime"].ToString());
                        }
                        else if (i == 3)
                        {
                            numP = _parseHelpers.DoubleSafeParse(rowData["DoubleTime"].ToString());
                        }
                        else if (i == 4)
                        {
                            numP = _parseHelpers.DoubleSafeParse(rowData["OtherDollars"].ToString());
                        }
                        else if (i == 5)
                        {
                            numP = _parseHelpers.DoubleSafeParse(rowData["OtherHours"].ToString());
                        }
                        else
                        {
                            numP = 0;
                        }
                    }
                    else
                    {
                        numP = _parseHelpers.DoubleSafeParse("0" + RetrieveValue(fl, rowData));
                    }
                }
                else
                {
                    numP = _parseHelpers.DoubleSafeParse(fieldInfo[2]);
                }

                // Operator
                switch (fieldInfo[1])
                {
                    case "+":
                        numT = numT + numP;
                        break;
                    case "-":
                        numT = numT - numP;
                        break;
                    case "*":
                        numT = numT * numP;
                        break;
                    case "/":
                        // Dividing by zero gives 0 instead of infinity.
                        if (numP != 0)
                        {
                            numT = numT / numP;
                        }
                        else
                        {
                            numT = 0;
                        }
                        break;
                    default:
                        break;
                }

                // Default double formatting is used, so 7.5 * 1.5 is written as "11.25".
                line = GetLine(line, numT.ToString(), len);
            }
            else if (rowFields.Field<string>("TableName") == "DateString")
            {
                // Field holds a column name and a date format separated by "*", for example
                // "DateIn*MMddyy". Only the first two parts are used. A value that cannot be
                // parsed as a date gives an empty field.
                string[] sfieldInfo = rowFields.Field<string>("Field").Split(new char[] { '*' });

                string date = "";
                string format = "";

                string smartRet = "";

                foreach (string val in sfieldInfo)
                {
                    if (date == "")
                    {
                        date = val;
                    }
                    else if (format == "")
                    {
                        format = val;
                    }
                }

                if (date != "" && format != "")
                {
                    // The named column must exist, or the indexer throws.
                    string strDate = rowData[date].ToString();
                    DateTime parsedDate;
                    if (DateTime.TryParse(strDate, out parsedDate))
                    {
                        smartRet = parsedDate.ToString(format);
                    }
                }
                
                line = GetLine(line, smartRet, len);
            }
            else if (rowFields.Field<string>("TableName") == "StringBuilder")
            {
                // Field is split on "-", so a literal hyphen must be written as [HYPHEN]. "{text}"
                // is literal text, and a bracketed part is a column or any name RetrieveValue
                // knows. With Job 100 and Phase 20, "[Job]-[HYPHEN]-[Phase]" becomes "100-20".
                string[] sfieldInfo = rowFields.Field<string>("Field").Split(new char[] { '-' });

                string ret = "";

                foreach (string val in sfieldInfo)
                {
                    if (val.StartsWith("{"))
                    {
                        ret += val.Replace("{", "").Replace("}", "");
                    }
                    else if (val == "[HYPHEN]")
                    {
                        ret += "-";
                    }
                    else if (val == "[SPACE]")
                    {
                        ret += " ";
                    }
                    else
                    {
                        string val2 = val.Replace("[", "").Replace("]", "");
                        if (rowData.Table.Columns.Contains(val2))
                        {
                            ret += rowData[val2].ToString();
                        }
                        else
                        {
                            // Names that are not columns go through the full resolver, so they may
                            // run a query or use up a prompt answer.
                            ret += RetrieveValue(val2, rowData);
                        }
                    }
                }

                line = GetLine(line, ret, len);

            }
            else if (rowFields.Field<string>("TableName") == "Lookup")
            {
                // The JSON names a table, match fields and a return field. Each row of that table
                // is checked, Level2 to Level5 are translated to the time-card columns Department,
                // Job, Phase and CostCode, and the first row whose match fields all agree supplies
                // ReturnField. If nothing matches, an empty field is written.
                ExportLookupItem li = Deserialize<ExportLookupItem>(rowFields.Field<string>("Field"));
                string ret = "";

                if (_dataSet.Tables.Contains(li.Table))
                {
                    foreach (DataRow tRow in _dataSet.Tables[li.Table].Rows)
                    {

                        List<bool> matches = new List<bool>();

                        foreach (ExportMatchField emf in li.MatchFields)
                        {
                            // rowData = timecards row. translate the timecards field to query
                            string tcField = "";
                            switch (emf.TimeCardField)
                            {
                                case "Level2":
                                    tcField = "Department";
                                    break;
                                case "Level3":
                                    tcField = "Job";
                                    break;
                                case "Level4":
                                    tcField = "Phase";
                                    break;
                                case "Level5":
                                    tcField = "CostCode";
                                    break;
                                default:
                                    tcField = emf.TimeCardField;
                                    break;
                            }

                            if (rowData.Table.Columns.Contains(tcField) && tRow.Table.Columns.Contains(emf.LookupField))
                            {
                                // object.Equals compares both value and type, so an int 5 does not
                                // match a string "5".
                                matches.Add(tRow[emf.LookupField].Equals(rowData[tcField]));
                            }
                        }
                        // A match field whose column is missing on either side adds no comparison,
                        // so the counts differ and the row cannot match. With no match fields at
                        // all, 0 equals 0 and the first row matches.
                        if (li.MatchFields.Count == matches.Count)
                        {
                            if (matches.All(x => x))
                            {
                                ret = tRow[li.ReturnField].ToString();
                                break;
                            }
                        }
                    }
                }
                line = GetLine(line, ret, len);
            }
            else if (strType == "Comma Separated")
            {
                // For Chr rows, Field is the literal text itself, not a column name.
                if (rowFields.Field<string>("TableName") == "Chr")
                {
                    line = line + rowFields.Field<string>("Field") + ",";
                }
                else if (rowData[rowFields.Field<string>("Field")].GetType() == typeof(DateTime))
                {
                    if (rowFields.Field<string>("Field").Contains("Time"))
                    {
                        line = line + rowData.Field<DateTime>(rowFields.Field<string>("Field")).ToString("t") + ",";
                    }
                    else
                    {
                        line = line + rowData.Field<DateTime>(rowFields.Field<string>("Field")).ToString("d") + ",";
                    }
                }
                else if (rowData[rowFields.Field<string>("Field")].GetType() == typeof(double) || rowData[rowFields.Field<string>("Field")].GetType() == typeof(float))
                {
                    if (rowData[rowFields.Field<string>("Field")].ToString() == "")
                    {
                        line = line + "0" + ",";
                    }
                    else
                    {
                        line = line + string.Format("{0:0.000}", _parseHelpers.DoubleSafeParse(rowData[rowFields.Field<string>("Field")].ToString())) + ",";
                    }
                }
                else if (!rowFields.IsNull("SplitOn") && rowFields.Field<string>("SplitOn").ToString() != "")
                {
                    // Splits the value on the first character of SplitOn and writes each piece as
                    // its own field: "A|B" with SplitOn "|" gives "A,B,". The loop's i is a local
                    // and leaves the pass field untouched.
                    string[] fields = rowData[rowFields.Field<string>("Field")].ToString().Split(rowFields.Field<string>("SplitOn").ToCharArray()[0]);
                    for (int i = 0; i < fields.Length; i++)
                    {
                        line = line + fields[i] + ",";
                    }
                }
                else
                {
                    line = line + rowData[rowFields.Field<string>("Field")].ToString() + ",";
                }
            }
            else if (strType == "Tab Separated")
            {
                if (rowFields.Field<string>("TableName") == "Chr")
                {
                    line = line + rowFields.Field<string>("Field") + tab.ToString();
                }
                else if (rowData[rowFields.Field<string>("Field")].GetType() == typeof(DateTime))
                {
                    if (rowFields.Field<string>("Field").Contains("Time"))
                    {
                        line = line + rowData.Field<DateTime>(rowFields.Field<string>("Field")).ToString("t") + tab.ToString();
                    }
                    else
                    {
                        line = line + rowData.Field<DateTime>(rowFields.Field<string>("Field")).ToString("d") + tab.ToString();
                    }
                }
                else if (rowData[rowFields.Field<string>("Field")].GetType() == typeof(double) || rowData[rowFields.Field<string>("Field")].GetType() == typeof(float))
                {
                    if (rowData[rowFields.Field<string>("Field")].ToString() == "")
                    {
                        line = line + "0" + tab.ToString();
                    }
                    else
                    {
                        line = line + string.Format("{0:0.000}", _parseHelpers.DoubleSafeParse(rowData[rowFields.Field<string>("Field")].ToString())) + tab.ToString();
                    }
                }
                else
                {                    
                    if (rowFields["SplitOn"].ToString() != "")
                    {
                        string[] fields = rowData[rowFields.Field<string>("Field")].ToString().Split(rowFields.Field<string>("SplitOn").ToCharArray()[0]);
                        for (int i = 0; i < fields.Length; i++)
                        {
                            line = line + fields[i] + tab.ToString();
                        }
                    }
                    else
                    {
                        line = line + rowData[rowFields.Field<string>("Field")].ToString() + tab.ToString();
                    }
                }
            }
            else if (strType == "Comma Separated W/Quotes")
            {
                char quotes = '\u0022';

                if (rowFields.Field<string>("TableName") == "Chr")
                {
                    line = line + quotes.ToString() + rowFields.Field<string>("Field") + quotes.ToString() + ",";
                }
                else if (rowData[rowFields.Field<string>("Field")].GetType() == typeof(DateTime))
                {
                    if (rowFields.Field<string>("Field").Contains("Time"))
                    {
                        line = line + quotes.ToString() + rowData.Field<DateTime>(rowFields.Field<string>("Field")).ToString("t") + quotes.ToString() + ",";
                    }
                    else
                    {
                        line = line + quotes.ToString() + rowData.Field<DateTime>(rowFields.Field<string>("Field")).ToString("d") + quotes.ToString() + ",";
                    }
                }
                else if (rowData[rowFields.Field<string>("Field")].GetType() == typeof(double) || rowData[rowFields.Field<string>("Field")].GetType() == typeof(float))
                {
                    if (rowData[rowFields.Field<string>("Field")].ToString() == "")
                    {
                        line = line + quotes.ToString() + "0" + quotes.ToString() + ",";
                    }
                    else
                    {
                        line = line + quotes.ToString() + string.Format("{0:0.000}", _parseHelpers.DoubleSafeParse(rowData[rowFields.Field<string>("Field")].ToString())) + quotes.ToString() + ",";
                    }
                }
                else if (!rowFields.IsNull("SplitOn") && rowFields.Field<string>("SplitOn").ToString() != "")
                {
                    string[] fields = rowData[rowFields.Field<string>("Field")].ToString().Split(rowFields.Field<string>("SplitOn").ToCharArray()[0]);
                    for (int i = 0; i < fields.Length; i++)
                    {
                        line = line + quotes.ToString() + fields[i] + quotes.ToString() + ",";
                    }
                }
                else
                {
                    line = line + quotes.ToString() + rowData[rowFields.Field<string>("Field")].ToString() + quotes.ToString() + ",";
                }
            }
            else
            {
                if (rowFields.Field<string>("TableName") == "Chr")
                {
                    line = line + rowFields.Field<string>("Field");
                }
                else if (rowData[rowFields.Field<string>("Field")].ToString() == "")
                {
                    // An empty value is padded to the layout row's Length, as a string is.
                    line = GetLine(line, "", rowFields.Field<int?>("Length") ?? 0);
                }
                else
                {
                    if (rowData[rowFields.Field<string>("Field")].GetType() == typeof(DateTime))
                    {
                        if (rowFields.Field<string>("Field").Contains("Time"))
                        {
                            line = line + rowData.Field<DateTime>(rowFields.Field<string>("Field")).ToString("t");
                        }
                        else
                        {
                            // A Length of 8 selects the six-character MMddyy form, which is not
                            // padded to 8.
                            if (rowFields.Field<int?>("Length") == 8)
                            {
                                line = line + rowData.Field<DateTime>(rowFields.Field<string>("Field")).ToString("MMddyy");
                            }
                            else
                            {
                                line = line + rowData.Field<DateTime>(rowFields.Field<string>("Field")).ToString("d");
                            }
                        }
                    }
                    else if (rowData[rowFields.Field<string>("Field")].GetType() == typeof(string))
                    {
                        if (rowFields["SplitOn"].ToString() != "")
                        {
                            string[] fields = rowData[rowFields.Field<string>("Field")].ToString().Split(rowFields.Field<string>("SplitOn").ToCharArray()[0]);
                            for (int i = 0; i < fields.Length; i++)
                            {
                                // Each split piece is padded to Length and followed by a comma,
                                // even in fixed-width output.
                                line = line + fields[i].PadRight((rowFields.Field<int?>("Length") ?? 0)) + ",";
                            }
                        }
                        else
                        {
                            // Get Length
                            int length = 0;
                            int.TryParse(rowFields["Length"].ToString(), out length);
                            line = line + rowData.Field<string>(rowFields.Field<string>("Field")).PadRight(length);
                        }
                    }
                    else
                    {
                        // Get Length
                        int length = 0;
                        int.TryParse(rowFields["Length"].ToString(), out length);
                        line = line + rowData[rowFields.Field<string>("Field")].ToString().PadLeft(length);
                    }
                }
            }

            // Pads the whole line built so far, not just this field, to at least len characters; a
            // longer line is left as it is.
            if (line.Length < len) // pad right if it is not long enough
            {
                line = line.PadRight(len);
            }

            return line;
        }

        /// <summary>
        /// Appends one value using the current strType. Fixed-width output, the fallback, aligns
        /// numbers to the right and text to the left within len: with len 6, "12.5" becomes "
        /// 12.5" and "AB" becomes "AB    ". Whether a value counts as a number follows
        /// double.TryParse in the current culture.
        /// </summary>
        private string GetLine(string line, string field, int len)
        {
            string retLine = "";

            char tab = '\u0009';
            char quotes = '\u0022';

            if (strType == "Comma Separated")
            {
                retLine = line + field + ",";
            }
            else if (strType == "Tab Separated")
            {
                retLine = line + field + tab.ToString();
            }
            else if (strType == "Comma Separated W/Quotes")
            {
                // Empty values stay unquoted, so they appear as a bare comma.
                if (field == "")
                {
                    retLine = line + field + ",";
                }
                else
                {
                    retLine = line + quotes.ToString() + field + quotes.ToString() + ",";
                }
            }
            else
            {
                double num;
                if (double.TryParse(field, out num))
                {
                    retLine = line + field.PadLeft(len);
                }
                else
                {
                    retLine = line + field.PadRight(len);
                }
            }

            return retLine;
        }
    }
}
