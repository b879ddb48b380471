/*
 * Holds a stored report request: which report, the date range, export format, attach flag, search
 * text, filters and select-by choice.
 */
using System;
using System.Collections.Generic;

namespace ALSARA.Reports.Models
{
    public class ReportItem
    {
        public string Identifier;
        public DateTime Start;
        public DateTime End;
        public string Format;
        public bool Attach;
        public string SearchText;
        public List<FilterItem> FilterItems;
        public string SelectBy;
    }
}
