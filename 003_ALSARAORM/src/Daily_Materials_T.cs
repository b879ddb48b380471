/*
 * Holds one material line for a daily report: job, phase and cost-code ids, quantity, unit and
 * total, status flags and ten spare text fields.
 */
using System;

namespace ALSARA.ORM
{
    public class Daily_Materials_T
    {
        public int MaterialID { get; set; }
        public Nullable<int> ReportID { get; set; }
        public Nullable<int> JobID { get; set; }
        public Nullable<int> PhaseID { get; set; }
        public Nullable<int> CostCodeID { get; set; }
        public string MaterialNum { get; set; }
        public string Descr { get; set; }
        /// <summary>
        /// Quant and Unit are floats while Total is a double, and nothing here derives Total from
        /// them. For example, Quant 3 and Unit 2.5 leave Total at whatever value the caller stored,
        /// not 7.5.
        /// </summary>
        public Nullable<float> Quant { get; set; }
        public Nullable<float> Unit { get; set; }
        public Nullable<double> Total { get; set; }
        public string VendorID { get; set; }
        public string PO { get; set; }
        public bool Ordered { get; set; }
        public bool Used { get; set; }
        public bool Returned { get; set; }
        public byte[] upsize_ts { get; set; }
        public string UOM { get; set; }
        public bool isSupSigned { get; set; }
        public bool isPosted { get; set; }
        public DateTime ModDate { get; set; }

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
    }
}
