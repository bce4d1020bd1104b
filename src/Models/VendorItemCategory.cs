/*
 * Join record pairing a VendorCategory with a VendorItem by id.
 */
namespace ZaldaTia.Models
{
    public class VendorItemCategory
    {
        public int Id { get; set; }
        public VendorCategory VendorCategory { get; set; }
        public VendorItem VendorItem { get; set; }
    }
}
