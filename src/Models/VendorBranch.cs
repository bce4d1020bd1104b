/*
 * One branch of a supplier, with its own phone and Whatsapp contacts.
 */
namespace ZaldaTia.Models
{
    public class VendorBranch
    {
        public int Id { get; set; }
        public string PhoneNumber { get; set; }
        public string Whatsapp { get; set; }
    }
}
