/*
 * Loads the signed-in user's accepted service requests from the backend into a list and opens a
 * details page for a tapped entry. The constructor starts GetAcceptedServices, which reads the
 * user ID from the stored "User" JSON, posts a status query and picks list, info label or alert by
 * HTTP status. The activity indicator is shown before the request and hidden on each outcome,
 * including exceptions.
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
using System.Timers;


namespace ZenleRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AcceptedServices : ContentPage
    {
        public AcceptedServices()
        {
            InitializeComponent();
            // Not awaited, so the page appears before data arrives; errors are caught inside the
            // method.
            GetAcceptedServices();
        }

            
        public string GetUser(String key)
        {
            // Returns an empty string when the key has never been set.
            return Preferences.Get(key, "");
        }


        string GetUserID()
        {
            string userJson = GetUser("User");
            var userData = JsonConvert.DeserializeObject<UserReturnviewModel>(userJson);
            // Throws if no "User" preference exists, since the empty string deserializes to null;
            // the caller's catch turns this into an alert.
            return userData.Id;
        }




        async void GetAcceptedServices()
        {
            try
            {
                activity.IsEnabled = true;
                activity.IsVisible = true;
                activity.IsRunning = true;


                List<RequestModel> lstServices = new List<RequestModel>();

            GetRequestViewModel getRequestObj = new GetRequestViewModel();
            getRequestObj.UserId = GetUserID();
            getRequestObj.Status = RequestStatus.Accepted;

            var URI = new Uri(App.BaseUrl + "/api/app/getRequestsByStatus");

            using HttpClient client = new HttpClient();
            HttpContent httpContent = new StringContent(JsonConvert.SerializeObject(getRequestObj), Encoding.UTF8, "application/json");
            using HttpResponseMessage response = await client.PostAsync(URI, httpContent);
            // Only 302 Found is treated as carrying data; any other code except 404, including
            // 200, falls to the error alert.
            if (response.StatusCode == HttpStatusCode.Found)
            {
                string resultData = await response.Content.ReadAsStringAsync();
                lstServices = JsonConvert.DeserializeObject<List<RequestModel>>(resultData);
                listView.ItemsSource = lstServices;

                    activity.IsEnabled = false;
                    activity.IsVisible = false;
                    activity.IsRunning = false;
                }
            else if (response.StatusCode == HttpStatusCode.NotFound)
            {
                // 404 means the user has no accepted requests, so the empty list is swapped for
                // the info label.
                listView.IsVisible = false;
                lblinfo.IsVisible = true;
                    activity.IsEnabled = false;
                    activity.IsVisible = false;
                    activity.IsRunning = false;
                }
            else
            {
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

        private async void listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The cast yields null if the selection is not a RequestModel, and that null is passed
            // on unchanged.
            var obj = listView.SelectedItem as RequestModel;
            await Navigation.PushAsync(new AcceptedServicesDetails(obj));
        }
    }
}
