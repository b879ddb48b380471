/*
 * Plain data holder pairing an acceptance flag and status text with a MobileID.
 */
namespace ALSARA.Data.Models
{
    public class AcceptanceValue
    {
        public bool IsAccepted;
        public string MobileID;
        public string Status;
    }
}
