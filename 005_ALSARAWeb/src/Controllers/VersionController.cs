/*
 * Returns a small HTML page showing the product version and build time of the executing web
 * assembly.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text;

namespace ALSARA.Web.Controllers
{
    public class VersionController : ApiControllerBase
    {
        public HttpResponseMessage Get()
        {
            var assembly = Assembly.GetExecutingAssembly();
            // The build date is the assembly file's last write time on disk, so copying or
            // redeploying the file changes it.
            DateTime buildDate = new FileInfo(assembly.Location).LastWriteTime;
            string version = FileVersionInfo.GetVersionInfo(assembly.Location).ProductVersion;
            var result = "";
            result += "ALSARA.Web Version: " + version + "<br/>";
            result += "Build Date: " + buildDate.ToShortDateString() + " " + buildDate.ToShortTimeString() + "<br/>";
            // Sent as UTF-8 text/html so the <br/> tags render as line breaks.
            return new HttpResponseMessage { Content = new StringContent(result, Encoding.UTF8, "text/html") };
        }
    }
}
