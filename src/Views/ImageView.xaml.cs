/*
 * Builds a view around the XAML-declared image `img`, and its three constructors pick the source
 * and tap behaviour. Slider rows get a URL made by prefixing `Statics.MediaLink` to `row.Media`.
 * Gallery rows with a list open a carousel page of that list on tap. The single-argument form only
 * shows the image.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using ZaldaTia.Models;
using Xamarin.Forms.Xaml;

namespace ZaldaTia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageView : ContentView
    {
        public ImageView(MediaSlider row)
        {
            InitializeComponent();
            if (img != null) img.Source = Statics.MediaLink + row.Media;
            // A slider row without a vendor item gets no tap handler, so its image is
            // display-only.
            if (row.VendorItem != null)
            {
                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += (sender2, args) =>
                {
                    Navigation.PushAsync(new VendorPage(row.VendorItem.Title, row.VendorItem, false));
                };
                img.GestureRecognizers.Add(tapGestureRecognizer);
            }
        }
        
        public ImageView(VendorItemGallery row, List<VendorItemGallery> gallery)
        {
            InitializeComponent();
            if (img != null) img.Source = row.Image;
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (sender2, args) =>
            {
                // The carousel gets the whole gallery list, not just the tapped row.
                Navigation.PushAsync(new CarouselListPage(gallery));
            };
            img.GestureRecognizers.Add(tapGestureRecognizer);
        }
        
        public ImageView(VendorItemGallery row)
        {
            InitializeComponent();
            if (img != null) img.Source = row.Image;
        }
    }
}
