/*
 * Data class holding a single customer flag among capabilities.
 */
namespace ZaldaTia.Models
{
    public class Capabilities
    {
        public bool customer { get; set; }
    }
}
