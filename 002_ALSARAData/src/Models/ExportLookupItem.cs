/*
 * Data holders naming a table, the field to return from it, and a list of field pairs, each
 * pairing a time-card field with a lookup field.
 */
using System.Collections.Generic;

namespace ALSARA.Data.Models
{
    public class ExportLookupItem
    {
        public string Table = "";
        public string ReturnField = "";
        public List<ExportMatchField> MatchFields = new List<ExportMatchField>();
    }

    public class ExportMatchField
    {
        public string TimeCardField = "";
        public string LookupField = "";

        /// <summary>
        /// Renders the pair as "A &lt;=&gt; B", for example "Job &lt;=&gt; JobCode".
        /// </summary>
        public override string ToString()
        {
            return TimeCardField + " <=> " + LookupField;
        }
    }
}
