/*
 * Registers a new account from a modal page by posting the URL-escaped form fields, a stored push
 * token and the wedding date to the API's Register endpoint. A reply with a user Id is saved under
 * "User", subscribers are notified and the modal closes; otherwise the first identity error is
 * shown.
 */
using Newtonsoft.Json;
using Syncfusion.Licensing;
using System;
using System.Linq;
using ZaldaTia.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZaldaTia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class SignUp : ContentPage
    {
       
        /// <summary>
        /// Raised only after a successful registration has been saved, before the modal is popped.
        /// </summary>
        public event EventHandler<EventArgs> OperationCompleted;



        public SignUp()
        {


            InitializeComponent();
           



        }
     

        async void SignInLink_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();

        }
    

        async void Button_Clicked(object sender, EventArgs e)
        {
           
            Connect con = new Connect();
            string token = await con.GetData("FirebaseToken");
            string uri = Statics.apiLink + "Register";
           
            // Empty entries are sent as empty strings, while the token and wedding date go
            // unescaped.
            var resp = await con.DownloadData(uri,$"Username={Uri.EscapeDataString(NameEntry.Text ?? "")}&Email={Uri.EscapeDataString(EmailEntry.Text ?? "")}&Password={Uri.EscapeDataString(PasswordEntry.Text ?? "")}&Token={token}&FirstName={Uri.EscapeDataString(FirstNameEntry.Text ?? "")}&LastName={Uri.EscapeDataString(LastNameEntry.Text ?? "")}&WeddingDate={weddingDate.Date.ToString()}");

            try
            {  
                // Because deserializing happens inside the try, a non-JSON reply or an error reply
                // without Errors entries falls through to the generic alert.
                if (!string.IsNullOrEmpty(JsonConvert.DeserializeObject<Users>(resp).Id))
                {
                    await con.SaveData("User", resp);
                    OperationCompleted?.Invoke(this, EventArgs.Empty);
                    await Navigation.PopModalAsync();
                }
                else
                {
                    IdentityResult result = JsonConvert.DeserializeObject<IdentityResult>(resp);
                    await DisplayAlert("Error", result.Errors.FirstOrDefault().Description, "OK");
                }

            }
            catch
            {
                await DisplayAlert("Error", "An error occured, please try again later", "OK");
            }

        }



    }
}
