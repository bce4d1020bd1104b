using System.Collections.Generic;
using Xamarin.Forms;

namespace ZaldaTia.Models
{
    /// <summary>
    /// A promotion: Image is a path under Statics.MediaLink and HtmlText its markup.
    /// </summary>
    public class Blog
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Image { get; set; }
        public string HtmlText { get; set; }
        public List<BlogGallery> Gallery { get; set; }
        /// <summary>
        /// A UI command set on the client; it receives a Blog.
        /// </summary>
        public Command<Blog> TapCommand { get; set; }
    }
}
