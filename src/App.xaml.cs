using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZaldaTia.Models;
using ZaldaTia.Views;

namespace ZaldaTia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        /// <summary>
        /// Set by the platform to the screen's height.
        /// </summary>
        public static double ScreenHeight;

        public App()
        {
            InitializeComponent();

            ChooseCountry chooseCountry = new ChooseCountry();
            chooseCountry.OperationCompleted += async (s, e) =>
            {
                int countryId = chooseCountry._countryId;
                var model = JsonConvert.DeserializeObject<MainModel>(await new Connect().DownloadData(Statics.apiLink + "Main", "countryId=" + countryId));
                ShowShell(model, countryId, false);
            };
            MainPage = chooseCountry;
        }

        /// <summary>
        /// With no stored user and skiplogin false, the shell asks for the sign-in page; once that
        /// page completes, the shell is shown again with skiplogin true.
        /// </summary>
        void ShowShell(MainModel model, int countryId, bool skiplogin)
        {
            AppShell shell = new AppShell(model, countryId, skiplogin);
            shell.OpenLogin += (s, e) =>
            {
                LoginPage loginPage = new LoginPage(model.ShowFacebookLogin, false);
                loginPage.OperationCompleted += (s2, e2) => ShowShell(model, countryId, true);
                MainPage = loginPage;
            };
            MainPage = shell;
        }
    }
}
