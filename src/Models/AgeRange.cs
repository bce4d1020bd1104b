/*
 * Data class with a single integer Min property for an age range.
 */
namespace ZaldaTia.Models
{
    public class AgeRange
    {
        public int Min { get; set; }
    }
}
