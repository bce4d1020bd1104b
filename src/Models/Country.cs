namespace ZaldaTia.Models
{
    /// <summary>
    /// ThumbPath is the flag's path under Statics.MediaLink.
    /// </summary>
    public class Country
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string ThumbPath { get; set; }
    }
}
