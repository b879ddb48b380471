/*
 * Holds report settings read from an archive's Configuration.json: identity, file and report
 * names, filter levels and select-by options.
 */
using System.Collections.Generic;

namespace ALSARA.Reports.Models
{
    public class ReportConfiguration
    {
        public string Identifier;
        public string FileName;
        public string ReportName;
        public List<FilterConfigItem> FilterLevels;
        public List<SelectByConfigItem> SelectBy;
    }
}
