namespace ZaldaTia.Models
{
    /// <summary>
    /// One picture of a promotion; Image is a path under Statics.MediaLink.
    /// </summary>
    public class BlogGallery
    {
        public int Id { get; set; }
        public string Image { get; set; }
    }
}
