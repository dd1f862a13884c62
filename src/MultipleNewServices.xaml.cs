/*
 * Lets a signed-in user pick several services from a server-supplied list, optionally capture the
 * device's last known position, and post one request that covers them all. On construction the
 * page starts loading the service list into the picker and reads the stored user from preferences.
 * Each picker choice adds the matching entry to a picked list shown in a list view, and each row's
 * remove button takes it out again. Sending builds a request from the form fields, the picked
 * list, the stored user id and the captured coordinates, then reports the outcome in an alert.
 */
using ZenleRo.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZenleRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MultipleNewServices : ContentPage
    {
        /// <summary>
        /// Filled only when the services request succeeds; until then it is empty, so picker
        /// lookups have nothing to match.
        /// </summary>
        private List<Models.Services> servicesList = new List<Models.Services>();
        /// <summary>
        /// Nothing checks for duplicates, so picking the same name twice adds that service twice.
        /// </summary>
        private List<Models.Services> PickedservicesList = new List<Models.Services>();
        UserReturnviewModel user = new UserReturnviewModel();
        /// <summary>
        /// Both stay 0 unless the current-location box was checked and a last known location was
        /// found; the request sends them as they are.
        /// </summary>
        private double Lat, Long;
        public MultipleNewServices()
        {
            InitializeComponent();
            // SetServicesData is async void, so the constructor does not wait for it; the picker
            // fills in once the response arrives.
            SetServicesData();
            IfUserExist();
        }

        #region User Preferences
        public string GetUser(string key)
        {

            // Returns an empty string when the key has never been stored.
            return Preferences.Get(key, "");

        }
        #endregion
        private async void IfUserExist()
        {
            var json = GetUser("User");
            user = JsonConvert.DeserializeObject<UserReturnviewModel>(json);


        }
        private void ServicePicker_SelectedIndexChanged(object sender, EventArgs e)
        {

            try
            {
                var pickedName = ServicePicker.Items[ServicePicker.SelectedIndex];

                // Single requires exactly one service whose name equals the picked text.
                var service = servicesList.Single(cm => cm.Name == pickedName);

                PickedservicesList.Add(service);
                // Clearing ItemsSource before reassigning the same List makes the list view
                // rebind, since a plain List raises no change notifications.
                ServiceslistView.ItemsSource = null;
                ServiceslistView.ItemsSource = PickedservicesList;
            }
            catch (Exception ex)
            {
                throw;
            }


        }
        private async void SetServicesData()
        {

            try
            {
                Uri ur = new Uri(App.BaseUrl + "/api/app/getservices");
                using HttpClient client = new HttpClient();
                using HttpResponseMessage response = await client.GetAsync(ur);
                // Only a 200 response fills the picker; any other status leaves it empty with no
                // alert.
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {


                    var results = await response.Content.ReadAsStringAsync();
                    var myApiResp = JsonConvert.DeserializeObject<List<Models.Services>>(results);
                    servicesList = myApiResp;
                    foreach (var serv in servicesList)
                    {
                        ServicePicker.Items.Add(serv.Name);

                    }


                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error...!", ex.Message, "OK");
            }

        }
        private void btnRemove_Clicked_1(object sender, EventArgs e)
        {
            // The row's button carries its service as CommandParameter, and Remove drops the first
            // matching entry.
            var service = (sender as Button).CommandParameter as Models.Services;
            PickedservicesList.Remove(service);
            ServiceslistView.ItemsSource = null;
            ServiceslistView.ItemsSource = PickedservicesList;

        }
        private async void btnSendRequest_Clicked(object sender, EventArgs e)
        {
            try
            {
                activity.IsEnabled = true;
                activity.IsRunning = true;
                activity.IsVisible = true;
                TimeSpan t = RequestedTime.Time;
                // The date part is at midnight, so adding the time gives the visit moment: a
                // chosen day plus 14:30 yields 14:30 on that day.
                DateTime d = RequestedDate.Date + t;
                var apiRequestModel = new RequestViewModel();
                apiRequestModel.Services = new List<Models.Services>();
                var generateRequest = new Request
                {
                    Title = "Multiple Services",
                    RequestStatus =  RequestStatus.Initiated,
                    Description = txtDescription.Text,
                    Address = txtAddress.Text,
                    Longitude = Long,
                    Latitude = Lat,
                    VisitingTime = d,
                    UserId = user.Id

                };

                apiRequestModel.Request = generateRequest;
                // The picked list itself replaces the empty list created above, so the request
                // carries every chosen service.
                apiRequestModel.Services = PickedservicesList;

                Uri ur = new Uri(App.BaseUrl + "/api/app/generaterequest");
                using HttpClient client = new HttpClient();
                HttpContent content = new StringContent(JsonConvert.SerializeObject(apiRequestModel), Encoding.UTF8, "application/json");
                using HttpResponseMessage response = await client.PostAsync(ur, content);
                // Success is 201 Created; 400 shows a generic message and any other status shows
                // its name.
                if (response.StatusCode == System.Net.HttpStatusCode.Created)
                {
                    var res = await response.Content.ReadAsStringAsync();

                    await DisplayAlert("New Request", "Your request has been sent.", "OK");
                    activity.IsEnabled = false;
                    activity.IsRunning = false;
                    activity.IsVisible = false;
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    var res = await response.Content.ReadAsStringAsync();

                    await DisplayAlert("Error", "There was an error,please try again.", "OK");
                    activity.IsEnabled = false;
                    activity.IsRunning = false;
                    activity.IsVisible = false;
                }
                else
                {
                    await DisplayAlert("Error...", response.StatusCode.ToString(), "OK");
                    activity.IsEnabled = false;
                    activity.IsRunning = false;
                    activity.IsVisible = false;
                }

            }
            catch (Exception ex)
            {
                // Any exception, including a network failure, shows this same message and hides
                // the activity indicator.
                await DisplayAlert("Error...!", "Internal Server Error,Please try again.", "OK");
                activity.IsEnabled = false;
                activity.IsRunning = false;
                activity.IsVisible = false;
            }

        }

        private async void CurrentLocation_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (CurrentLocation.IsChecked)
            {
                try
                {//Get Current Location
                    // When no location is known, Lat and Long keep their earlier values;
                    // unchecking the box does not reset them either.
                    var location = await Geolocation.GetLastKnownLocationAsync();

                    if (location != null)
                    {
                        Lat = location.Latitude;
                        Long = location.Longitude;

                    }
                }
                catch (FeatureNotSupportedException fnsEx)
                {
                    await DisplayAlert("Faild", fnsEx.Message, "OK");
                    // Handle not supported on device exception
                }
                catch (PermissionException pEx)
                {
                    await DisplayAlert("Faild", pEx.Message, "OK");
                    // Handle permission exception
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Faild", ex.Message, "OK");

                }
            }

        }
    }
}
