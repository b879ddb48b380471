namespace ALSARA.Data.Models
{
    /// <summary>
    /// Code and description item for a vendor.
    /// </summary>
    public class Vendor
    {
        public int ID { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
    }
}
