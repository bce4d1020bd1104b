/*
 * Data class carrying a device's operating system as a string.
 */
namespace ZaldaTia.Models
{
    public class Device
    {
        public string Os { get; set; }
    }
}
