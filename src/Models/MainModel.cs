/*
 * Groups the collections a home screen binds to: latest news, blogs and their categories, featured
 * vendors, home and ads sliders, and vendor categories. ObservableCollection lets bound views
 * react to added or removed items, and a flag controls the Facebook login option.
 */
using System.Collections.ObjectModel;

namespace ZaldaTia.Models
{
    public class MainModel
    {
        public ObservableCollection<Blog> LatestNews { get; set;}
        public ObservableCollection<BlogCategory> BlogCategories { get; set; }
        public ObservableCollection<Blog> Blogs { get; set; }
        public ObservableCollection<VendorItem> FeaturedVendors { get; set; }
        public ObservableCollection<MediaSlider> HomeSlider { get; set; }
        public ObservableCollection<MediaSlider> AdsSlider { get; set; }
        public ObservableCollection<VendorCategory> VendorCategories { get; set; }
        public bool ShowFacebookLogin { get; set; }
    }
}
