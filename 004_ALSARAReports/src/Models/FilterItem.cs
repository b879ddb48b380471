/*
 * Names a filter level and the values a request allows for it.
 */
using System.Collections.Generic;

namespace ALSARA.Reports.Models
{
    public class FilterItem
    {
        public string Level;
        public List<string> ValidItems;
    }
}
