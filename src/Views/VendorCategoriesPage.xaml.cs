/*
 * Shows one level of a vendor category tree and drills down through it: tapping a category with
 * children pushes another copy of this page, while a leaf category opens a vendor list. The shared
 * MainModel and the country id are passed on to each page it opens. The types list is handed by
 * reference to the filter page, then to the vendor list it opens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZaldaTia.Models;
using ZaldaTia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;

namespace ZaldaTia.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class VendorCategoriesPage : ContentPage
	{
        public IEnumerable<VendorCategory> vendors;
        protected Users user;
        protected MainModel _records;
        protected int _countryId;
        List<VendorTypeValue> types = new List<VendorTypeValue>();
        public VendorCategoriesPage(MainModel records, int? ParentId, int countryId)
		{
			InitializeComponent ();
            _countryId = countryId;
            _records = records;
            BindingContext = new VendorsViewModel(Navigation, records, ParentId);
            NavigationPage.SetHasNavigationBar(this, true);
            // A null ParentId marks the root level, which has no back button.
            if (!ParentId.HasValue)
            {
                Title = "Vendors";
                NavigationPage.SetHasBackButton(this, false);
            }
            else
            {
                // SingleOrDefault gives null when no category has this id, leaving Title unset,
                // and throws if two categories share it.
                var parent = records.VendorCategories.Where(x => x.Id == ParentId).SingleOrDefault();
                if(parent != null)
                {
                    Title = parent.Title;
                }                
                NavigationPage.SetHasBackButton(this, true);
            }

            // The carousel only advances on its own when there are at least two ads.
            if (records.AdsSlider.Count > 1)
            {
                Device.StartTimer(TimeSpan.FromSeconds(3), () =>
                {
                    // A popped page has no Parent and is never shown again, so its timer stops.
                    if (Parent == null)
                        return false;
                    // The modulo wraps past the last ad, so with 3 ads position 2 moves to 0.
                    // Count is read on every tick.
                    carouselView.Position = (carouselView.Position + 1) % records.AdsSlider.Count;
                    // Returning true keeps the timer repeating every 3 seconds while the page is
                    // on a navigation stack.
                    return true;
                });
            }
        }

        private void CategoriesList_FlowItemTapped(object sender, ItemTappedEventArgs e)
        {
            var vendorCategory = e.Item as VendorCategory;
            // A category that is no other category's parent is a leaf, so its vendors are listed.
            if (_records.VendorCategories.Where(x => x.ParentId == vendorCategory.Id).Count() == 0)
            {
                Navigation.PushAsync(new allVendors(vendorCategory.Id, vendorCategory.Title, types, _countryId));
            }
            else
            {
                Navigation.PushAsync(new VendorCategoriesPage(_records, vendorCategory.Id, _countryId));
            }                
        }

        private void Search_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new VendorsSearchPage(_countryId));
        }

        private void Filter_Clicked(object sender, EventArgs e)
        {
            var filterPage = new VendorsFilter(null, ref types, _records.VendorCategories.ToList());
            filterPage.OperationCompleted += (s, ev) =>
            {
                // A null category id with the "Suppliers" title lists vendors by the chosen filter
                // types rather than by one category.
                var vendors = new allVendors(null, "Suppliers", types, _countryId);
                vendors.types = types;
                Navigation.PushAsync(vendors);
            };
            Navigation.PushAsync(filterPage);
        }

    }
}
