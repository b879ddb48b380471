/*
 * Writes log text to a daily file in a Logs folder beside the executing assembly. When a database
 * context was supplied, it also stores entries as Data_MobileLogs_T or Data_LocalLogs_T rows. The
 * AddEntry overloads build up a string and all end in the single-string AddEntry, which writes the
 * file line first and then the database row. The WriteToLog overloads only touch files. Most
 * methods swallow their own exceptions so logging does not throw to callers, and the context fixed
 * at construction is the only shared state.
 */
using ALSARA.Data.Contracts.Helpers;
using ALSARA.ORM;
using System;
using System.Net;
using System.Reflection;
using System.IO;
using System.Web;
using System.Linq;

namespace ALSARA.Data.Helpers
{
    public class Logger : ILogger
    {
        /// <summary>
        /// Null when built with the parameterless constructor; AddEntry then stops after the file
        /// write, and SaveToLocalLogs does nothing.
        /// </summary>
        ALSARAContext DbContext { get; set; }

        public Logger()
        {

        }

        public Logger(ALSARAContext dbContext)
        {
            this.DbContext = dbContext;
        }


        // OVERLOAD MEMBERS
        public void AddEntry(string text)
        {
            try
            {
                // The file line is written before the null check so the entry reaches the daily
                // file even without a database.
                WriteToLog(text);

                // NULL CHECK //
                if (DbContext == null)
                {
                    return;
                }

                // SAVE TO DATABASE LOG //


                var mobileLogsT = new Data_MobileLogs_T()
                {
                    CreateDate = System.DateTime.Now,
                    Text = text,
                    IPAddress = HttpContext.Current == null ? "Local" : HttpContext.Current.Request.UserHostAddress,
                    URL = HttpContext.Current == null ? "Local" : HttpContext.Current.Request.Url.OriginalString,
                    ModDate = System.DateTime.Now
                };

                // Outside a web request both IPAddress and URL hold "Local". The caps below keep
                // at most 8000 characters of text and 500 of URL, so a 9000-character text keeps
                // its first 8000.
                if (mobileLogsT.Text.Length > 8000)
                {
                    mobileLogsT.Text = mobileLogsT.Text.Substring(0, 8000);
                }
                if (mobileLogsT.URL.Length > 500)
                {
                    mobileLogsT.URL = mobileLogsT.URL.Substring(0, 500);
                }

                DbContext.Set<Data_MobileLogs_T>().Add(mobileLogsT);
                // SaveChanges commits this row together with anything else already pending on the
                // same context.
                DbContext.SaveChanges();
            }
            catch (Exception ex)
            {
                // A failed database save leaves only its message in the file log; the original
                // text was already written there by the first call.
                WriteToLog(ex.Message);
            }
        }
        public void AddEntry(string text, Type t)
        {
            // Prefixes the type name, so text "x" with type Foo gives "Foo -- x". A null t throws
            // here, outside any try.
            this.AddEntry(t.Name + " -- " + text);
        }
        public void AddEntry(string text, string key, string token, Type t)
        {
            // The key and token values never reach the log: each prints as "***" when present and
            // as nothing otherwise, so only their presence is recorded.
            string eEntry = text + "   " + Environment.NewLine;
            eEntry += "Key: " + (string.IsNullOrEmpty(key) ? "" : "***") + "   " + Environment.NewLine;
            eEntry += "Token: " + (string.IsNullOrEmpty(token) ? "" : "***") + "   " + Environment.NewLine;
            this.AddEntry(eEntry, t);
        }

        public void AddEntry(string text, Exception ex)
        {
            string eEntry = text + "   " + Environment.NewLine;
            // Only the outer exception and its first inner exception are included, unlike
            // WriteToLog(text, ex), which walks up to ten inner levels.
            if(ex != null)
            {
                eEntry += "Exception: " + ex.Message + "   " + Environment.NewLine;
                if (ex.InnerException != null)
                {
                    eEntry += "Inner Exception: " + ex.InnerException.Message + "   " + Environment.NewLine;
                }
            }
            AddEntry(eEntry);
        }

        public void WriteToLog(string text)
        {
            // An empty string writes nothing, but null passes this check and produces a line
            // holding just the timestamp and a tab.
            if (text == "")
            {
                return;
            }
            try
            {
                // The folder path is rebuilt from the executing assembly's location on every call,
                // and the folder is created on demand.
                string logFolderPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + Path.DirectorySeparatorChar + "Logs" + Path.DirectorySeparatorChar;
                if (!Directory.Exists(logFolderPath))
                {
                    Directory.CreateDirectory(logFolderPath);
                }
                // The true argument appends, so one file collects all entries for the day. The yyy
                // pattern prints at least three year digits, which keeps a four-digit year whole.
                StreamWriter sw = new StreamWriter(logFolderPath + DateTime.Now.ToString("yyy-MM-dd") + ".log", true);
                // Each line starts with the current culture's default date-time text and a tab.
                text = DateTime.Now.ToString() + "\t" + text;
                sw.WriteLine(text);
                sw.Close();
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Writes to a separate _Methods.log file for the day, with no empty-string check and no
        /// timestamp prefix.
        /// </summary>
        public void WriteToMethodLog(string text)
        {
            try
            {
                string logFolderPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + Path.DirectorySeparatorChar + "Logs" + Path.DirectorySeparatorChar;
                if (!Directory.Exists(logFolderPath))
                {
                    Directory.CreateDirectory(logFolderPath);
                }
                StreamWriter sw = new StreamWriter(logFolderPath + DateTime.Now.ToString("yyy-MM-dd") + "_Methods.log", true);
                sw.WriteLine(text);
                sw.Close();
            }
            catch (Exception)
            {

            }
        }
        public void WriteToLog(string text, Exception ex)
        {
            if (ex != null)
            {
                text += Environment.NewLine;
                text += "Exception : " + ex.Message + Environment.NewLine;
                Exception inner = ex.InnerException;
                // Walks at most ten inner exceptions, so a twelve-level chain logs the outer
                // message plus the first ten inner ones.
                for (int i = 0; i < 10; i++)
                {
                    if (inner == null)
                    {
                        break;
                    }
                    text += "Inner Exception : " + inner.Message + Environment.NewLine;
                    inner = inner.InnerException;
                }
            }
            WriteToLog(text);
        }
        public void WriteToLog(string text, Exception ex, string errorLogInfo)
        {
            WriteToLog(text, ex);
            // The extra info goes on its own tab-indented line after the exception text, with no
            // timestamp. A null value passes this check and writes a line holding only a tab.
            if (errorLogInfo != "")
            {
                try
                {
                    string logFolderPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + Path.DirectorySeparatorChar + "Logs" + Path.DirectorySeparatorChar;
                    if (!Directory.Exists(logFolderPath))
                    {
                        Directory.CreateDirectory(logFolderPath);
                    }
                    StreamWriter sw = new StreamWriter(logFolderPath + DateTime.Now.ToString("yyy-MM-dd") + ".log", true);
                    sw.WriteLine("\t" + errorLogInfo);
                    sw.Close();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Not wrapped in a try, so an undeletable file throws to the caller and leaves the
        /// remaining files in place.
        /// </summary>
        public void ClearLogs()
        {
            var folder = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + Path.DirectorySeparatorChar + "Logs" + Path.DirectorySeparatorChar;
            if (!Directory.Exists(folder))
            {
                return;
            }
            // The ".log" substring match covers both the daily files and the _Methods files.
            var files = Directory.GetFiles(folder).Where(file => file.Contains(".log"));
            foreach (var file in files)
            {
                File.Delete(file);
            }
        }


        public void SaveToLocalLogs(string text)
        {
            try
            {
                if (DbContext == null)
                {
                    return;
                }

                // New rows carry LogID -1, which the LogID > 0 filter in ClearLocalLogs does not
                // match as inserted.
                var localLog = new Data_LocalLogs_T
                {
                    Content = text,
                    CreateDate = System.DateTime.Now,
                    LogID = -1,
                    ModDate = System.DateTime.Now,
                };
                DbContext.Set<Data_LocalLogs_T>().Add(localLog);
                DbContext.SaveChanges();
            }
            catch { }
        }


        public void ClearLocalLogs()
        {

            try
            {
                // Without a context this dereference throws and the catch returns quietly. Only
                // rows with a positive LogID are removed.
                var logsToRemove = DbContext.Set<Data_LocalLogs_T>().Where(x => x.LogID > 0);
                foreach (var log in logsToRemove)
                {
                    DbContext.Set<Data_LocalLogs_T>().Remove(log);
                }

                // All removals are committed by one SaveChanges after the loop.
                DbContext.SaveChanges();
            }
            catch
            {
                return;
            }
        }
    }
}
