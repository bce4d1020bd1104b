/*
 * Tells whether a gallery or slider medium is a picture or a video.
 */
namespace ZaldaTia.Models
{
    public enum MediaType
    {
        Image,
        Video
    }
}
