/*
 * Plain record of an InventoryID, its description and a HomeDivision string.
 */
namespace ALSARA.Data.Models
{
    public class Material
    {
        public string InventoryID { get; set; }
        public string Description { get; set; }
        public string HomeDivision { get; set; }
    }
}
