/*
 * Shows one vendor's detail page: a slider of image and video views built from its gallery, a
 * plain-text description, the address with a map launcher, a favourite toggle and contact actions.
 * The constructor stores the category name, vendor and starting favourite flag, then starts
 * LoadPage without awaiting it, so the page can appear before the wishlist lookup ends. GetUser
 * reads the stored "User" JSON and is called by both LoadPage and the heart tap handler, which
 * share isFav and keep the favImg icon in step with it. Contact handlers dial, email or open
 * WhatsApp, offering a branch picker when branches exist.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using ZaldaTia.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;

namespace ZaldaTia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VendorPage : ContentPage
    {
        protected string catname;
        /// <summary>
        /// Starts from the constructor argument; LoadPage may overwrite it from the server and each
        /// heart tap flips it, so it should always match the icon shown in favImg.
        /// </summary>
        protected bool isFav;
        protected VendorItem selectedpost;
        ObservableCollection<FileImageSource> imageSources = new ObservableCollection<FileImageSource>();

        /// <summary>
        /// isFav defaults to false; passing true skips the server lookup in LoadPage and shows the
        /// selected heart straight away.
        /// </summary>
        public VendorPage(string catname,VendorItem selectedpost,bool isFav=false)
        {
            this.catname = catname;
            this.isFav = isFav;
            this.selectedpost = selectedpost;
            
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetHasBackButton(this, true);

            // Only Android clears ContentStack's margin; other platforms keep whatever margin the
            // XAML sets.
            if (Device.RuntimePlatform == "Android")
            {
                ContentStack.Margin = new Thickness(0, 0, 0, 0);
            }

            // LoadPage is async void, so the constructor returns at its first await and any
            // exception it throws later is not seen here.
            LoadPage();
        }

        async void LoadPage()
        {
            // Sizes the scroll area from the main page's current height less 100; for example a
            // main page 800 high gives 700.
            ContentScroll.HeightRequest = Application.Current.MainPage.Height - 100;

            var gallery = selectedpost.Gallery;
            List<Models.Views> list = new List<Models.Views>();
            // A null gallery is treated as empty, so the slider gets an empty list and the label
            // reads "0 media".
            foreach (var item in gallery ?? new List<VendorItemGallery>())
            {
                // Any media type other than Image becomes a VideoView; each view also receives the
                // whole gallery alongside its own item.
                if (item.MediaType == MediaType.Image)
                {
                    ImageView iv = new ImageView(item, gallery);
                    list.Add(new Models.Views { content = iv });
                }
                else
                {
                    VideoView iv = new VideoView(item, gallery);
                    list.Add(new Models.Views { content = iv });
                }

            }
            imgSlider.ItemsSource = list;
            if (gallery != null)
            {
                // For example a gallery of 3 items shows "3 media".
                photoslabel.Text = gallery.Count().ToString() + " media";
            }
            else
            {
                photoslabel.Text = "0 media";
            }




            // GetUser never returns null for an empty store but a Users with default fields, which
            // is why only Id is checked below.
            var user = await GetUser();


            if (isFav == false)
            {
                if (user.Id != null)
                {
                    Connect con = new Connect();
                    // Queries apiLink + "WishLists/" + vendor id + "/" + user id; only the exact
                    // reply "1" marks the vendor as a favourite, and any other reply shows the
                    // plain heart.
                    string isin = await con.DownloadData(Statics.apiLink + "WishLists/" + selectedpost.Id.ToString() + "/" + user.Id, "");
                    if (isin == "1")
                    {
                        favImg.Source = "favselected.png";
                        isFav = true;
                    }
                    else
                    {
                        favImg.Source = "fav.png";
                        isFav = false;
                    }
                }
            }
            else
            {
                favImg.Source = "favselected.png";
                isFav = true;
            }

            var htmlSource = new HtmlWebViewSource();
            htmlSource.Html = @"<html style='width:100%;height:100%'><body style='background-image:url(loadingreviews.gif);background-position:center;background-repeat:no-repeat;width:100%;height:100%;background-size:cover' ></body></html>";
            // The base URL comes from the platform's IBaseUrl service, so the relative
            // "loadingreviews.gif" in the HTML resolves against it.
            htmlSource.BaseUrl = DependencyService.Get<IBaseUrl>().Get();
            dpreload.Source = htmlSource;

            Title = catname;
            dpreload.IsVisible = false;

            if (!string.IsNullOrEmpty(selectedpost.HtmlDescription))
            {
                // Tags are stripped before entities are decoded. Decoding first would turn escaped
                // text like "&lt;b&gt;" into a tag that then gets removed. For example, "<p>A
                // &amp; B</p>" becomes "A & B".
                Description.Text = HttpUtility.HtmlDecode(Regex.Replace(selectedpost.HtmlDescription, "<.*?>", string.Empty));
            }

            Titlepost.Text = selectedpost.Title;
            Address.Text = selectedpost.Address;


            seemap.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(async () =>
                {
                    // Missing coordinates fall back to 0, so a vendor with no latitude or
                    // longitude opens the map at 0,0.
                    double lat = selectedpost.Latitude == null ? 0 : selectedpost.Latitude.Value;
                    double lon = selectedpost.Longitude == null ? 0 : selectedpost.Longitude.Value;
                    var location = new Location(lat, lon);

                    // Tapping seemap launches the device map app in driving mode at the vendor's
                    // location.
                    var options = new MapLaunchOptions { NavigationMode = NavigationMode.Driving };

                    await Map.OpenAsync(location, options);
                })
            });

        }

        async void moreInfoBtn_Clicked(object sender, EventArgs e)
        {
            // Choosing Cancel or dismissing the sheet matches none of the branches below, so
            // nothing happens.
            var res = await DisplayActionSheet("Request more details by", "Cancel", null, "Call", "Email", "Whatsapp");
            if (res == "Call")
            {
                var PhoneCallTask = Plugin.Messaging.CrossMessaging.Current.PhoneDialer;
                // Without branches the vendor's own number is dialled, and only when the device
                // reports it can make calls.
                if (selectedpost.VendorBranches == null || selectedpost.VendorBranches.Count == 0)
                {
                    if (PhoneCallTask.CanMakePhoneCall)
                    {
                        PhoneCallTask.MakePhoneCall(selectedpost.PhoneNumber);
                    }
                }
                else
                {
                    // One entry per branch, in branch order; the action sheet returns the tapped
                    // button's text, which is the number itself, so it can be dialled directly.
                    string[] branchNumbers = new string[selectedpost.VendorBranches.Count];
                    for (int i = 0; i < selectedpost.VendorBranches.Count; i++)
                    {
                        branchNumbers[i] = selectedpost.VendorBranches[i].PhoneNumber;
                    }
                    var selectedBranch = await DisplayActionSheet("Choose a number to call", "Cancel", null, branchNumbers);
                    // Cancel returns "Cancel" and dismissing returns null; neither is dialled.
                    if (selectedBranch != null && selectedBranch != "Cancel" && PhoneCallTask.CanMakePhoneCall)
                    {
                        PhoneCallTask.MakePhoneCall(selectedBranch);
                    }
                }
            }
            else if (res == "Email")
            {
                // The vendor's email is appended to "mailto:" as it is stored.
                Device.OpenUri(new Uri("mailto:" + selectedpost.Email));
            }
            else if (res == "Whatsapp")
            {
                if (selectedpost.VendorBranches == null || selectedpost.VendorBranches.Count == 0)
                {
                    // Without branches a chat opens only when the vendor has a WhatsApp value;
                    // otherwise the choice silently does nothing.
                    if (!string.IsNullOrEmpty(selectedpost.Whatsapp)) {
                        Xamarin.Forms.OpenWhatsApp.Chat.Open(selectedpost.Whatsapp, null); // Opens Whatsapp chat for sepecific mobile number
                    }
                }
                else
                {
                    // Same picker pattern as the Call branch, listing each branch's WhatsApp value
                    // instead of its phone number.
                    string[] branchNumbers = new string[selectedpost.VendorBranches.Count];
                    for (int i = 0; i < selectedpost.VendorBranches.Count; i++)
                    {
                        branchNumbers[i] = selectedpost.VendorBranches[i].Whatsapp;
                    }
                    var selectedBranch = await DisplayActionSheet("Choose a number to chat with", "Cancel", null, branchNumbers);
                    if (selectedBranch != null && selectedBranch != "Cancel")
                    {
                        Xamarin.Forms.OpenWhatsApp.Chat.Open(selectedBranch, null);
                    }
                }
            }
        }


        /// <summary>
        /// Reads the stored "User" string through Connect.GetData; a missing or empty value yields
        /// a fresh Users instead of a deserialized one.
        /// </summary>
        public async Task<Users> GetUser()
        {
            Connect con = new Connect();
            string dataStored = await con.GetData("User");
            Users authUser = new Users();
            if (!string.IsNullOrEmpty(dataStored))
            {
                authUser = Newtonsoft.Json.JsonConvert.DeserializeObject<Users>(dataStored);
            }

            return authUser;
        }

        /// <summary>
        /// The flag and icon change before the server call, so the heart updates at once; adding
        /// posts a WishList JSON body, and removing sends a delete to the same URL shape LoadPage
        /// queries.
        /// </summary>
        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Connect con = new Connect();
            var user = await GetUser();
            if (user != null && user.Id != null)
            {

                if (isFav == false)
                {
                    isFav = true;
                    favImg.Source = "favselected.png";
                   string data= Newtonsoft.Json.JsonConvert.SerializeObject(new WishList() { UserId = user.Id, VendorItemId = selectedpost.Id });
                    await con.PostToServer(Statics.apiLink + "WishLists", data);
                }
                else
                {
                    isFav = false;
                    favImg.Source = "fav.png";
                    con.DeleteFromServer(Statics.apiLink + "WishLists/" + selectedpost.Id.ToString() + "/" + user.Id);
                }


            }
            else
            {
                // Reached when no stored user has an Id, so no wishlist request is sent.
                await DisplayAlert("Not Logged in", "You need to login to use this feature", "OK");
            }
        }



        async void fbBtn_Clicked(object sender, EventArgs e)
        {
            // A null or malformed link makes new Uri throw, which lands in the catch and shows the
            // alert; the Instagram and website buttons below follow the same pattern.
            try
            {
                Device.OpenUri(new Uri(selectedpost.Facebook));
            }
            catch
            {
                await DisplayAlert("ALERT", "This vendor has no facebook", "OK");
            }
        }

        async void instagramBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                Device.OpenUri(new Uri(selectedpost.Instagram));
            }
            catch
            {
                await DisplayAlert("ALERT", "This vendor has no instagram", "OK");
            }
        }

        async void wbBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                Device.OpenUri(new Uri(selectedpost.Website));
            }
            catch
            {
                await DisplayAlert("ALERT", "This vendor has no website", "OK");
            }

        }
    }
}
