using System.Collections.Generic;
using ZaldaTia.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZaldaTia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarouselListPage : ContentPage
    {
        public CarouselListPage(List<VendorItemGallery> media)
        {
            InitializeComponent();
            NavigationPage.SetHasBackButton(this, true);            
            NavigationPage.SetHasNavigationBar(this, true);
            var req = new List<Models.Views>();
            // Each gallery entry becomes one carousel slide in list order; an empty list gives an
            // empty carousel.
            foreach(var i in media)
            {
                if (i.MediaType == MediaType.Image)
                {
                    ImageView image = new ImageView(i);
                    req.Add(new Models.Views { content = image });
                }
                else
                {
                    VideoView image = new VideoView(i);
                    req.Add(new Models.Views { content = image });
                }
            }
            // Set directly, replacing the SliderViews binding declared in the XAML.
            imgSlider.ItemsSource = req;
        }

       
    }
}
