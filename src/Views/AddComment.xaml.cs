/*
 * Collects a full name, email, phone number and comment on a Xamarin.Forms page and sends them to
 * the SendMessage endpoint under Statics.apiLink through Connect.DownloadData. When a field is
 * empty, it shows one warning alert instead of sending; after the send, it thanks the user and
 * clears the form.
 */
using System;
using ZaldaTia.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZaldaTia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddComment : ContentPage
    {
        public AddComment()
        {
            InitializeComponent();
        }

        async void Sendbtn_Clicked(object sender, EventArgs e)
        {
            // passed starts true and any empty entry sets it false, while warning gains one line
            // per missing field, so a form missing name and email lists both.
            bool passed = true;
            string warning = "";

            // Whitespace-only text is not empty here, so it passes.
            if (string.IsNullOrEmpty(FullNameEntry.Text))
            {
                passed = false;
                warning += "Full Name is mandatory" + "\r\n";

            }
            if (string.IsNullOrEmpty(EmailEntry.Text))
            {
                passed = false;
                warning += "Email is mandatory" + "\r\n";

            }
            if (string.IsNullOrEmpty(PhoneNumberEntry.Text))
            {
                passed = false;
                warning += "Phone Number is mandatory" + "\r\n";
            }
            if (string.IsNullOrEmpty(CommentEntry.Text))
            {
                passed = false;
                warning += "Comment is mandatory" + "\r\n";
            }

            if (passed)
            {
                Connect rest = new Connect();
                // Each value is URL-encoded, so the service receives the fields exactly as typed.
                string query = "fullname=" + Uri.EscapeDataString(FullNameEntry.Text) + "&email=" + Uri.EscapeDataString(EmailEntry.Text) + "&phonenumber=" + Uri.EscapeDataString(PhoneNumberEntry.Text) + "&comment=" + Uri.EscapeDataString(CommentEntry.Text);
                await rest.DownloadData(Statics.apiLink + "SendMessage", query);

                // The alert follows the awaited call without checking its result.
                await DisplayAlert("Thank you", "your message reached its destination, thank you for your comment", "OK");
                // Fields clear only after the awaited alert is dismissed.
                FullNameEntry.Text = "";
                EmailEntry.Text = "";
                PhoneNumberEntry.Text ="";
                CommentEntry.Text ="";
            }
            else
            {
                await DisplayAlert("WARNING", warning, "OK");
            }
        }
    }
}
