/*
 * Record linking a user to a vendor through a chat channel, storing both ids, the vendor object
 * and the channel URL.
 */
namespace ZaldaTia.Models
{
    public class ChatChannel
    {
        public int Id { get; set; }
        public string UserId { get; set; }
        public string VendorId { get; set; }
        public Users Vendor { get; set; }
        public string ChannelUrl { get; set; }
    }
}
