/*
 * Shows a signed-in user's notes in a list, and shows a login prompt when the user has no Id. The
 * constructor stores the user and the flag, starts loading, and picks which panel is visible.
 * Loading fetches notes from the UserNotes endpoint. With no Id, it instead opens a modal login
 * page, and when that page completes it reloads the user and then the notes. The add and edit
 * pages both reload the list when they complete.
 */
using System;
using System.Collections.Generic;
using ZaldaTia.Models;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZaldaTia.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class UserNotesPage : ContentPage
    {
        /// <summary>
        /// Kept in fields so the completion callbacks below can reload with the current user,
        /// including one obtained after login.
        /// </summary>
        protected Users _user;
        protected bool _showfacebook;

        public UserNotesPage(ZaldaTia.Models.Users user, bool ShowFacebook)
        {
            InitializeComponent();

            _user = user;
            _showfacebook = ShowFacebook;
            // The async void call is not awaited, so the visibility code below runs before the
            // download or login finishes.
            getbindingdata(user, ShowFacebook);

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

        private async void getbindingdata(Users user, bool ShowFacebook)
        {
            if (_user.Id == null)
            {
                LoginPage loginpg = new LoginPage(ShowFacebook, true);
                loginpg.OperationCompleted += async (s, e) =>
                  {
                      // GetUser returns an empty Users when nothing is stored, so a null Id here
                      // leaves the login prompt showing.
                      _user = await GetUser(); if (_user.Id != null)
                      {
                          Connect api = new Connect();
                          string result = await api.DownloadData(Statics.apiLink + "UserNotes", "UserId=" + _user.Id);
                          var notes = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ZaldaTia.Models.UserNote>>(result);
                          listView.ItemsSource = notes;
                          notloggedin.IsVisible = false;
                          loggedin.IsVisible = true;
                      }
                  };
                await Navigation.PushModalAsync(loginpg);
            }
            else
            {
                Connect api = new Connect();
                // Reads the Id from the parameter, while the branch test reads the _user field;
                // every caller here passes _user, so they match.
                string result = await api.DownloadData(Statics.apiLink + "UserNotes", "UserId=" + user.Id);
                var notes = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ZaldaTia.Models.UserNote>>(result);
                listView.ItemsSource = notes;
            }
         


        }

        /// <summary>
        /// Reads the stored "User" value; on a null or empty result it returns a new, empty Users
        /// rather than null.
        /// </summary>
        public async System.Threading.Tasks.Task<Users> GetUser()
        {
            Connect api = new Connect();
            string result = await api.GetData("User");
            Users newuser = new ZaldaTia.Models.Users();
            if (!string.IsNullOrEmpty(result))
            {
                newuser = Newtonsoft.Json.JsonConvert.DeserializeObject<ZaldaTia.Models.Users>(result);
               
            }
            return newuser;
        }

        void Button_Clicked(object sender, EventArgs e)
        {
            AddUserNotePage pg = new AddUserNotePage(_user);
            pg.OperationCompleted += (s, ev) =>
            {
                // Passes the field so the reload uses the user set by a login.
                getbindingdata(_user, _showfacebook);
            };
            Navigation.PushAsync(pg, true);
        }

        void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;
            var userNote = e.Item as ZaldaTia.Models.UserNote;
            if (userNote == null)
                return;
            // Manually deselect item.
            ((ListView)sender).SelectedItem = null;
            EditUserNotePage pg = new EditUserNotePage(userNote);
            pg.OperationCompleted += (s, ev) =>
            {
                getbindingdata(_user, _showfacebook);
            };
            Navigation.PushAsync(pg, true);
        }
    }
}
