/*
 * Builds a category screen's data from a MainModel: the ad slides as ImageView items, and the
 * categories one level below the given parent.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using ZaldaTia.Models;
using ZaldaTia.Views;

namespace ZaldaTia.ViewModels
{
    public class VendorsViewModel : BaseViewModel
    {
        public List<Models.Views> SliderViews { get; }
        public List<VendorCategory> VendorCategories { get; }

        /// <summary>
        /// A null ParentId gives the top-level categories.
        /// </summary>
        public VendorsViewModel(INavigation navigation, MainModel records, int? ParentId)
        {
            SliderViews = records.AdsSlider.Select(slide => new Models.Views { content = new ImageView(slide) }).ToList();
            // Example: a ParentId of 4 keeps only categories whose ParentId is 4.
            VendorCategories = records.VendorCategories.Where(x => x.ParentId == ParentId).ToList();
        }
    }
}
