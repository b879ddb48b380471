/*
 * Record with ID, code and description, plus a Level3 reference held both as an ID and as a code.
 */
namespace ALSARA.Data.Models
{
    public class Level4
    {
        public int ID { get; set; }
        public int Level3 { get; set; }
        public string Level3Code { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
    }
}
