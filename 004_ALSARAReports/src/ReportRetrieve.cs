/*
 * Reads report definitions from .dmreport zip archives in one directory and loads stored report
 * requests from the database. The public accessors build the archive path as directory + id +
 * extension and pass it to private extractors. The extractors open the archive and find entries by
 * name suffix: Configuration.json becomes a ReportConfiguration, a .rpt entry is copied to the
 * temp folder, and .sql entries are returned as text. Each method catches exceptions and logs them
 * through the unit of work's logger. It then returns an empty list, null, an empty string or a
 * blank item rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using ALSARA.Data.Contracts;
using ALSARA.Helpers;
using ALSARA.Reports.Models;

namespace ALSARA.Reports
{
    public class ReportRetrieve
    {
        readonly IDMDBUow _uow;
        readonly string _directory;
        /// <summary>
        /// Only paths ending with this suffix are opened as archives, and every accessor appends it
        /// to the id.
        /// </summary>
        private const string FileExtension = ".dmreport";

        public ReportRetrieve(IDMDBUow uow, string directory)
        {
            _uow = uow;
            // Adds a trailing separator so that _directory + id + FileExtension forms a path; for
            // example "C:\reports" becomes "C:\reports\".
            if (!directory.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                directory += Path.DirectorySeparatorChar;
            }
            _directory = directory;

        }

        /// <summary>
        /// Any failure is logged and yields an empty list rather than an exception.
        /// </summary>
        public IEnumerable<ReportConfiguration> GetReportConfigurationList()
        {
            var configs = new List<ReportConfiguration>();

            try
            {
                configs.AddRange(GetReportConfigurationsFromDirectory(_directory));
            }
            catch (Exception ex)
            {
                _uow.Logger().AddEntry("Error in ReportRetrieve.GetReportConfigurationList", ex);
            }


            return configs;
        }

        /// <summary>
        /// Scans only the top level of the directory, keeps files ending in the extension and skips
        /// archives whose configuration cannot be read.
        /// </summary>
        public IEnumerable<ReportConfiguration> GetReportConfigurationsFromDirectory(string directory)
        {
            var configs = new List<ReportConfiguration>();

            try
            {
                // EnumerateFiles is lazy, so I/O errors can surface inside the loop; the catch
                // then returns the configurations collected so far.
                var filePaths = Directory.EnumerateFiles(directory);

                foreach (var file in filePaths)
                {
                    if (file.EndsWith(FileExtension))
                    {
                        var config = GetConfigFromFile(file);
                        if (config != null)
                        {
                            configs.Add(config);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _uow.Logger().AddEntry("Error in ReportRetrieve.GetReportConfigurationsFromDirectory", ex);
            }

            return configs;
        }

        /// <summary>
        /// Looks up a stored request by ItemId after purging expired rows. When no row matches or
        /// an error occurs, the result is a blank ReportItem: no identifier, default dates and null
        /// filters.
        /// </summary>
        public ReportItem GetReportItemFromDatabase(string id, string key, string token)
        {
            var item = new ReportItem();
            try
            {
                // Strips double quotes so a JSON-quoted id such as "\"abc\"" matches the stored
                // ItemId "abc".
                id = id.Replace("\"", "");

                var dbReportItems = _uow.ReportItems.GetAll(key, token);
                // Rows whose DeleteAfter is now or earlier are deleted and committed in one batch
                // before the lookup.
                var expiredItemIds = dbReportItems.Where(x => x.DeleteAfter <= DateTime.Now).Select(x => x.ID).ToList();
                if (expiredItemIds.Any())
                {
                    foreach (var itemId in expiredItemIds)
                    {
                        _uow.ReportItems.Delete(itemId);
                    }
                    _uow.Commit();
                }

                var dbReportItem = dbReportItems.FirstOrDefault(x => x.ItemId == id);
                if (dbReportItem != null)
                {
                    item.Attach = dbReportItem.Attach;
                    // A missing End or Start defaults to the current time.
                    item.End = dbReportItem.End ?? DateTime.Now;

                    // Filters are stored as serialized text; when that text is empty, FilterItems
                    // stays null.
                    if (!string.IsNullOrEmpty(dbReportItem.FilterItems))
                    {
                        item.FilterItems = ObjectHelpers.Deserialize<List<FilterItem>>(dbReportItem.FilterItems);
                    }

                    item.Format = dbReportItem.Format;
                    item.Identifier = dbReportItem.Identifier;
                    item.SearchText = dbReportItem.SearchText;
                    item.SelectBy = dbReportItem.SelectBy;
                    item.Start = dbReportItem.Start ?? DateTime.Now;
                }
            }
            catch (Exception ex)
            {
                _uow.Logger().AddEntry("Error in ReportRetrieve.GetReportConfigurationList", ex);
            }

            return item;
        }

        #region Extraction
        /// <summary>
        /// Every accessor below builds the archive path the same way; for example id "Payroll" with
        /// directory "C:\r\" gives "C:\r\Payroll.dmreport".
        /// </summary>
        public ReportConfiguration GetReportConfigurationFromFile(string id)
        {
            return GetConfigFromFile(_directory + id + FileExtension);
        }

        public string GetReportFileName(string id)
        {
            return ExtractReportFile(_directory + id + FileExtension);
        }

        /// <summary>
        /// Returns Query_All_Sub{i}.sql, where i is the zero-based subreport index passed by the
        /// viewer.
        /// </summary>
        public string GetReportQueryAll(string id, int i)
        {
            return ExtractQueryAllFromFile(_directory + id + FileExtension, i);
        }

        public string GetReportQueryAll(string id)
        {
            return ExtractQueryAllFromFile(_directory + id + FileExtension);
        }

        public string GetReportQueryItem(string id)
        {
            return ExtractQueryItemFromFile(_directory + id + FileExtension);
        }

        public string GetReportSelectQuery(string id)
        {
            return ExtractSelectQueryFromFile(_directory + id + FileExtension);
        }
        #endregion

        /// <summary>
        /// Returns null in several cases: a wrong extension, no entry ending in Configuration.json,
        /// an empty entry, a null deserialization result, or any exception.
        /// </summary>
        private ReportConfiguration GetConfigFromFile(string file)
        {
            try
            {
                if (!file.EndsWith(FileExtension))
                {
                    return null;
                }

                using var archive = ZipFile.Open(file, ZipArchiveMode.Read);
                // The match is by suffix, so a nested entry or one named
                // "ReportConfiguration.json" also counts; the first match wins.
                var configFile = archive.Entries.FirstOrDefault(x => x.FullName.EndsWith("Configuration.json"));
                if (configFile == null)
                {
                    return null;
                }

                using var configReader = new StreamReader(configFile.Open());
                var configContents = configReader.ReadToEnd();
                if (string.IsNullOrEmpty(configContents))
                {
                    return null;
                }

                // Removes every carriage return, newline and tab before deserializing, including
                // any inside JSON string values such as SQL fragments.
                var config = ObjectHelpers.Deserialize<ReportConfiguration>(configContents.Replace("\r", "").Replace("\n", "").Replace("\t", ""));
                if (config != null)
                {
                    return config;
                }

            }
            catch (Exception ex)
            {
                _uow.Logger().AddEntry("Error in ReportRetrieve.GetConfigFromFile", ex);
            }
            return null;
        }

        /// <summary>
        /// Copies the archive's first .rpt entry into the system temp folder as &lt;archive
        /// name&gt;.rpt and returns that full path. Returns "" when the entry is missing or an
        /// error occurs.
        /// </summary>
        private string ExtractReportFile(string file)
        {
            string fileName = "";
            try
            {
                if (!file.EndsWith(FileExtension))
                {
                    return fileName;
                }

                var tempPath = Path.GetTempPath();
                var shortFileName = file;
                // Keeps the part after the last separator; for example "C:\r\Payroll.dmreport"
                // gives "Payroll.dmreport", so the target is temp + "Payroll.rpt".
                if (shortFileName.Contains(Path.DirectorySeparatorChar))
                {
                    shortFileName = shortFileName.Substring(file.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                }
                var fullFileName = tempPath + shortFileName.Replace(FileExtension, ".rpt");

                // An earlier extraction of the same report is removed first so File.Create writes
                // a fresh copy. If the archive then has no .rpt entry, the old file is gone and ""
                // is returned.
                if (File.Exists(fullFileName))
                {
                    File.Delete(fullFileName);
                }

                using var archive = ZipFile.Open(file, ZipArchiveMode.Read);
                var crystalFile = archive.Entries.FirstOrDefault(x => x.FullName.EndsWith(".rpt"));
                if (crystalFile == null)
                {
                    return fileName;
                }
                // Copies in 8 KB chunks until Read returns 0.
                const int bufferSize = 8192;
                using (Stream source = crystalFile.Open())
                {
                    using (FileStream destination = File.Create(fullFileName))
                    {
                        var buffer = new byte[bufferSize];
                        int bytesRead;
                        while ((bytesRead = source.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            destination.Write(buffer, 0, bytesRead);
                        }
                    }
                }

                // The path is returned only after the copy finishes, so a failure mid-copy returns
                // "" even though a partial file may remain.
                fileName = fullFileName;
            }
            catch (Exception ex)
            {
                _uow.Logger().AddEntry("Error in ReportRetrieve.ExtractReportFile", ex);
            }

            return fileName;
        }

        private string ExtractQueryAllFromFile(string file, int i)
        {
            return ExtractContentsFromFile(file, "Query_All_Sub" + i + ".sql");
        }

        private string ExtractQueryAllFromFile(string file)
        {
            return ExtractContentsFromFile(file, "Query_All.sql");
        }

        private string ExtractQueryItemFromFile(string file)
        {
            return ExtractContentsFromFile(file, "Query_Item.sql");
        }

        private string ExtractSelectQueryFromFile(string file)
        {
            return ExtractContentsFromFile(file, "SelectByList.sql");
        }

        /// <summary>
        /// Reads as text the first entry whose name ends with entryName. Returns "" for a wrong
        /// extension, a missing entry or an error.
        /// </summary>
        private string ExtractContentsFromFile(string file, string entryName)
        {
            string contents = "";

            try
            {
                if (!file.EndsWith(FileExtension))
                {
                    return contents;
                }

                using var archive = ZipFile.Open(file, ZipArchiveMode.Read);
                var commandFile = archive.Entries.FirstOrDefault(x => x.FullName.EndsWith(entryName));
                if (commandFile == null)
                {
                    return contents;
                }

                using (var reader = new StreamReader(commandFile.Open()))
                {
                    contents = reader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                _uow.Logger().AddEntry("Error in ReportRetrieve.ExtractContentsFromFile", ex);
            }

            return contents;
        }
    }
}
