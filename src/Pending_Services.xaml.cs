/*
 * Loads and shows the signed-in user's pending requests. The constructor starts the load: it reads
 * the stored user, posts a status query to the server, then fills the list or shows an info label
 * depending on the reply. Tapping an item opens its detail page. The spinner is switched on before
 * the request and off again on every outcome.
 */
using ZenleRo.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZenleRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Pending_Services : ContentPage
    {
        public Pending_Services()
        {
            InitializeComponent();
            // GetPendingServices is async void, so the constructor returns before the request
            // finishes, and exceptions must be caught inside that method.
            GetPendingServices();
        }
        public string GetUser(string key)
        {
            // An empty string comes back when the key has never been stored.
            return Preferences.Get(key, "");
        }
        private string GetUserID()
        {
            // The "User" preference holds the user as JSON. If it yields no object, reading Id
            // throws inside GetPendingServices' try, and its catch shows the alert.
            var user = JsonConvert.DeserializeObject<UserReturnviewModel>(GetUser("User"));
            return user.Id;
        }
        private async void GetPendingServices()
        {
            try
            {
                activity.IsEnabled = true;
                activity.IsVisible = true;
                activity.IsRunning = true;
                var Result = new List<RequestModel>();
                var getInfo = new GetRequestViewModel
                {
                    UserId = GetUserID(),
                    Status = RequestStatus.Pendding
                };
                var uri = new Uri(App.BaseUrl + "/api/app/getRequestsByStatus");
                using var httpClient = new HttpClient();
                var content = new StringContent(JsonConvert.SerializeObject(getInfo), Encoding.UTF8, "application/json");
                using var response = await httpClient.PostAsync(uri, content);
                // Success is signalled by 302 Found, so any other status, including 200, falls
                // through to the error alert.
                if (response.StatusCode == HttpStatusCode.Found)
                {
                    var responsevalue = await response.Content.ReadAsStringAsync();
                    Result = JsonConvert.DeserializeObject<List<RequestModel>>(responsevalue);
                    listView.ItemsSource = Result;
                    activity.IsEnabled = false;
                    activity.IsVisible = false;
                    activity.IsRunning = false;
                }
                else if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    // A 404 means there are no pending requests, so the list is hidden and the
                    // info label is shown in its place.
                    listView.IsVisible = false;
                    lblinfo.IsVisible = true;
                    activity.IsEnabled = false;
                    activity.IsVisible = false;
                    activity.IsRunning = false;
                }
                else
                {
                    // The alert text is just the status enum's name.
                    await DisplayAlert("Error...", response.StatusCode.ToString(), "OK");
                    activity.IsEnabled = false;
                    activity.IsVisible = false;
                    activity.IsRunning = false;
                }
            }
            catch (Exception e)
            {
                await DisplayAlert("Error...!", e.Message, "OK");
                activity.IsEnabled = false;
                activity.IsVisible = false;
                activity.IsRunning = false;
            }
        }

        private async void listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The "as" cast gives null when the selected item is not a RequestModel, and that null
            // is passed on to the detail page.
            var request = listView.SelectedItem as RequestModel;
            await Navigation.PushAsync(new ServicesDetailPage(request));
        }
    }
}
