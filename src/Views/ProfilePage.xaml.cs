/*
 * Runs the profile screen: the constructor binds the view model, auto-advances the home slider
 * and, for a signed-in user with a future wedding date, starts a per-second countdown. Sign-in
 * state comes from the stored "User" entry read through Connect. The logout toolbar item is
 * removed for guests and on logout, and added back after a sign-in started from the menu handler.
 */
using Plugin.Messaging;
using Plugin.Share;
using Syncfusion.SfCalendar.XForms;
using System;
using System.Threading.Tasks;
using ZaldaTia.Models;
using ZaldaTia.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;

namespace ZaldaTia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : ContentPage
    {

        protected Users _user;
        protected MainModel _records;


        public ProfilePage(MainModel records, Users user)
        {
            InitializeComponent();

            _user = user;
            _records = records;

            BindingContext = new ProfileViewModel(Navigation,_records);


            
            // Auto-advance needs at least two slides. The modulo wraps the last slide back to the
            // first, so with 3 slides the positions go 0, 1, 2, 0. Returning true keeps the timer
            // repeating.
            if (_records.HomeSlider.Count > 1)
            {
                Device.StartTimer(TimeSpan.FromSeconds(5), () =>
                {
                    carouselView.Position = (carouselView.Position + 1) % _records.HomeSlider.Count;
                    return true;
                });

            }

            
            

            if (_user != null && _user.Id != null)
            {
                if (_user.WeddingDate!=null && _user.WeddingDate > DateTime.Now)
                {
                    countdown.IsVisible = true;
                    DateTime futureDate = Convert.ToDateTime(_user.WeddingDate);
                    // The remaining time is computed once here. Each tick then subtracts one
                    // second from it rather than reading the clock again.
                    TimeSpan timespan = futureDate.Subtract(DateTime.Now);
                    Device.StartTimer(new TimeSpan(0, 0, 1), () =>
                    {
                        // Ticking stops, by returning false, once the remaining span is no longer
                        // positive. Days is whole days and the other fields are leftover parts, so
                        // 1.5 days left shows 1 day, 12 hours, 0 minutes, 0 seconds.
                        if (timespan.TotalDays > 0 && timespan.TotalHours > 0 && timespan.TotalMinutes > 0 && timespan.TotalSeconds > 0)
                        {
                            this.dayDisplay.Text = timespan.Days.ToString();
                            this.hourDisplay.Text = timespan.Hours.ToString();
                            this.minuteDisplay.Text = timespan.Minutes.ToString();
                            this.secondDisplay.Text = timespan.Seconds.ToString();
                            timespan = timespan.Subtract(new TimeSpan(0, 0, 1));

                            return true;
                        }
                        else return false;
                    });
                }
                else
                {
                    countdown.IsVisible = false;
                }


            }

            // Guests get no logout item.
            if (_user == null || _user.Id == null)
            {
                ToolbarItems.Remove(logout);
            }
            

            

            

        }

        private async void Logout_Clicked(object sender, EventArgs e)
        {
            Connect con = new Connect();
            // The Facebook profile entry is deleted only if one is stored, while the User entry is
            // deleted every time.
            if (await con.GetData("FaceBookProfile") != null)
            {
                con.DeleteData("FaceBookProfile");
            }

            con.DeleteData("User");

            ToolbarItems.Remove(logout);
            
        }

        /// <summary>
        /// When nothing is stored it returns a new Users without deserialized data, so callers test
        /// Id rather than null.
        /// </summary>
        public async Task<Users> GetUser()
        {
            Connect cn = new Connect();
            string strUser = await cn.GetData("User");

            Users user = new Users();
            if (!String.IsNullOrEmpty(strUser))
            {
                user= Newtonsoft.Json.JsonConvert.DeserializeObject<Users>(strUser);
            }
            return user;
        }


        private async void Menu_Clicked(object sender, EventArgs e)
        {
            var user = await GetUser();

            // A missing Id means no one is signed in, so the login page opens modally. Otherwise
            // the stored user goes to the profile editor.
            if (user.Id == null)
            {
                LoginPage loginPage = new LoginPage(_records.ShowFacebookLogin, true);
                // Once signed in, the user is reloaded and the logout item comes back.
                loginPage.OperationCompleted += async (s, ev) =>
                {
                    _user = await GetUser();
                    if (_user.Id != null)
                    {
                        ToolbarItems.Add(logout);
                    }
                };
                await Shell.Current.Navigation.PushModalAsync(loginPage);
            }
            else
            {
                UpdateProfile updatePage = new UpdateProfile(user);
                await Shell.Current.Navigation.PushAsync(updatePage);
            }
            
        }

        

        
    }
}
