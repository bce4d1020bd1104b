/*
 * View model that loads a user's notes from the "UserNotes" API endpoint by user id. The JSON
 * reply is deserialized into Notes.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using ZaldaTia.ViewModels;

namespace ZaldaTia.Models
{
    public class UserNotesViewModel : BaseViewModel
    {
        public List<UserNote> Notes { get; set; }

        public UserNotesViewModel(Users user)
        {
            // The constructor does not wait here, so Notes stays null until the download finishes.
            getbindingdata(user);
        }

        private async void  getbindingdata( Users user)
        {
            Notes = JsonConvert.DeserializeObject<List<UserNote>>(await new Connect().DownloadData(Statics.apiLink + "UserNotes", "UserId=" + user.Id));
        }
    }
}
