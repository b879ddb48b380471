/*
 * Pairs a code string with its description text.
 */
namespace ALSARA.Reports.Models
{
    public class FilterCode
    {
        public string Code;
        public string Description;
    }
}
