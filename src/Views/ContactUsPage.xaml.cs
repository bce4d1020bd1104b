using Newtonsoft.Json;
using Plugin.Messaging;
using Plugin.Share;
using Plugin.Share.Abstractions;
using System;
using System.Net;
using ZaldaTia.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;

namespace ZaldaTia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactUsPage : ContentPage
    {
        public ContactUsPage()
        {
            InitializeComponent();
            var client = new WebClient();
            Title = "Contact Us";

          
            // Downloads in the background, so the page does not wait for the web service. Until
            // the answer comes, or when the download fails or the body is "null", webContent
            // stays empty.
            WebContent webContent = new WebContent();
            client.DownloadStringCompleted += (s, e) =>
            {
                if (e.Error == null)
                    webContent = JsonConvert.DeserializeObject<WebContent>(e.Result) ?? webContent;
                client.Dispose();
            };
            client.DownloadStringAsync(new Uri(Statics.apiLink + "ContentAPI"));

            // Reads webContent when tapped, so the email and phone values are those fetched
            // since construction.
            byemail.Clicked += (s, e) =>
            {
                Device.OpenUri(new Uri("mailto:" + webContent.ContactEmail));
            };

            byphone.Clicked += (s, e) =>
            {
                var phoneCallTask = CrossMessaging.Current.PhoneDialer;

                // Only dials on devices that report they can make calls; otherwise the tap does
                // nothing.
                if (phoneCallTask.CanMakePhoneCall)
                {
                    phoneCallTask.MakePhoneCall(webContent.ContactPhone);
                }

            };

            share.Clicked += (s, e) =>
            {
                var message = new ShareMessage
                {
                    Title = "Download ZaldaTia",
                    Text = "Download ZaldaTia to your phone",
                    Url = "https://download.example",
                };
                CrossShare.Current.Share(message);
            };
        }

        /// <summary>
        /// Wired from the XAML Clicked attribute rather than in the constructor like the other
        /// buttons.
        /// </summary>
        private void Comments_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new AddComment());
        }
    }
}
