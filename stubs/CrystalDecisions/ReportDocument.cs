// Stand-in for Crystal Reports (CrystalDecisions, not served here): no .rpt layout is rendered.
// A ReportDocument keeps the data and parameter values it is given, and its export writes a
// plain rendering of them (text, CSV, tab-separated or an HTML table).
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using CrystalDecisions.Shared;

namespace CrystalDecisions.Shared
{
    public enum ExportFormatType
    {
        NoFormat, CrystalReport, RichText, WordForWindows, Excel, PortableDocFormat,
        Text, CharacterSeparatedValues, TabSeperatedText
    }

    public class ParameterField
    {
        public string Name { get; set; }

        // The value set with ReportDocument.SetParameterValue; null until then.
        public object CurrentValue { get; set; }
    }

    public class ParameterFields : List<ParameterField>
    {
    }
}

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument : IDisposable
    {
        static readonly Regex ParameterReference = new Regex(@"\{\?([^{}?\r\n\0]{1,100})\}");

        // Content type and file extension of the text formats; every other format is HTML.
        static readonly Dictionary<ExportFormatType, string[]> TextKinds = new Dictionary<ExportFormatType, string[]>
        {
            { ExportFormatType.Text, new[] { "text/plain", ".txt" } },
            { ExportFormatType.CharacterSeparatedValues, new[] { "text/csv", ".csv" } },
            { ExportFormatType.TabSeperatedText, new[] { "text/tab-separated-values", ".tsv" } }
        };

        DataSet _data = new DataSet();

        public string FileName { get; private set; }

        public Subreports Subreports { get; } = new Subreports();

        // The parameters named in the loaded file, plus any set with SetParameterValue.
        public ParameterFields ParameterFields { get; } = new ParameterFields();

        // No engine reads the .rpt layout, so the parameter fields are the names the file writes
        // as {?Name} (as Crystal formulas refer to a parameter), read as 8-bit and as UTF-16 text:
        // a plain text file holding "{?DateFirst} {?DateLast}" declares those two. ReportViewer
        // sets only listed parameters; SetParameterValue also adds a field not listed.
        public void Load(string filename)
        {
            var bytes = File.ReadAllBytes(filename);
            FileName = filename;
            ParameterFields.Clear();
            var texts = new[] { Encoding.GetEncoding(28591).GetString(bytes), Encoding.Unicode.GetString(bytes) };
            var names = texts.SelectMany(t => ParameterReference.Matches(t).Cast<Match>()).Select(m => m.Groups[1].Value);
            foreach (var name in names.Distinct())
            {
                ParameterFields.Add(new ParameterField { Name = name });
            }
        }

        // Reads every row into a table, then disposes the reader (closing its connection when it
        // was opened to do so).
        public void SetDataSource(IDataReader reader)
        {
            var table = new DataTable("Data");
            using (reader)
            {
                table.Load(reader);
            }
            _data = new DataSet();
            _data.Tables.Add(table);
        }

        public void SetDataSource(DataSet dataSet)
        {
            _data = dataSet ?? new DataSet();
        }

        // Sets the value of the named parameter field, adding the field when it is not listed.
        public void SetParameterValue(string name, object value)
        {
            var field = ParameterFields.FirstOrDefault(f => f.Name == name);
            if (field == null)
            {
                field = new ParameterField { Name = name };
                ParameterFields.Add(field);
            }
            field.CurrentValue = value;
        }

        // Writes Render(format) to the response, with a fitting content type and a
        // Content-Disposition naming attachmentName plus the format's extension.
        public void ExportToHttpResponse(ExportFormatType format, HttpResponse response, bool asAttachment, string attachmentName)
        {
            string[] kind;
            if (!TextKinds.TryGetValue(format, out kind))
            {
                kind = new[] { "text/html", ".html" };
            }
            response.ContentType = kind[0];
            response.AddHeader("Content-Disposition", string.Format("{0}; filename=\"{1}{2}\"",
                asAttachment ? "attachment" : "inline", attachmentName, kind[1]));
            response.Write(Render(format));
        }

        // The parameter values, then each table of the data: a title, a header row of column
        // names and one line per row. Comma-separated for CSV, tab-separated for Text and
        // TabSeperatedText, and an HTML page of tables for every other format.
        public string Render(ExportFormatType format)
        {
            var parameters = new DataTable("Parameters");
            parameters.Columns.Add("Name");
            parameters.Columns.Add("Value");
            foreach (var parameter in ParameterFields)
            {
                parameters.Rows.Add(parameter.Name, Format(parameter.CurrentValue));
            }

            var html = !TextKinds.ContainsKey(format);
            var separator = html ? "</td><td>" : format == ExportFormatType.CharacterSeparatedValues ? "," : "\t";
            var text = new StringBuilder(html ? "<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"></head><body>\n" : "");
            foreach (var table in new[] { parameters }.Concat(_data.Tables.Cast<DataTable>()))
            {
                var title = Field(format, table.TableName);
                text.AppendLine(html ? "<h2>" + title + "</h2><table border=\"1\">" : title);
                var lines = new[] { table.Columns.Cast<DataColumn>().Select(c => c.ColumnName) }
                    .Concat(table.Rows.Cast<DataRow>().Select(r => r.ItemArray.Select(Format)));
                foreach (var line in lines)
                {
                    var joined = string.Join(separator, line.Select(v => Field(format, v)));
                    text.AppendLine(html ? "<tr><td>" + joined + "</td></tr>" : joined);
                }
                text.AppendLine(html ? "</table>" : "");
            }
            return text.Append(html ? "</body></html>\n" : "").ToString();
        }

        public void Dispose()
        {
            _data = new DataSet();
        }

        static string Format(object value)
        {
            var pattern = value is DateTime ? "{0:yyyy-MM-dd HH:mm:ss}" : "{0}";
            return string.Format(CultureInfo.InvariantCulture, pattern, value);
        }

        // CSV quotes a field that holds a comma, quote or line break; tab-separated text turns
        // tabs and line breaks into spaces; HTML encodes it.
        static string Field(ExportFormatType format, string value)
        {
            if (format == ExportFormatType.CharacterSeparatedValues)
            {
                return value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? value : "\"" + value.Replace("\"", "\"\"") + "\"";
            }
            if (TextKinds.ContainsKey(format))
            {
                return Regex.Replace(value, @"[\t\r\n]+", " ");
            }
            return WebUtility.HtmlEncode(value);
        }
    }

    // Always empty in this stand-in.
    public class Subreports
    {
        public int Count { get { return 0; } }

        public ReportDocument this[int index] { get { throw new ArgumentOutOfRangeException("index"); } }
    }
}
