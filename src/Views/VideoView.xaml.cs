/*
 * Shows one gallery video. When built with the whole gallery, tapping the video opens
 * CarouselListPage on that gallery.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using ZaldaTia.Models;
using Xamarin.Forms.Xaml;

namespace ZaldaTia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoView : ContentView
    {
        /// <summary>
        /// The one-argument constructor runs first, so video already exists when the gesture is
        /// added.
        /// </summary>
        public VideoView(VendorItemGallery row, List<VendorItemGallery> gallery) : this(row)
        {
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (sender2, args) =>
            {
                Navigation.PushAsync(new CarouselListPage(gallery));
            };
            video.GestureRecognizers.Add(tapGestureRecognizer);
        }

        /// <summary>
        /// Plays the video at the row's address, with no tap action.
        /// </summary>
        public VideoView(VendorItemGallery row)
        {
            InitializeComponent();
            video.Source = row.Image;
        }
    }
}
