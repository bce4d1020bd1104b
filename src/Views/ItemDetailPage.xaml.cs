/*
 * Shows item details by binding the XAML-built page to a new `ItemDetailViewModel`.
 */
using Xamarin.Forms;
using ZaldaTia.ViewModels;

namespace ZaldaTia.Views
{
    public partial class ItemDetailPage : ContentPage
    {
        public ItemDetailPage()
        {
            InitializeComponent();

            BindingContext = new ItemDetailViewModel();
        }
    }
}
