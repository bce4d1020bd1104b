/*
 * Lets the user pick a supplier category. It then lists that category's values, downloaded from
 * the server, and tracks which ones are ticked. Apply copies the ticked values into the list the
 * caller passed in and raises OperationCompleted. The page does not close itself, so the listener
 * reads its own list and decides what happens next.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using ZaldaTia.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZaldaTia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VendorsFilter : ContentPage
    {
        public event EventHandler<EventArgs> OperationCompleted;
        /// <summary>
        /// The caller's list: Apply refills it with the ticked values.
        /// </summary>
        protected List<VendorTypeValue> _types;
        /// <summary>
        /// The values ticked so far. It is emptied whenever the category changes, so values from
        /// another category are not carried over.
        /// </summary>
        protected List<VendorTypeValue> ticked = new List<VendorTypeValue>();

        /// <summary>
        /// A categoryId preselects that category; null selects none.
        /// </summary>
        public VendorsFilter(int? categoryId, ref List<VendorTypeValue> types, List<VendorCategory> categories)
        {
            InitializeComponent();
            _types = types;
            NavigationPage.SetHasBackButton(this, true);
            categoryPicker.ItemsSource = categories;
            // A match raises SelectedIndexChanged, which loads that category's values. With no
            // match, FindIndex gives -1 and nothing is loaded.
            categoryPicker.SelectedIndex = categories.FindIndex(x => x.Id == categoryId);
        }

        /// <summary>
        /// Lists the chosen category's values, none of them ticked.
        /// </summary>
        private async void CategoryPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            ticked.Clear();
            var category = (VendorCategory)categoryPicker.SelectedItem;
            valuesList.BindingContext = category == null ? null : JsonConvert.DeserializeObject<List<VendorTypeValue>>(
                await new Connect().DownloadData(Statics.apiLink + "VendorTypeValues", "categoryId=" + category.Id));
        }

        private void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Each check box's BindingContext is the VendorTypeValue it shows.
            var value = (VendorTypeValue)((CheckBox)sender).BindingContext;
            if (e.Value)
                ticked.Add(value);
            else
                ticked.Remove(value);
        }

        private void ApplyBtn_Clicked(object sender, EventArgs e)
        {
            // Clearing and refilling keeps the caller's list instance, so the caller sees the
            // result through its own reference.
            _types.Clear();
            _types.AddRange(ticked);
            OperationCompleted?.Invoke(this, EventArgs.Empty);
        }
    }
}
