/*
 * Plain record pairing a PayType code string with its description text.
 */
namespace ALSARA.Data.Models
{
    public class PayTypeItem
    {
        public string PayType { get; set; }
        public string Description { get; set; }
    }
}
