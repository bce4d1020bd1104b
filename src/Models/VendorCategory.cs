/*
 * Category node for vendors, with image, title and media type, plus links to its items. It has an
 * optional parent id and a command that receives this category when tapped.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace ZaldaTia.Models
{
    public class VendorCategory
    {
        public int Id { get; set; }
        public string Image { get; set; }
        public string Title { get; set; }
        public List<VendorItemCategory> Categories { get; set; }
        public MediaType MediaType { get; set; }
        public Command<VendorCategory> TapCommand { get; set; }
        public int? ParentId { get; set; }
    }
}
