/*
 * Content page whose constructor only builds the layout declared in its XAML.
 */
using Xamarin.Forms;
using ZaldaTia.ViewModels;

namespace ZaldaTia.Views
{
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            InitializeComponent();
        }
    }
}
