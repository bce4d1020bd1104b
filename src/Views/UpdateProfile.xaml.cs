/*
 * Shows a form prefilled from a Users object. When Update is pressed, it checks that every text
 * field is filled, then posts all fields plus an optional picked image as multipart form data to
 * the UpdateProfile endpoint. The picture handler fills the shared stream field, and the button
 * handler later copies it into the upload, so a picture must be picked before Update for it to be
 * sent. On a reply carrying a user id, the raw JSON is stored under the "User" key,
 * OperationCompleted is raised and the page is popped. Otherwise the first error in the reply is
 * shown.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using ZaldaTia.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZaldaTia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateProfile : ContentPage
    {
        /// <summary>
        /// Raised only after a successful save and before the page is popped, so subscribers can
        /// reload the stored profile while this page is still on the stack.
        /// </summary>
        public event EventHandler<EventArgs> OperationCompleted;
        /// <summary>
        /// Kept so the update can send its Id as the UserId part.
        /// </summary>
        protected Users _user;
        /// <summary>
        /// Holds the most recently picked image and stays null until a pick succeeds.
        /// </summary>
        protected MemoryStream stream;

        public UpdateProfile(Users user)
        {
            InitializeComponent();
            _user = user;

            if (user != null && !string.IsNullOrEmpty(user.Image))
            {
                // Image holds a relative name, which is appended to Statics.MediaLink to form the
                // full URL.
                headerImg.Source = ImageSource.FromUri(new Uri(Statics.MediaLink + user.Image));
            }

            if (user.FirstName != null )
            {
                FirstNameEntry.Text = user.FirstName;
            }

            if (user.LastName!= null)
            {
                LastNameEntry.Text = user.LastName;
            }

            // Empty strings are skipped, so the entry keeps whatever text the XAML gave it.
            if (!string.IsNullOrEmpty(user.Age))
            {
                AgeEntry.Text = user.Age;
            }

            if (!string.IsNullOrEmpty(user.City))
            {
                CityEntry.Text = user.City;
            }

            if (!string.IsNullOrEmpty(user.Country))
            {
                CountryEntry.Text = user.Country;
            }

            if (!string.IsNullOrEmpty(user.Address))
            {
                AddressEntry.Text = user.Address;
            }

            if (!string.IsNullOrEmpty(user.PhoneNumber))
            {
                PhoneNumberEntry.Text = user.PhoneNumber;
            }

            // Only a future wedding date is loaded. A past or missing one leaves the picker at its
            // default, and that default is what gets sent on update.
            if (user.WeddingDate != null && user.WeddingDate > DateTime.Now)
            {
                weddingDate.Date = user.WeddingDate.Value;
            }

            NavigationPage.SetHasBackButton(this, true);
            NavigationPage.SetHasNavigationBar(this, true);
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            Connect con = new Connect();
            string apiLink = Statics.apiLink + "UpdateProfile";
            bool able = true;
            // Each missing field appends its own line, so with First Name and City empty the alert
            // lists both lines under this heading.
            string err = "Please fill the following fields:\r\n";

            if (string.IsNullOrEmpty(FirstNameEntry.Text))
            {
                able = false;
                err += "First Name is required\r\n";
            }
           
            if (string.IsNullOrEmpty(LastNameEntry.Text))
            {
                able = false;
                err += "Last Name is required\r\n";
            }

            if (string.IsNullOrEmpty(AgeEntry.Text))
            {
                err += "Age is required\r\n";
                able = false;
            }

            if (string.IsNullOrEmpty(CityEntry.Text))
            {
                err += "City is required\r\n";
                able = false;
            }

            if (string.IsNullOrEmpty(CountryEntry.Text))
            {
                err += "Country is required\r\n";
                able = false;
            }

            if (string.IsNullOrEmpty(AddressEntry.Text))
            {
                err += "Address is required\r\n";
                able = false;
            }

            if (string.IsNullOrEmpty(PhoneNumberEntry.Text))
            {
                err += "Phone Number is required\r\n";
                able = false;
            }

            // All seven text fields must be non-empty. The wedding date is always sent and is
            // never checked.
            if (able)
            {
                MultipartFormDataContent form = new MultipartFormDataContent();

                StringContent UserId = new StringContent(_user.Id);
                UserId.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "UserId" };
                StringContent FirstName = new StringContent(FirstNameEntry.Text);
                FirstName.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "FirstName" };
                StringContent LastName = new StringContent(LastNameEntry.Text);
                LastName.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "LastName" };
                StringContent Age = new StringContent(AgeEntry.Text);
                Age.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "Age" };
                StringContent City = new StringContent(CityEntry.Text);
                City.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "City" };
                StringContent Country = new StringContent(CountryEntry.Text);
                Country.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "Country" };
                StringContent Address = new StringContent(AddressEntry.Text);
                Address.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "Address" };
                StringContent PhoneNumber = new StringContent(PhoneNumberEntry.Text);
                PhoneNumber.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "PhoneNumber" };

                // DateTime.ToString with no format uses the device's current culture, so the text
                // the server receives depends on device settings.
                StringContent WeddingDate = new StringContent(weddingDate.Date.ToString());
                WeddingDate.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "WeddingDate" };
                form.Add(WeddingDate, "WeddingDate");

                form.Add(UserId, "UserId");
                form.Add(FirstName, "FirstName");
                form.Add(LastName, "LastName");
                form.Add(Age, "Age");
                form.Add(City, "City");
                form.Add(Country, "Country");
                form.Add(Address, "Address");
                form.Add(PhoneNumber, "PhoneNumber");

                //upload

                var imgguid = Guid.NewGuid().ToString() + ".jpg";

                // Without a picked image no UImage part is added, and the form carries only the
                // text fields.
                if (stream != null)
                {
                    // Each send reads its own copy, so a retry after a failed send uploads the whole
                    // image again.
                    StreamContent file = new StreamContent(new MemoryStream(stream.ToArray()));
                    // The file name is a fresh GUID plus .jpg on every press, whatever format the
                    // picker returned.
                    file.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "UImage", FileName = imgguid };
                    form.Add(file);
                }

                try
                {
                    var client = new HttpClient();
                    // A new HttpClient is created for each press of the button.
                    var response = await client.PostAsync(apiLink, form);
                    // A non-success status throws here and lands in the catch below, which shows
                    // the generic message.
                    response.EnsureSuccessStatusCode();

                    if (response.IsSuccessStatusCode)
                    {
                        string data = await response.Content.ReadAsStringAsync();
                        var user = JsonConvert.DeserializeObject<Users>(data);
                        // The reply is read as Users first. An empty Id means the body has the
                        // IdentityResult error shape instead, so it is parsed again as that type.
                        if (!string.IsNullOrEmpty(user.Id))
                        {
                            // Stores the raw response text rather than a re-serialized object, so
                            // the saved JSON is exactly what the server sent.
                            await con.SaveData("User", data);
                            OperationCompleted?.Invoke(this, EventArgs.Empty);
                            await Navigation.PopAsync();
                        }
                        else
                        {
                            var finalRes = JsonConvert.DeserializeObject<IdentityResult>(data);
                            DisplayAlert("Error", finalRes.Errors.FirstOrDefault().Description, "OK");
                        }
                    }
                }
                catch
                {
                    // Network, status, JSON and save failures all get this same message. The
                    // entries keep their values, so the user can press Update again.
                    DisplayAlert("Error", "An error occured, please try again later", "OK");
                }
            }
            else
            {
                // Shows the list of missing fields built up by the checks above.
                DisplayAlert("Alert", err, "OK");
            }
        }

        async void PickPictureButton_Clicked(object sender, EventArgs e)
        {
            // The picked image is copied and kept until Update is pressed and then sent as the
            // UImage part. Picking again replaces it; a cancelled pick keeps what was there.
            Stream picked = await DependencyService.Get<IPicturePicker>().GetImageStreamAsync();
            // A null stream means the pick was cancelled.
            if (picked != null)
            {
                // A fresh MemoryStream replaces the previous image instead of appending to it.
                stream = new MemoryStream();
                // The picker's stream is disposed after copying. The copy can still be read later
                // through ToArray even though its position is at the end.
                using (picked)
                    await picked.CopyToAsync(stream);
                // The label always reads 1 image, because only the last pick is kept.
                ImgLabel.Text = "Profile Image: 1 Image added";
            }
        }
    }
}
