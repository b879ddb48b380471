/*
 * Plain record with an integer ID, a float LevelID, a code, a description, two generic text fields
 * and two float number fields.
 */
using ALSARA.ORM;

namespace ALSARA.Data.Models
{
    public class Level0
    {
        public int ID { get; set; }
        public float LevelID { get; set; }
        public string LevelCode { get; set; }
        public string Description { get; set; }
        public string Text0 { get; set; }
        public string Text1 { get; set; }
        public float Number0 { get; set; }
        public float Number1 { get; set; }
    }
}
