/*
 * Shows one clickable flag for each country the web service lists and reports which one was
 * chosen. The constructor starts LoadPage without awaiting it, so the page opens before the flags
 * arrive. A click stores that country's id in _countryId and then raises OperationCompleted, so
 * handlers can read the new id.
 */
using DLToolkit.Forms.Controls;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using ZaldaTia.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZaldaTia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChooseCountry : ContentPage
    {
        public event EventHandler<EventArgs> OperationCompleted;
        /// <summary>
        /// Stays 0 until a flag is clicked, then holds the id of the last one clicked.
        /// </summary>
        public int _countryId;
        public ChooseCountry()
        {
            InitializeComponent();
            LoadPage();
        }
        async void LoadPage()
        {
            var connect = new Connect();

            String URL = Statics.apiLink+ "CountriesList";
            // An empty or null response body gives no countries, so no flag is shown.
            var countries = JsonConvert.DeserializeObject<List<Country>>(await connect.DownloadData(URL, "")) ?? new List<Country>();
            foreach(var row in countries)
            {
                var countryLogo = new ImageButton
                {
                    WidthRequest = 100,
                    HeightRequest = 50,
                    BackgroundColor = Color.Transparent,
                    Source = ImageSource.FromUri(new Uri(Statics.MediaLink + row.ThumbPath)),
                };
                // C# gives each foreach pass a fresh row, so each button reports its own country's
                // id.
                countryLogo.Clicked += async (s, e) =>
                  {
                        _countryId = row.Id;
                      OperationCompleted?.Invoke(this, EventArgs.Empty);
                  };
                // With 10 on each side, neighbouring flags end up 20 apart.
                countryLogo.Margin = new Thickness(10,0,10,0);
                countrieslist.Children.Add(countryLogo);
            }
        }
    }
}
