/*
 * Loads the signed-in user's cancelled requests from the server and shows them in a list, opening
 * a details page when one is tapped. The constructor starts the load. It reads the user's Id from
 * stored preferences, posts it with the Canceled status as JSON, and fills the list or shows an
 * empty-state label based on the response status. The loading spinner is cleared on every outcome.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using ZenleRo.Models;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZenleRo
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CancelledServices : ContentPage
	{
		public CancelledServices()
		{
			InitializeComponent();

            // Called without awaiting, so the page can appear while the request runs; because the
            // method is async void, it handles and reports its own errors.
            GetCancelledServices();
        }
        public string GetUser(string key)
        {
            return Preferences.Get(key, "");
        }
        /// <summary>
        /// Deserializes the user JSON saved under the "User" preference key and returns its Id; it
        /// runs inside the caller's try, so a failure here ends up in that catch as an alert.
        /// </summary>
        private string GetUserID()
        {
            var userdet = JsonConvert.DeserializeObject<UserReturnviewModel>(GetUser("User"));
            return userdet.Id;
        }
        private async void GetCancelledServices()
        {
            try
            {
                activity.IsEnabled = true;
                activity.IsVisible = true;
                activity.IsRunning = true;
                List<RequestModel> lstRecords = new List<RequestModel>();
                var request = new GetRequestViewModel { UserId = GetUserID(), Status = RequestStatus.Canceled };


                var uri = new Uri(App.BaseUrl + "/api/app/getRequestsByStatus");

                using HttpClient client = new HttpClient();
                HttpContent contentPost = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
                using var response = await client.PostAsync(uri, contentPost);
                // The endpoint reports a result list with 302 Found rather than 200, and 404 means
                // there are no matches; any other status shows the generic error alert.
                if (response.StatusCode == HttpStatusCode.Found)
                {
                    lstRecords = JsonConvert.DeserializeObject<List<RequestModel>>(await response.Content.ReadAsStringAsync());
                    listView.ItemsSource = lstRecords;
                    activity.IsEnabled = false;
                    activity.IsVisible = false;
                    activity.IsRunning = false;
                }
                else if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    // Hides the list and shows the info label in its place.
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
            // Reads the item from SelectedItem rather than the event arguments, then hands it to
            // the details page.
            var request = listView.SelectedItem as RequestModel;

            await Navigation.PushAsync(new CancelledServicesDetails(request));
        }
    }
}
