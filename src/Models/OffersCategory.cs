/*
 * Join record connecting an Offers entry to a VendorCategory by id.
 */
namespace ZaldaTia.Models
{
    public class OffersCategory
    {
        public int Id { get; set; }
        public Offers Offers { get; set; }
        public VendorCategory VendorCategory { get; set; }
    }
}
