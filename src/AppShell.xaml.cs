/*
 * Builds the app's bottom tab bar at runtime, once it knows whether a user is stored locally. The
 * constructor saves the shared model, country id and skip-login flag, registers page routes, then
 * starts LoadPage. LoadPage awaits GetUser, which reads the "User" entry through Connect and
 * deserializes it. With no user id and login not skipped, the shell raises OpenLogin and adds no
 * tabs; otherwise it adds five sections, most of which receive the shared model or country id.
 */
using System.Threading.Tasks;
using ZaldaTia.Models;
using ZaldaTia.Views;
using Newtonsoft.Json;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.Licensing;

namespace ZaldaTia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppShell : Xamarin.Forms.Shell
    {
        /// <summary>
        /// Shared model passed to the Profile, Vendors and Promos pages; the Me page gets only its
        /// ShowFacebookLogin value.
        /// </summary>
        protected MainModel _result;
        protected int _countryId;
        protected bool _skiplogin;

        protected Xamarin.Forms.ShellSection profile;
        protected Xamarin.Forms.ShellSection vendors;
        protected Xamarin.Forms.ShellSection ideas;
        protected Xamarin.Forms.ShellSection favorites;
        protected Xamarin.Forms.ShellSection contact;

        /// <summary>
        /// LoadPage raises this instead of building tabs when the stored user has no id and login
        /// is not skipped.
        /// </summary>
        public event EventHandler<EventArgs> OpenLogin;
        public AppShell(MainModel result, int countryId, bool skiplogin)
        {
            InitializeComponent();
            _countryId = countryId;
            _result = result;
            _skiplogin = skiplogin;

            Routing.RegisterRoute(nameof(ProfilePage), typeof(ProfilePage));
            Routing.RegisterRoute(nameof(VendorCategoriesPage), typeof(VendorCategoriesPage));
            Routing.RegisterRoute(nameof(PromotionsPage), typeof(PromotionsPage));
            Routing.RegisterRoute(nameof(MePage), typeof(MePage));
            Routing.RegisterRoute(nameof(ContactUsPage), typeof(ContactUsPage));

            SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");

            // LoadPage is async void and is not awaited, so the constructor returns before any tab
            // exists; the tabs are added once GetUser finishes.
            LoadPage();
        }

        public async void LoadPage()
        {
            Users _userModel = await GetUser();

            // Login opens only if both conditions hold; with skiplogin true the tabs are built
            // even for a user with a null id, and ProfilePage receives that user.
            if (_userModel.Id == null && !_skiplogin)
            {
                OpenLogin?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                profile = new Xamarin.Forms.ShellSection
                {
                    Title = "Home",
                    Icon = "profile.png"
                };
                profile.Items.Add(new ShellContent
                {
                    Content = new ProfilePage(_result, _userModel),
                });
                // Tabs appear in the order they are added: Home, Vendors, Promos, Me, Contact Us.
                tabBar.Items.Add(profile);

                vendors = new Xamarin.Forms.ShellSection
                {
                    Title = "Vendors",
                    Icon = "vendors.png"
                };
                vendors.Items.Add(new ShellContent
                {
                    Content = new VendorCategoriesPage(_result, null, _countryId),
                });
                tabBar.Items.Add(vendors);

                ideas = new Xamarin.Forms.ShellSection
                {
                    Title = "Promos",
                    Icon = "ideas.png"
                };
                ideas.Items.Add(new ShellContent
                {
                    Content = new PromotionsPage(_result, _countryId),
                });
                tabBar.Items.Add(ideas);

                favorites = new Xamarin.Forms.ShellSection
                {
                    Title = "Me",
                    Icon = "favourite.png"
                };
                favorites.Items.Add(new ShellContent
                {
                    Content = new MePage(_result.ShowFacebookLogin, _countryId),
                });
                tabBar.Items.Add(favorites);

                contact = new Xamarin.Forms.ShellSection
                {
                    Title = "Contact Us",
                    Icon = "contact.png"
                };
                contact.Items.Add(new ShellContent
                {
                    Content = new ContactUsPage(),
                });
                tabBar.Items.Add(contact);
            }
        }

        public async Task<Users> GetUser()
        {
            Connect connect = new Connect();
            string myData = await connect.GetData("User");
            Users _model = new Users();

            // A null or empty string keeps the new Users instance, so callers always get an object
            // rather than null and can read Id directly.
            if (!string.IsNullOrEmpty(myData))
            {
                _model = JsonConvert.DeserializeObject<Models.Users>(myData);
            }
            return _model;
        }
    }
}
