/*
 * A blog category as the server lists it: an id and a title.
 */
namespace ZaldaTia.Models
{
    public class BlogCategory
    {
        public int Id { get; set; }
        public string Title { get; set; }
    }
}
