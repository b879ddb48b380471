/*
 * Holds one row of a select-by list: the shown text and its ID.
 */
namespace ALSARA.Reports.Models
{
    public class SelectByItem
    {
        public string Display;
        public string ID;
    }
}
