/*
 * Content page record holding an id, a title and an HTML body.
 */
namespace ZaldaTia.Models
{
    public class Pages
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string HtmlText { get; set; }
    }
}
