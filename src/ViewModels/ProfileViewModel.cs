/*
 * Prepares data from a MainModel. Each home slide becomes an ImageView, set as the content of a
 * Models.Views item. Each featured supplier and each latest news item gets a TapCommand that
 * pushes its detail page onto the given navigation. The collections are the model's own, so these
 * commands are set on shared objects.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using ZaldaTia.Models;
using ZaldaTia.Views;

namespace ZaldaTia.ViewModels
{
    public class ProfileViewModel : BaseViewModel
    {
        public List<Models.Views> SliderViews { get; }
        public ObservableCollection<VendorItem> FeaturedVendors { get; }
        public ObservableCollection<Blog> NewsList { get; }

        public ProfileViewModel(INavigation navigation, MainModel records)
        {
            SliderViews = records.HomeSlider.Select(slide => new Models.Views { content = new ImageView(slide) }).ToList();

            FeaturedVendors = records.FeaturedVendors;
            foreach (var item in FeaturedVendors)
            {
                item.TapCommand = new Command<VendorItem>(vendor => navigation.PushAsync(new VendorPage(vendor.Title, vendor)));
            }

            NewsList = records.LatestNews;
            foreach (var blog in NewsList)
            {
                // The page gets the item's gallery and the HTML that WrapContent builds from its
                // title and markup.
                blog.TapCommand = new Command<Blog>(news => navigation.PushAsync(new SinglePromotionPage(news.Gallery, HtmlTools.WrapContent(news))));
            }
        }
    }
}
