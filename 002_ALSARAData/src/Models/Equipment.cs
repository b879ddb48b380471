/*
 * Plain record pairing a string EquipmentID with its description text.
 */
namespace ALSARA.Data.Models
{
    public class Equipment
    {
        public string EquipmentID { get; set; }
        public string Description { get; set; }
    }
}
