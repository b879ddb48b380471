/*
 * Holds one equipment row tied to a report, and optionally to a labor row, through nullable ids.
 * It also carries plain flags and numeric and text spare fields.
 */
using System;

namespace ALSARA.ORM
{
    public class Daily_Equip_T
    {
        public int EquipID { get; set; }
        public Nullable<int> ReportID { get; set; }
        public string EmpID { get; set; }
        public string EquipName { get; set; }
        /// <summary>
        /// isUsed, isIdle and the Idle text are independent fields, so nothing here stops both
        /// flags from being true or the text from disagreeing with them.
        /// </summary>
        public bool isUsed { get; set; }
        public bool isIdle { get; set; }
        public bool isApproved { get; set; }
        public string EDay { get; set; }
        public Nullable<DateTime> EDate { get; set; }
        public Nullable<float> Total { get; set; }
        public string Notes { get; set; }
        public bool isSubmitted { get; set; }
        public Nullable<int> LaborID { get; set; }
        public byte[] upsize_ts { get; set; }
        public string Idle { get; set; }
        public bool isSupSigned { get; set; }
        public DateTime ModDate { get; set; }
        /// <summary>
        /// EquipOther0 to EquipOther4 are nullable doubles and EquipOther5 to EquipOther9 are
        /// strings, so code that moves values between them must convert the type.
        /// </summary>
        public Nullable<double> EquipOther0 { get; set; }
        public Nullable<double> EquipOther1 { get; set; }
        public Nullable<double> EquipOther2 { get; set; }
        public Nullable<double> EquipOther3 { get; set; }
        public Nullable<double> EquipOther4 { get; set; }
        public string EquipOther5 { get; set; }
        public string EquipOther6 { get; set; }
        public string EquipOther7 { get; set; }
        public string EquipOther8 { get; set; }
        public string EquipOther9 { get; set; }
    }
}
