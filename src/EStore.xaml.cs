using ZenleRo.Models;
using ZenleRo.ViewModel;
using System;
using System.Collections.Generic;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;

namespace ZenleRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EStore : ContentPage
    {
        List<Services> services = new List<Services>();

        public EStore()
        {
            InitializeComponent();
            // Not awaited: the page shows before the categories arrive, and load errors surface
            // later as an alert.
            SetServicesData();
        }
        private async void SetServicesData()
        {
            try
            {
                var url = new Uri("http://demo.servicestore.example/api/app/getservices");
                HttpClient httpClient = new HttpClient();
                HttpResponseMessage response = await httpClient.GetAsync(url);
                // Only a 200 response fills the list; any other status leaves it empty without an
                // alert.
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    string result = await response.Content.ReadAsStringAsync();
                    List<Services> services = JsonConvert.DeserializeObject<List<Services>>(result);

                    // Assigning ItemsSource here replaces the servicesList binding set in XAML.
                    ServiceslistView.ItemsSource = services;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("result", ex.ToString(), "OK");
            }
        }

        private async void ServiceslistView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            Services select = this.ServiceslistView.SelectedItem as Services;
            await Navigation.PushAsync(new Products(select));
        }
        private async void btnWholeStore_Clicked(object sender, EventArgs e)
        {
            // Without a category, Products shows the whole catalogue.
            await Navigation.PushAsync(new Products());
        }

    }
}
