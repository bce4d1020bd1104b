/*
 * Shows an existing note's title and description for editing, then either deletes it or sends the
 * edited fields back to the server. Both button handlers address the note by a URL built from
 * Statics.apiLink and its Id, raise OperationCompleted, then pop the page.
 */
using Newtonsoft.Json;
using System;
using ZaldaTia.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZaldaTia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditUserNotePage : ContentPage
    {
        /// <summary>
        /// Kept from the constructor so the handlers can reuse its Id and UserId.
        /// </summary>
        protected UserNote _note;
        public event EventHandler<EventArgs> OperationCompleted;
        public EditUserNotePage(UserNote note)
        {
            InitializeComponent();
            _note = note;
            NavigationPage.SetHasBackButton(this, true);
            Title = "Edit Note";
            NoteTitle.Text = note.Title;
            Note.Text = note.Description;
            NavigationPage.SetHasNavigationBar(this, true);
        }

        private async void Deletebtn_Clicked(object sender, EventArgs e)
        {
            var connect = new Connect();
            await connect.DeleteFromServer(Statics.apiLink + "UserNotes/" + _note.Id);
            // Raised only after the awaited delete returns, before the page closes.
            OperationCompleted?.Invoke(this, EventArgs.Empty);
            await Navigation.PopAsync();
        }

        private async void EditBtn_Clicked(object sender, EventArgs e)
        {
            var connect = new Connect();
            // The body carries only the title, description and owner; the note's Id travels in the
            // URL.
            string data = JsonConvert.SerializeObject(new UserNote()
            {
                Title = NoteTitle.Text,
                Description = Note.Text,
                UserId = _note.UserId
            });
            await connect.PutToServer(Statics.apiLink + "UserNotes/" + _note.Id, data);
            OperationCompleted?.Invoke(this, EventArgs.Empty);
            await Navigation.PopAsync();
        }
    }
}
