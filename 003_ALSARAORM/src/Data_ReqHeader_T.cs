/*
 * Holds one request header row: number, description, dates, client, job and service-location
 * references, an address and a contact. Every field except ReqHeaderID and ModDate can be null.
 */
using System;
namespace ALSARA.ORM
{
    public class Data_ReqHeader_T
    {
        public int ReqHeaderID { get; set; }
        public string ReqNumber { get; set; }
        public string Description { get; set; }
        public Nullable<DateTime> Date { get; set; }
        public string Location { get; set; }
        public Nullable<DateTime> DeliveryDate { get; set; }
        public string RequestedBy { get; set; }
        public byte[] upsize_ts { get; set; }
        public string ShopMemo { get; set; }
        public string SalesPerson { get; set; }
        public string TechnicianRef { get; set; }
        /// <summary>
        /// Dispatch and call-received moments are each held as a separate date and a separate time,
        /// and either value in a pair can be null while the other is set.
        /// </summary>
        public Nullable<DateTime> DispatchTime { get; set; }
        public Nullable<DateTime> DispatchDate { get; set; }
        public Nullable<DateTime> CallReceivedTime { get; set; }
        public Nullable<DateTime> CallReceivedDate { get; set; }
        /// <summary>
        /// UserDefined1 and UserDefined2 are free text with no meaning fixed here.
        /// </summary>
        public string UserDefined2 { get; set; }
        public string UserDefined1 { get; set; }
        public string Phone { get; set; }
        public string Contact { get; set; }
        public string PostalCode { get; set; }
        public string State { get; set; }
        public string City { get; set; }
        public string Addr2 { get; set; }
        public string Addr1 { get; set; }
        public string ServiceLocationDesc { get; set; }
        public string ServiceLocationRef { get; set; }
        public string JobRef { get; set; }
        public string ClientName { get; set; }
        public string ClientRef { get; set; }
        public string InvoiceNumber { get; set; }
        public DateTime ModDate { get; set; }
    }
}
