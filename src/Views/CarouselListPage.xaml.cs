/*
 * Builds the imgSlider carousel from vendor gallery media. Each item keeps its order and is
 * wrapped in an ImageView or a VideoView inside a Models.Views holder.
 */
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
            var slides = new List<Models.Views>();
            foreach(var i in media)
            {
                // Any item whose MediaType is not Image, of whatever other kind, is shown with a
                // VideoView.
                if (i.MediaType == MediaType.Image)
                {
                    ImageView image = new ImageView(i);
                    slides.Add(new Models.Views { content = image });
                }
                else
                {
                    VideoView video = new VideoView(i);
                    slides.Add(new Models.Views { content = video });
                }
            }
            imgSlider.ItemsSource = slides;
        }

       
    }
}
