/*
 * An offer, kept as a plain id-and-title record.
 */
namespace ZaldaTia.Models
{
    public class Offers
    {
        public int Id { get; set; }
        public string Title { get; set; }
    }
}
