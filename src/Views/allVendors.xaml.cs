using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ZaldaTia.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZaldaTia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class allVendors : ContentPage
    {
        protected int? _categoryId;
        protected int _countryId;
        /// <summary>
        /// The last page loaded; LoadMore asks for the one after it.
        /// </summary>
        protected int page = 0;
        /// <summary>
        /// Turns false once a page comes back empty, which stops the loading.
        /// </summary>
        protected bool again = true;
        /// <summary>
        /// A supplier is listed only when it holds every one of these values.
        /// </summary>
        public List<VendorTypeValue> types;
        protected List<BindingItem> bindings = new List<BindingItem>();

        /// <summary>
        /// A null categoryId lists the suppliers of any category.
        /// </summary>
        public allVendors(int? categoryId, string title, List<VendorTypeValue> types, int countryId)
        {
            InitializeComponent();
            NavigationPage.SetHasBackButton(this, true);
            Title = title;
            _categoryId = categoryId;
            _countryId = countryId;
            this.types = types;
            LoadPage();
        }

        async void LoadPage()
        {
            again = await LoadMore();
        }

        public async Task<bool> LoadMore()
        {
            page += 1;
            Connect con = new Connect();
            Users me = await ((AppShell)Shell.Current).GetUser();
            string search = JsonConvert.SerializeObject(new VendorItemSearch { CategoryId = _categoryId ?? 0, Values = types });

            List<BindingItem> items = JsonConvert.DeserializeObject<List<BindingItem>>(
                await con.PostToServer($"{Statics.apiLink}VendorItems/Search?countryId={_countryId}&page={page}&UserId={me.Id}", search));
            morevendors.IsVisible = false;
            if (items.Count > 0)
            {
                bindings.AddRange(items);
                // A new list instance makes the grid draw the added rows.
                list.FlowItemsSource = new List<BindingItem>(bindings);
                return true;
            }

            return false;
        }

        async void List_FlowItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // Only the last card coming into view loads the next page.
            if (bindings.Last() == e.Item)
            {
                morevendors.IsVisible = true;
                if (again)
                    again = await LoadMore();
                else
                    morevendors.IsVisible = false;
            }
        }

        void list_ItemSelected(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as BindingItem;
            ((ListView)sender).SelectedItem = null;
            if (item == null)
                return;
            Navigation.PushAsync(new VendorPage(item.Title, item.item, item.FavImg == "favselected.png"));
        }

        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Connect con = new Connect();
            Users me = await ((AppShell)Shell.Current).GetUser();
            if (me.Id != null)
            {
                var img = (Image)sender;
                var item = (BindingItem)img.BindingContext;
                // The card keeps the heart's state, so a later tap on it opens VendorPage with it.
                if (item.FavImg == "fav.png")
                {
                    item.FavImg = "favselected.png";
                    img.Source = item.FavImg;
                    await con.PostToServer($"{Statics.apiLink}WishLists", JsonConvert.SerializeObject(new WishList() { UserId = me.Id, VendorItemId = item.Id }));
                }
                else
                {
                    item.FavImg = "fav.png";
                    img.Source = item.FavImg;
                    await con.DeleteFromServer($"{Statics.apiLink}WishLists/{item.Id}/{me.Id}");
                }
            }
            else
            {
                await DisplayAlert("Not Logged in", "You need to login to use this feature", "OK");
            }
        }
    }
}
