/*
 * Holds a generic record with ten slots of each kind: strings Text0 to Text9, floats Number0 to
 * Number9, bools Bool0 to Bool9 and dates Date0 to Date9, plus audit fields. The class gives the
 * slots no meaning, and callers decide what each slot holds.
 */
namespace ALSARA.ORM
{
    using System;
    
    public partial class Data_Other_T {
        public int OtherID { get; set; }
        public string Text0 { get; set; }
        public string Text1 { get; set; }
        public string Text2 { get; set; }
        public string Text3 { get; set; }
        public string Text4 { get; set; }
        public string Text5 { get; set; }
        public string Text6 { get; set; }
        public string Text7 { get; set; }
        public string Text8 { get; set; }
        public string Text9 { get; set; }
        /// <summary>
        /// Number slots are nullable, so null can mark an unused slot apart from zero.
        /// </summary>
        public Nullable<float> Number0 { get; set; }
        public Nullable<float> Number1 { get; set; }
        public Nullable<float> Number2 { get; set; }
        public Nullable<float> Number3 { get; set; }
        public Nullable<float> Number4 { get; set; }
        public Nullable<float> Number5 { get; set; }
        public Nullable<float> Number6 { get; set; }
        public Nullable<float> Number7 { get; set; }
        public Nullable<float> Number8 { get; set; }
        public Nullable<float> Number9 { get; set; }
        /// <summary>
        /// Bool slots are not nullable and start as false, so an unset slot can't be told apart
        /// from one set to false.
        /// </summary>
        public bool Bool0 { get; set; }
        public bool Bool1 { get; set; }
        public bool Bool2 { get; set; }
        public bool Bool3 { get; set; }
        public bool Bool4 { get; set; }
        public bool Bool5 { get; set; }
        public bool Bool6 { get; set; }
        public bool Bool7 { get; set; }
        public bool Bool8 { get; set; }
        public bool Bool9 { get; set; }
        /// <summary>
        /// Date slots are nullable, so an unused date reads as null rather than DateTime.MinValue.
        /// </summary>
        public Nullable<System.DateTime> Date0 { get; set; }
        public Nullable<System.DateTime> Date1 { get; set; }
        public Nullable<System.DateTime> Date2 { get; set; }
        public Nullable<System.DateTime> Date3 { get; set; }
        public Nullable<System.DateTime> Date4 { get; set; }
        public Nullable<System.DateTime> Date5 { get; set; }
        public Nullable<System.DateTime> Date6 { get; set; }
        public Nullable<System.DateTime> Date7 { get; set; }
        public Nullable<System.DateTime> Date8 { get; set; }
        public Nullable<System.DateTime> Date9 { get; set; }
        /// <summary>
        /// ModDate is the only non-nullable date here and reads DateTime.MinValue until it is set.
        /// </summary>
        public System.DateTime ModDate { get; set; }
        public string CreatedBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
    }
}
