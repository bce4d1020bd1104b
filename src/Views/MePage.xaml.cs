/*
 * Opens the favourites, calendar and notes pages, pushing each onto this page's navigation. The
 * country id and the Facebook flag given at construction are passed along. The user comes from the
 * running AppShell's GetUser, so this page must be shown inside an AppShell, or the cast throws.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZaldaTia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MePage : ContentPage
    {
        /// <summary>
        /// Passed to the calendar and notes pages.
        /// </summary>
        protected bool _showFacebook;
        /// <summary>
        /// Passed only to the favourites page.
        /// </summary>
        protected int _countryId;

        public MePage(bool ShowFacebook, int countryId)
        {
            InitializeComponent();
            _showFacebook = ShowFacebook;
            _countryId = countryId;
        }

        // The stored user is read at each tap, so a sign-in or log-out since the tab was built counts.
        private async void Favorites_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new favoriteView(await ((AppShell)Shell.Current).GetUser(), _countryId));
        }

        private async void Calendar_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new CalendarPage(await ((AppShell)Shell.Current).GetUser(), _showFacebook));
        }

        private async void Notes_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new UserNotesPage(await ((AppShell)Shell.Current).GetUser(), _showFacebook));
        }
    }
}
