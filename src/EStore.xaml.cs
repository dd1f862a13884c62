/*
 * Shows a page that loads a list of services from the app's web API into a list view and opens a
 * product page from it. Tapping a row opens products for that service, and the whole-store button
 * opens products with no service.
 */
using ZenleRo.Models;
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
        List<Models.Services> services = new List<Models.Services>();

        public EStore()
        {
            InitializeComponent();
            // The call is async void and is not awaited, so the page appears first and the list
            // fills in when the request completes.
            SetServicesData();
        }
        private async void SetServicesData()
        {
            try
            {
                var url = new Uri(App.BaseUrl + "/api/app/getservices");
                using HttpClient httpClient = new HttpClient();
                using HttpResponseMessage response = await httpClient.GetAsync(url);
                // Any status other than 200 leaves the list unchanged, with no message.
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    string result = await response.Content.ReadAsStringAsync();
                    List<Models.Services> services = JsonConvert.DeserializeObject<List<Models.Services>>(result);

                    ServiceslistView.ItemsSource = services;
                }
            }
            catch (Exception ex)
            {
                // Network, HTTP and JSON errors all end up here and are shown as full exception
                // text.
                await DisplayAlert("result", ex.ToString(), "OK");
            }
        }

        private async void ServiceslistView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The `as` cast gives null if the selected item is not a Services, and that null is
            // passed to Products.
            Models.Services service = this.ServiceslistView.SelectedItem as Models.Services;
            await Navigation.PushAsync(new Products(service));
        }
        private async void btnWholeStore_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Products());
        }

    }
}
