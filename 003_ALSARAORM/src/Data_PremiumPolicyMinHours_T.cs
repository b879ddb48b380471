/*
 * Holds one row for a premium policy, keyed by a required int PremiumPolicyID, with nullable
 * Value1, Value2 and MinHours floats.
 */
namespace ALSARA.ORM
{
    using System;
    
    public partial class Data_PremiumPolicyMinHours_T {
        public int ID { get; set; }
        public int PremiumPolicyID { get; set; }
        public Nullable<float> Value1 { get; set; }
        public Nullable<float> Value2 { get; set; }
        public Nullable<float> MinHours { get; set; }
        public System.DateTime ModDate { get; set; }
    }
}
