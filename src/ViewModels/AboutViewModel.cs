using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace ZaldaTia.ViewModels
{
    public class AboutViewModel : BaseViewModel
    {
        public AboutViewModel()
        {
            Title = "About";
            // The address the page's "Learn more at" line names.
            OpenWebCommand = new Command(() => Device.OpenUri(new Uri("https://aka.ms/xamarin-quickstart")));
        }

        public ICommand OpenWebCommand { get; }
    }
}
