/*
 * Same shape as Level5: ID, code and description, with Level3 and Level4 references each held both
 * as an integer ID and as a code.
 */
namespace ALSARA.Data.Models
{
    public class LevelItem
    {
        public int ID { get; set; }
        public int Level3 { get; set; }
        public int Level4 { get; set; }
        public string Level3Code { get; set; }
        public string Level4Code { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
    }
}
