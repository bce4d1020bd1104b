using System.Collections.Generic;
using Newtonsoft.Json;
using Syncfusion.SfCalendar.XForms;
using Xamarin.Forms;
using ZaldaTia.Models;

namespace ZaldaTia.ViewModels
{
    public class CalendarViewModel : BaseViewModel
    {
        public CalendarEventCollection CalendarInlineEvents { get; } = new CalendarEventCollection();

        /// <summary>
        /// A user with no Id gets no events; otherwise they are filled in once the download ends.
        /// </summary>
        public CalendarViewModel(Users user)
        {
            if (user.Id != null)
            {
                LoadEvents(user);
            }
        }

        private async void LoadEvents(Users user)
        {
            var events = JsonConvert.DeserializeObject<List<CalendarEvent>>(await new Connect().DownloadData(Statics.apiLink + "CalendarEvents", "UserId=" + user.Id));
            var colors = new ColorTypeConverter();
            foreach (var item in events)
            {
                CalendarInlineEvents.Add(new CalendarInlineEvent
                {
                    StartTime = item.StartTime,
                    EndTime = item.EndTime,
                    Subject = item.Subject,
                    // The colour name, such as "Red", becomes the Color of that name.
                    Color = (Color)colors.ConvertFromInvariantString(item.Color)
                });
            }
        }
    }
}
