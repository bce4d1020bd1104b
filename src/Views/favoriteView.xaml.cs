/*
 * Shows the signed-in user's favorite vendor items for one country. The constructor shows a
 * sign-in notice when the user has no Id, keeps the country and starts loading. Loading fetches
 * the user's favorites as JSON for that country, binds the list and sizes it to the screen.
 * Tapping an item opens its vendor page.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using ZaldaTia.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZaldaTia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class favoriteView : ContentPage
    {
        protected Users user;
        protected int _countryId;

        public favoriteView(Users euser, int countryId)
        {
            InitializeComponent();
            user = euser;
            // A user without an Id counts as signed out, so the favorites download is also
            // skipped.
            if (user.Id != null)
            {
                notloggedin.IsVisible = false;
            }
            else
            {
                notloggedin.IsVisible = true;
            }
            _countryId = countryId;
            NavigationPage.SetHasNavigationBar(this, true);
            Title = "My favorite suppliers";
            NavigationPage.SetHasBackButton(this, true);
            // The constructor returns before loading finishes, so the list fills in later.
            LoadPage();
        }

        private async void LoadPage()
        {
            Connect connect = new Connect();

            if (user.Id != null)
            {
                var text = await connect.DownloadData(Statics.apiLink + "VendorItems/Favorites/" + user.Id, "countryId="+_countryId.ToString());
                var items = JsonConvert.DeserializeObject<List<VendorItem>>(text);

                FavoritesList.FlowItemsSource = items;
            }
            // This runs for signed-out users too, and for signed-in users only after the download
            // completes.
            FavoritesList.HeightRequest = App.ScreenHeight - 200;
        }

        private async void FavoritesList_FlowItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The cast holds because the list is bound to VendorItem objects.
            var vendor = (VendorItem)e.Item;

            await Navigation.PushAsync(
                new VendorPage(
                            vendor.Title,
                            vendor, true
                            ));
        }
    }
}
