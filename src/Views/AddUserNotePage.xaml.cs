/*
 * Shows a form for adding a note to one user. When the button is pressed, it builds a note from
 * the two text fields, posts it as JSON to the server's UserNotes endpoint, tells subscribers
 * through OperationCompleted, and then closes itself.
 */
using System;
using ZaldaTia.Models;
using ZaldaTia.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Newtonsoft.Json;
namespace ZaldaTia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddUserNotePage : ContentPage
    {
        /// <summary>
        /// Raised only after the post has been awaited, so listeners can reload and see the new
        /// note.
        /// </summary>
        public event EventHandler<EventArgs> OperationCompleted;
        private Users _user;

        public AddUserNotePage(Users user)
        {
            InitializeComponent();
            _user = user;
            NavigationPage.SetHasBackButton(this, true);
            Title = "Add Note";
            NavigationPage.SetHasNavigationBar(this, true);
        }

        private async void AddBtn_Clicked(object sender, EventArgs e)
        {
            UserNote userNote = new UserNote();
            userNote.Title = NoteTitle.Text;
            userNote.Description = Note.Text;
            // The user passed to the constructor must not be null, or this line throws.
            userNote.UserId = _user.Id;
            var connect = new Connect();
            var json = JsonConvert.SerializeObject(userNote);
            await connect.PostToServer(Statics.apiLink + "UserNotes", json);
            OperationCompleted?.Invoke(this, EventArgs.Empty);
            // This runs after the event, so subscribers update before the page is closed.
            await Navigation.PopAsync();
        }
    }
}
