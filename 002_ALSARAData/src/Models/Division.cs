/*
 * Plain record of an integer ID with a code and description.
 */
namespace ALSARA.Data.Models
{
    public class Division
    {
        public int ID { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
    }
}
