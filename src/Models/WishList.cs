/*
 * Wish list entry linking a user id to a vendor item id.
 */
namespace ZaldaTia.Models
{
    public class WishList
    {
        public int Id { get; set; }
        public int VendorItemId { get; set; }
        public string UserId { get; set; }
    }
}
