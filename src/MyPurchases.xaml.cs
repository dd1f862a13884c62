/*
 * Loads the current user's purchases from the server when the page is built, lists them, and opens
 * a details page for a tapped purchase. The user id comes from JSON stored in preferences under
 * "User" and is sent as a query parameter. The full view models are kept in lstPurchases, while
 * the list shows only their Purchase parts. The tap handler therefore maps a tapped Purchase back
 * to its view model by Id.
 */
using ZenleRo.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZenleRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyPurchases : ContentPage
    {
        /// <summary>
        /// Replaced by each successful load and searched by purchase Id in the tap handler.
        /// </summary>
        List<PurchaseDetailsViewModel> lstPurchases = new List<PurchaseDetailsViewModel>();
        public MyPurchases()
        {
            InitializeComponent();
            // Not awaited, so the constructor returns before the request finishes; failures
            // surface as alerts inside the method.
            GetMyPurchases();
        }

        public String GetUser(string key)
        {
            // Gives an empty string when the key is absent.
            return Preferences.Get(key, "");
        }
        private string GetUserID()
        {
            UserReturnviewModel user = JsonConvert.DeserializeObject<UserReturnviewModel>(GetUser("User"));
            return user.Id;
        }
        async void GetMyPurchases()
        {
            try
            {
                string URL = App.BaseUrl + "/api/app/GetPurchaseDetails?UserId=" + GetUserID();
                Uri uri = new Uri(URL);

                using HttpClient newClient = new HttpClient();
                using HttpResponseMessage response = await newClient.GetAsync(uri);

                // A 200 response fills the list, a 404 shows the response body as the message, and
                // any other status shows its name.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    string result = await response.Content.ReadAsStringAsync();
                    lstPurchases = JsonConvert.DeserializeObject<List<PurchaseDetailsViewModel>>(result);
                    List<Purchase> purchases = new List<Purchase>();
                    foreach (var item in lstPurchases)
                    {
                        purchases.Add(item.Purchase);
                    }
                    // Only the Purchase objects are bound, which is why the tap handler has to map
                    // back to the view model.
                    listView.ItemsSource = purchases;
                }
                else if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    string result = await response.Content.ReadAsStringAsync();
                    await DisplayAlert("Error...", result, "OK");
                }

                else
                {
                    await DisplayAlert("Error...", response.StatusCode.ToString(), "OK");
                }
            }
            catch (Exception ex)
            {
                // Network, URI, preference or JSON failures all end here as an alert.
                await DisplayAlert("Error...!", ex.Message, "OK");
            }
        }
        async void btnDetails_Clicked(object sender, EventArgs e)
        {
        }

        private async void listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var selItem = listView.SelectedItem as Purchase;

            // Takes the first view model whose Purchase Id matches the tapped item; if none
            // matches, obj is null and is passed on as it is.
            PurchaseDetailsViewModel obj = lstPurchases.Where(viewModel => viewModel.Purchase.Id == selItem.Id).FirstOrDefault();

            await Navigation.PushAsync(new MyPurchaseDetails(obj));

        }
    }
}
