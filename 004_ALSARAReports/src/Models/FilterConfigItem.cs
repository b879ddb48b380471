/*
 * Configures one filter level, whose Where fragment receives the selected items.
 */
namespace ALSARA.Reports.Models
{
    public class FilterConfigItem
    {
        public string Label;
        public string Level;
        public string Where;
    }
}
