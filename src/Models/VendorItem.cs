using System.Collections.Generic;
using Xamarin.Forms;

namespace ZaldaTia.Models
{
    /// <summary>
    /// A supplier. Thumb is a path under Statics.MediaLink; the links may be null.
    /// </summary>
    public class VendorItem
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Thumb { get; set; }
        public string Address { get; set; }
        public string HtmlDescription { get; set; }
        public string PhoneNumber { get; set; }
        public string Email { get; set; }
        public string Whatsapp { get; set; }
        public string Facebook { get; set; }
        public string Instagram { get; set; }
        public string Website { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public List<VendorItemGallery> Gallery { get; set; }
        public List<VendorBranch> VendorBranches { get; set; }
        /// <summary>
        /// A UI command set on the client; it receives a VendorItem.
        /// </summary>
        public Command<VendorItem> TapCommand { get; set; }
    }
}
