/*
 * Shows the completed requests of the user stored under the "User" preference. The constructor
 * starts the load, which posts that user's ID with a Completed status to the server and fills the
 * list from the JSON reply. Tapping an item opens a details page for it. The activity indicator is
 * switched on before the request and off again in every outcome, errors included.
 */
using ZenleRo.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZenleRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompletedServices : ContentPage
    {
        public CompletedServices()
        {
            InitializeComponent();
            GetCompletedServices();

        }

        public string GetUser(string key)
        {
            return Preferences.Get(key, "");
        }
        /// <summary>
        /// If no "User" preference exists, the empty default deserializes to null, so reading Id
        /// throws; the caller's catch turns that into an alert.
        /// </summary>
        private string GetUserID()
        {
            var _user = GetUser("User");
            var User = JsonConvert.DeserializeObject<UserReturnviewModel>(_user);
            return User.Id;

        }

        /// <summary>
        /// Being async void, it is not awaited by the constructor, so the page appears at once and
        /// any failure is handled only by its own catch block.
        /// </summary>
        private async void GetCompletedServices()
        {
            try
            {
                activity.IsEnabled = true;
                activity.IsVisible = true;
                activity.IsRunning = true;
                List<RequestModel> lst = new List<RequestModel>();

                GetRequestViewModel getRequest = new GetRequestViewModel()
                {
                    UserId = GetUserID(),
                    Status = RequestStatus.Completed
                };
                var uri = new Uri(App.BaseUrl + "/api/app/getRequestsByStatus");
                using var httpClient = new HttpClient();
                var body = new StringContent(JsonConvert.SerializeObject(getRequest), Encoding.UTF8, "application/json");
                using var res = await httpClient.PostAsync(uri, body);
                // The server reports success with 302 Found rather than 200; any status other than
                // 302 or 404 falls through to the generic error alert.
                if (res.StatusCode == System.Net.HttpStatusCode.Found)
                {
                    var jsonData = await res.Content.ReadAsStringAsync();
                    lst = JsonConvert.DeserializeObject<List<RequestModel>>(jsonData);
                    listView.ItemsSource = lst;
                    activity.IsEnabled = false;
                    activity.IsVisible = false;
                    activity.IsRunning = false;
                }
                else if (res.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    // A 404 means the user has no completed requests, so the empty list is swapped
                    // for the info label.
                    listView.IsVisible = false;
                    lblinfo.IsVisible = true;
                    activity.IsEnabled = false;
                    activity.IsVisible = false;
                    activity.IsRunning = false;
                }
                else
                {
                    await DisplayAlert("Error...", "Internal Server Error,Please try again.", "OK");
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

        private async void listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The request comes from the list's current selection, not from the tapped item in the
            // event arguments.
            var requestModel = listView.SelectedItem as RequestModel;
            await Navigation.PushAsync(new CompletedServicesDetails(requestModel));
        }
    }


}
