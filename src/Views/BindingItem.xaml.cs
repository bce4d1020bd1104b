/*
 * Plain data holder with an id, display strings and a reference to a VendorItem.
 */
using ZaldaTia.Models;

namespace ZaldaTia.Views
{
    public class BindingItem
    {        
        public int Id { get; set; }
        public string Src { get; set; }
        public string Title { get; set; }
        public string Desc { get; set; }
        public string FavImg { get; set; }
        public VendorItem item { get; set; }
    }
}
