using System.Collections.ObjectModel;
using Xamarin.Forms;
using ZaldaTia.Models;

namespace ZaldaTia.ViewModels
{
    public class PromotionsViewModel : BaseViewModel
    {
        /// <summary>
        /// The country's promotions for the page's grid.
        /// </summary>
        public ObservableCollection<Blog> Blog { get; }

        public PromotionsViewModel(INavigation navigation, MainModel records)
        {
            Blog = records.Blogs;
        }
    }
}
