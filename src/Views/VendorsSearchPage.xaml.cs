/*
 * Runs a supplier search page: the search button posts the entry's text, and the user id when one
 * is stored, to the server's search endpoint and shows the returned items in a flow list. When the
 * last shown item appears, further pages are fetched and appended to the same list until an empty
 * page comes back. The fields bindings, page and again hold the paging state, and each new search
 * resets them. Tapping an item opens its vendor page, and tapping its heart image adds it to or
 * removes it from the user's wish list on the server.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using ZaldaTia.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZaldaTia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VendorsSearchPage : ContentPage
    {
        protected int _countryId;
        bool isLoading;
        /// <summary>
        /// Number of the last page requested: 1 after a search, and LoadMore raises it by one for
        /// each further page.
        /// </summary>
        protected int page = 1;
        /// <summary>
        /// Turns false once a LoadMore call returns no items. After that, scrolling to the end only
        /// hides the loading bar, until a new search sets it back to true.
        /// </summary>
        protected bool again = true;
        public List<VendorTypeValue> types = new List<VendorTypeValue>();
        /// <summary>
        /// Every result shown so far, in order; later pages are appended and a new search replaces
        /// the list.
        /// </summary>
        protected List<BindingItem> bindings = new List<BindingItem>();

        public VendorsSearchPage(int countryId)
        {
            InitializeComponent();
            IsLoading = false;
            // The page is its own binding source, so XAML bindings such as IsLoading resolve
            // against this class.
            BindingContext = this;
            NavigationPage.SetHasBackButton(this, true);

            Title = "Search supplier";
            _countryId = countryId;
            page = 1;
        }


        /// <summary>
        /// Reads the stored "User" JSON; when nothing is stored it returns an empty Users, so
        /// callers check Id for null instead of checking the user for null.
        /// </summary>
        public async Task<Users> GetUser()
        {
            Connect con = new Connect();
            string me = await con.GetData("User");
            Users u = new Users();
            if (!string.IsNullOrEmpty(me))
            {
                u = Newtonsoft.Json.JsonConvert.DeserializeObject<Users>(me);
            }
            return u;
        }

        void list_ItemSelected(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as BindingItem;
            ((ListView) sender).SelectedItem = null;
            if (item == null)
                return;
            // The favourite flag comes from the item's FavImg name, where "favselected.png" marks
            // an item already in the wish list.
            Navigation.PushAsync(new VendorPage(item.Title, item.item, item.FavImg == "favselected.png"));
        }

        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Connect con = new Connect();
            Users me = await GetUser();
            if (me.Id != null)
            {
                var img = (Image) sender;
                // The icon's file name serves as the state: "fav.png" means not in the wish list.
                // The image's TabIndex is sent as the vendor item id in both branches.
                if ((img.Source as FileImageSource).File == "fav.png")
                {
                    // The icon switches before the server call, so it shows the new state even
                    // while the request is pending.
                    img.Source = "favselected.png";
                    string data = Newtonsoft.Json.JsonConvert.SerializeObject(
                        new WishList() {UserId = me.Id, VendorItemId = img.TabIndex});
                    await con.PostToServer($"{Statics.apiLink}WishLists", data);
                }
                else
                {
                    img.Source = "fav.png";
                    con.DeleteFromServer($"{Statics.apiLink}WishLists/{img.TabIndex}/{me.Id}");
                }
            }
            else
            {
                await DisplayAlert("Not Logged in",
                    "You need to login to use this feature", "OK");
            }
        }

        public bool IsLoading
        {
            get => isLoading;
            set
            {
                isLoading = value;
                RaisePropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged([CallerMemberName] string propName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
            // The event above hides BindableObject's, which is the one bindings listen to.
            OnPropertyChanged(propName);
        }

        public async Task<bool> LoadMore()
        {
            // The page number goes up before the request; when the request fails, the caller
            // steps it back, so the next try asks for the same page.
            page += 1;
            Connect con = new Connect();
            MultipartFormDataContent data = new MultipartFormDataContent();
            // The entry's current text is read again here, so editing it after a search changes
            // the term used for later pages.
            StringContent term = new StringContent(searchentry.Text);
            StringContent p = new StringContent(page.ToString());
            data.Add(term, "term");
            data.Add(term, "term");
            data.Add(p, "page");
            Users me = await GetUser();
            if (me.Id != null)
            {
                StringContent userId = new StringContent(me.Id);
                data.Add(userId, "UserId");
            }

            List<BindingItem>
                items =
                    Newtonsoft.Json.JsonConvert.DeserializeObject<List<BindingItem>>(
                        await con.PostToServer($"{Statics.apiLink}VendorItems/SearchByTerm", data));
            // The loading bar is hidden whether or not the page had items.
            morevendors.IsVisible = false;
            if (items.Count > 0)
            {
                bindings.AddRange(items);
                // Setting an empty list first means the view gets a different source before the
                // grown list is assigned back.
                list.FlowItemsSource = new List<BindingItem>();
                list.FlowItemsSource = bindings;
                return true;
            }

            // False tells the caller that paging is exhausted, and List_FlowItemAppearing stores
            // it in again.
            return false;
        }

        async void List_FlowItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var item = e.Item as BindingItem;
            // Only the appearance of the current last item starts a fetch; appearances of other
            // items are ignored.
            if (((List<BindingItem>) list.FlowItemsSource).Last() == item)
            {
                morevendors.IsVisible = true;
                if (again)
                {
                    try
                    {
                        again = await LoadMore();
                    }
                    catch (Exception)
                    {
                        // A failed fetch leaves again unchanged, so the next time the last item
                        // appears the same page is requested again.
                        page -= 1;
                        morevendors.IsVisible = false;
                    }
                }
                else
                {
                    morevendors.IsVisible = false;
                }
            }
        }

        async void SearchBtn_Clicked(object sender, EventArgs e)
        {
            // A new search clears earlier results and starts paging again from items first page.
            bindings = new List<BindingItem>();
            page = 1;
            again = true;
            // IsLoading stays true for the whole first request and is cleared after it, including
            // after an error.
            IsLoading = true;
            try
            {
                Connect con = new Connect();
                MultipartFormDataContent data = new MultipartFormDataContent();
                StringContent term = new StringContent(searchentry.Text);
                data.Add(term, "term");
                Users me = await GetUser();
                if (me.Id != null)
                {
                    StringContent userId = new StringContent(me.Id);
                    data.Add(userId, "UserId");
                }

                List<BindingItem>
                    items =
                        Newtonsoft.Json.JsonConvert.DeserializeObject<List<BindingItem>>(
                            await con.PostToServer($"{Statics.apiLink}VendorItems/SearchByTerm", data));

                bindings.AddRange(items);
                // Each search assigns a new list instance, so the view always gets a changed
                // source here.
                list.FlowItemsSource = bindings;
            }
            catch (Exception)
            {
                await DisplayAlert("Error", "An error occured, please try again later", "OK");
            }

            IsLoading = false;
        }
    }
}
