/*
 * Picture wrapper whose Data holds an image URL and a silhouette flag.
 */
namespace ZaldaTia.Models
{
    public class Picture
    {
        public Data Data { get; set; }

    }

    public class Data
    {
        public bool IsSilhouette { get; set; }
        public string Url { get; set; }
    }
}
