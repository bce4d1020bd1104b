/*
 * Slider entry pairing a media string and its MediaType with an optional VendorItem.
 */
namespace ZaldaTia.Models
{
    public class MediaSlider
    {
        public int Id { get; set; }
        public string Media { get; set; }
        public MediaType MediaType { get; set; }
        public VendorItem VendorItem { get; set; }
    }
}
