namespace ZaldaTia.Models
{
    /// <summary>
    /// One medium of a supplier's gallery; Image is the full address of the picture or video.
    /// </summary>
    public class VendorItemGallery
    {
        public int Id { get; set; }
        public string Image { get; set; }
        public MediaType MediaType { get; set; }
    }
}
