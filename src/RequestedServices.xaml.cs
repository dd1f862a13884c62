/*
 * Loads the signed-in user's requests that are still in the Initiated state and shows them in a
 * list as soon as the page is built. The user id comes from a JSON user record kept in device
 * preferences and is posted as a filter to the server. The reply's status code picks one of three
 * outcomes: fill the list, show an empty-state label, or show an alert. Each outcome, including a
 * thrown exception, turns the activity spinner off again.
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
    public partial class RequestedServices : ContentPage
    {
        public RequestedServices()
        {
            InitializeComponent();
            // The call is not awaited, so the page appears while the request is still running, and
            // the list fills in later.
            GetRequestedServices();
        }
        public string GetUser(string key)
        {
            return Preferences.Get(key, "");
        }
        private string GetUserID()
        {
            // If no "User" entry is stored, the empty string deserializes to null and reading Id
            // throws; the catch in GetRequestedServices then shows that error as an alert.
            return JsonConvert.DeserializeObject<UserReturnviewModel>(GetUser("User")).Id;
        }
        private async void GetRequestedServices()
        {

            try
            {
                activity.IsEnabled = true;
                activity.IsVisible = true;
                activity.IsRunning = true;
                List<Request> lstServices = new List<Request>();
                var filterdatamodel = new GetRequestViewModel
                {
                    UserId = GetUserID(),
                    Status = RequestStatus.Initiated
                };
                var url = new Uri(App.BaseUrl + "/api/app/getRequestsByStatus");
                using var httpClient = new HttpClient();
                var content = new StringContent(JsonConvert.SerializeObject(filterdatamodel), Encoding.UTF8, "application/json");
                using var response = await httpClient.PostAsync(url, content);
                // Only 302 Found counts as success here, so a plain 200 reply falls to the alert
                // branch.
                if (response.StatusCode == HttpStatusCode.Found)
                {
                    lstServices = JsonConvert.DeserializeObject<List<Request>>(await response.Content.ReadAsStringAsync());
                    listView.ItemsSource = lstServices;
                    activity.IsEnabled = false;
                    activity.IsVisible = false;
                    activity.IsRunning = false;
                    return;
                }
                else if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    // A 404 reply means there are no matching requests, so the list is hidden and
                    // the info label is shown instead.
                    listView.IsVisible = false;
                    lblinfo.IsVisible = true;
                    activity.IsEnabled = false;
                    activity.IsVisible = false;
                    activity.IsRunning = false;
                }
                else
                {
                    // The alert shows only the status code's name, not the response body.
                    await DisplayAlert("Error...", response.StatusCode.ToString(), "OK");
                    activity.IsEnabled = false;
                    activity.IsVisible = false;
                    activity.IsRunning = false;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error...!", ex.Message, "OK");
                activity.IsEnabled = false;
                activity.IsVisible = false;
                activity.IsRunning = false;
            }
        }
    }
}
