/*
 * Shows the user's calendar, bound to a CalendarViewModel built from the current Users object,
 * with MinDate set to now so earlier dates are blocked. When the user has no Id, a login page is
 * pushed modally. Once that page reports completion, the user is reloaded from stored JSON and the
 * calendar is rebound. Adding an event through AddCalendarEventPage also rebinds and refreshes the
 * calendar.
 */
using Newtonsoft.Json;
using Syncfusion.SfCalendar.XForms;
using System;
using ZaldaTia.Models;
using ZaldaTia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZaldaTia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalendarPage : ContentPage
    {
        /// <summary>
        /// The current user, replaced after login and passed to every view model and add-event page
        /// created here.
        /// </summary>
        public Users _user;        
        

        public CalendarPage(Users user, bool ShowFacebook)
        {            
            _user = user;
            InitializeComponent();
            NavigationPage.SetHasBackButton(this, true);
            Title = "My Calendar";
            NavigationPage.SetHasNavigationBar(this, true);
            // LoadPage is async void, so the constructor goes on past its first await and sets
            // panel visibility from the user passed in, not from any user loaded later.
            LoadPage(ShowFacebook);
            if (user.Id == null)
            {
                notloggedin.IsVisible = true;
                loggedin.IsVisible = false;
                
            }
            else
            {
                notloggedin.IsVisible = false;
                loggedin.IsVisible = true;
            }
        }

        async void LoadPage(bool ShowFacebook)
        {
            if (_user.Id == null)
            {
                LoginPage loginPage = new LoginPage(ShowFacebook, true);
                // Subscribed before the modal push so the completion is caught; the user is
                // re-read from storage rather than taken from the event arguments.
                loginPage.OperationCompleted += async (s, e) =>
                {
                    this._user = await GetUser();
                    // If the Id is still null, the not-logged-in panel stays visible and nothing
                    // is rebound.
                    if (_user.Id != null)
                    {
                        calendar.BindingContext = new CalendarViewModel(_user);
                        calendar.MinDate = DateTime.Now;
                        notloggedin.IsVisible = false;
                        loggedin.IsVisible = true;
                    }
                };
                await this.Navigation.PushModalAsync(loginPage);
            }
            // Runs for logged-in users and also once the modal push returns, so the calendar is
            // first bound with the user as it was before login.
            calendar.BindingContext = new CalendarViewModel(_user);
            calendar.MinDate = DateTime.Now;

        }

        public async System.Threading.Tasks.Task<Users> GetUser()
        {
            Connect connect = new Connect();
            var stored = await connect.GetData("User");
            var user = new Users();

            // An empty or null stored value yields a fresh Users, whose Id the callers test
            // against null.
            if (!string.IsNullOrEmpty(stored))
            {
                user = JsonConvert.DeserializeObject<Users>(stored);                
            }
            return user;            
        }

        void Calendar_SelectionChanged(System.Object sender, Syncfusion.SfCalendar.XForms.SelectionChangedEventArgs e)
        {

        }

        void Calendar_InlineItemTapped(System.Object sender, Syncfusion.SfCalendar.XForms.InlineItemTappedEventArgs e)
        {

        }

        void Calendar_OnDateCellHolding(System.Object sender, Syncfusion.SfCalendar.XForms.DayCellHoldingEventArgs e)
        {

        }

        void AddBtn_Clicked(object sender, EventArgs e)
        {
            AddCalendarEventPage addEventPage = new AddCalendarEventPage(_user);
            // On completion a new view model is built for the same user so the calendar picks up
            // its data again, then Refresh redraws it.
            addEventPage.OperationCompleted += (s, ev) => {
                calendar.BindingContext = new CalendarViewModel(_user);
                calendar.Refresh();
            };
            Navigation.PushAsync(addEventPage);
        }
    }
}
