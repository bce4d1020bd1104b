/*
 * The contact email and phone number, kept as one record.
 */
namespace ZaldaTia.Models
{
    public class WebContent
    {
        public string ContactEmail { get; set; }
        public string ContactPhone { get; set; }
    }
}
