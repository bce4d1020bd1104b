/*
 * Builds a promotions screen with two parts: a tappable flow list bound to a view model made from
 * the passed records, and a strip of circular featured images fetched for the given country.
 * Tapping a list row or a featured image opens a SinglePromotionPage with that Blog's gallery and
 * wrapped HTML content. The featured fetch runs inside the constructor, so the page finishes
 * constructing only after the download returns.
 */
using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json;
using Xamarin.Forms;
using ZaldaTia.ViewModels;
using DLToolkit.Forms.Controls;
using ZaldaTia.Models;
using ImageCircle.Forms.Plugin.Abstractions;

namespace ZaldaTia.Views
{
    public partial class PromotionsPage : ContentPage
    {
        public PromotionsPage(MainModel records, int countryId)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetHasBackButton(this, false);
            Title = "Promotions";
            BindingContext = new PromotionsViewModel(Navigation, records);

            BlogList.FlowItemTapped +=
                (object sender, ItemTappedEventArgs e) =>
                {
                    if (e.Item == null)
                        return;

                    // Tapped items that are not a Blog are ignored. For a Blog, the row's
                    // selection highlight is cleared before navigating.
                    var item = e.Item as Blog;
                    if (item == null)
                        return;

                    ((ListView)sender).SelectedItem = null;

                    var htmlText = HtmlTools.WrapContent(item);
                    Navigation.PushAsync(new SinglePromotionPage(item.Gallery, htmlText));
                };


            List<Blog> featured = GetFeatured(countryId);

            // An empty result hides both the scroll area and its label, and the loop below then
            // adds nothing.
            if (featured.Count == 0)
            {
                favScroll.IsVisible = false;
                favLabel.IsVisible = false;
            }

            foreach (var item in featured)
            {
                CircleImage image = new CircleImage();
                // The media base link and the Blog's image path are joined as-is, with no
                // separator inserted.
                image.Source = Statics.MediaLink + item.Image;
                TapGestureRecognizer tap = new TapGestureRecognizer();
                // The handler captures the loop's item, and a foreach variable is fresh on each
                // pass, so each image opens its own Blog.
                tap.Tapped += (sender, args) =>
                {
                    var htmlText = HtmlTools.WrapContent(item);
                    Navigation.PushAsync(new SinglePromotionPage(item.Gallery, htmlText));
                };

                image.GestureRecognizers.Add(tap);

                image.HeightRequest = 100;
                image.WidthRequest = 100;
                image.Aspect = Aspect.AspectFill;
                image.VerticalOptions = LayoutOptions.Start;
                image.BorderColor = Color.BlueViolet;
                image.BorderThickness = 3;
                image.HorizontalOptions = LayoutOptions.Center;

                // Each image goes into its own vertical stack before being added to the featured
                // container.
                StackLayout stack = new StackLayout();
                stack.Orientation = StackOrientation.Vertical;
                stack.Children.Add(image);
                favBlogs.Children.Add(stack);
            }
        }
        public List<Blog> GetFeatured(int countryId)
        {
            using (WebClient client = new WebClient())
            {
                // Blocking download on the calling thread; the constructor waits for it before the
                // page can show. A network failure or a JSON "null" body gives an empty list, so the
                // featured strip is hidden instead of the constructor throwing.
                List<Blog> recommendations = new List<Blog>();
                try
                {
                    // The country id is appended as an integer, so 3 gives
                    // "Blogs/Featured?countryId=3". Exceptions other than WebException, such as a
                    // JSON parse error, are not caught here.
                    recommendations = JsonConvert.DeserializeObject<List<Blog>>(client.DownloadString(Statics.apiLink + "Blogs/Featured?countryId=" + countryId)) ?? recommendations;
                }
                catch (WebException)
                {
                }
                return recommendations;
            }
        }
    }
}
