/*
 * Shows a gallery of images in a carousel and renders a given HTML string in a web view. The
 * constructor rewrites the image paths in place before binding them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Newtonsoft.Json;
using System.Net.Http;


using ZaldaTia.Models;
using ZaldaTia.ViewModels;
using Xamarin.Forms.Xaml;


namespace ZaldaTia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SinglePromotionPage : ContentPage
    {
        public SinglePromotionPage(List<BlogGallery> bloggallery,string html)
        {
            InitializeComponent();


            if (bloggallery != null)
            {
                foreach (BlogGallery item in bloggallery)
                {
                    // The Contains check stops an image path from getting the prefix twice. For
                    // example, "a.jpg" becomes MediaLink + "a.jpg", while a path that already
                    // contains MediaLink is left as it is.
                    if (!item.Image.Contains(Statics.MediaLink))
                    {
                        item.Image = Statics.MediaLink + item.Image;
                    }
                }
            }
            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetHasBackButton(this, true);
            // A null gallery skips the loop and is bound as null.
            carouselView.ItemsSource = bloggallery;
            HtmlWebViewSource source = new HtmlWebViewSource();
            source.Html = html;
            webv.Source = source;
        }

    }
}
