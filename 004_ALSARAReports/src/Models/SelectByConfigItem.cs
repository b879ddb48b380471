/*
 * Describes one select-by option: its display text plus its list and selection query fragments.
 */
namespace ALSARA.Reports.Models
{
    public class SelectByConfigItem
    {
        public string DisplayText;
        public string ListQuery;
        public string SelectQuery;
    }
}
