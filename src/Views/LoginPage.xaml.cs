using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading.Tasks;
using ZaldaTia.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZaldaTia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// Raised on each way out: signed in, signed up, through Facebook, or going on without
        /// signing in. Listeners read the stored "User" to learn which.
        /// </summary>
        public event EventHandler<EventArgs> OperationCompleted;
        protected bool _isModal;

        public LoginPage(bool ShowFacebook, bool isModal)
        {
            InitializeComponent();
            _isModal = isModal;
            SocialContainer.IsVisible = ShowFacebook;
        }

        async void Button_Clicked(object sender, EventArgs e)
        {
            Connect con = new Connect();
            string token = await con.GetData("FirebaseToken");

            try
            {
                var resp = await con.DownloadData(Statics.apiLink + "Login", "Username=" + Uri.EscapeDataString(NameEntry.Text ?? "") + "&Password=" + Uri.EscapeDataString(PasswordEntry.Text ?? "") + "&Token=" + token);
                // As in SignUp: a Users with an Id is stored raw under "User"; any other reply is
                // an IdentityResult, whose first error is shown.
                if (!string.IsNullOrEmpty(JsonConvert.DeserializeObject<Users>(resp).Id))
                {
                    await con.SaveData("User", resp);
                    await Completed();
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

        async void FacebookBtn_Clicked(object sender, EventArgs e)
        {
            Connect con = new Connect();
            try
            {
                FacebookProfile profile = await DependencyService.Get<IFacebookLogin>().Login();
                await con.SaveData("FaceBookProfile", JsonConvert.SerializeObject(profile));
                string token = await con.GetData("FirebaseToken");
                var resp = await con.DownloadData(Statics.apiLink + "FacebookLogin", "Id=" + Uri.EscapeDataString(profile.Id) + "&Name=" + Uri.EscapeDataString(profile.Name ?? "") + "&Email=" + Uri.EscapeDataString(profile.Email ?? "") + "&Token=" + token);
                await con.SaveData("User", resp);
                await Completed();
            }
            catch
            {
                await DisplayAlert("Error", "An error occured, please try again later", "OK");
            }
        }

        async void SignUpLink_Clicked(object sender, EventArgs e)
        {
            SignUp signUp = new SignUp();
            // SignUp has stored the new user when it raises this; this page completes once SignUp
            // has closed itself.
            signUp.OperationCompleted += (s, ev) => Xamarin.Forms.Device.BeginInvokeOnMainThread(async () => await Completed());
            await Navigation.PushModalAsync(signUp);
        }

        async void SkipLink_Clicked(object sender, EventArgs e)
        {
            await Completed();
        }

        async Task Completed()
        {
            OperationCompleted?.Invoke(this, EventArgs.Empty);
            if (_isModal)
            {
                await Navigation.PopModalAsync();
            }
        }
    }
}
