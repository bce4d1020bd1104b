/*
 * Reads a date, start and end times, subject text and colour from the page's controls, then
 * serializes them with the user's Id as a CalendarEvent JSON and posts it to the server's
 * CalendarEvents endpoint. On success it raises OperationCompleted and pops the page, and any
 * exception along the way shows a single alert.
 */
using System;
using ZaldaTia.Models;
using ZaldaTia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZaldaTia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddCalendarEventPage : ContentPage
    {
        /// <summary>
        /// User passed to the constructor; its Id is stamped on every event posted.
        /// </summary>
        protected Users _user;

        /// <summary>
        /// Raised only after the post returns without throwing and before the page pops, so
        /// listeners can refresh first.
        /// </summary>
        public event EventHandler<EventArgs> OperationCompleted;

        public AddCalendarEventPage(Users user)
        {
            InitializeComponent();
            _user = user;
            NavigationPage.SetHasBackButton(this, true);
            NavigationPage.SetHasNavigationBar(this, true);
        }

        private async void AddBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Turns the picked time into 24-hour text and joins it to the date, then
                // DateTime.Parse reads it back. Example: 14:30 on the chosen day becomes
                // "2024-05-01 14:30", whether or not the device's culture has AM/PM designators.
                string dateStart = Date.Date.ToString("yyyy-MM-dd") + " " + Convert.ToDateTime(StartTime.Time.ToString()).ToString("HH:mm");
                // The end time reuses the same date, so an end earlier than the start stays on
                // that day.
                string dateEnd = Date.Date.ToString("yyyy-MM-dd") + " " + Convert.ToDateTime(EndTime.Time.ToString()).ToString("HH:mm");
                string subject = Subject.Text;
                // Null when nothing is picked; it is sent as is.
                string color = (string)picker.SelectedItem;

                Connect connect = new Connect();
                
                string calendarEvent = Newtonsoft.Json.JsonConvert.SerializeObject(
                    new CalendarEvent
                    {
                        Color = color,
                        EndTime = DateTime.Parse(dateEnd),
                        StartTime = DateTime.Parse(dateStart),
                        Subject = subject,
                        UserId = _user.Id
                    });

                // Awaited so the event and navigation happen only if posting does not throw.
                await connect.PostToServer(Statics.apiLink + "CalendarEvents", calendarEvent);

                OperationCompleted?.Invoke(this, EventArgs.Empty);
                await Navigation.PopAsync();
            }
            catch 
            {
                // Any exception, whether from parsing, a null user or the post, gets this same
                // message.
                await DisplayAlert("Alert", "All fields are required.\r\n Please fill all fields and try again later", "OK");
            }
        }
    }
}
