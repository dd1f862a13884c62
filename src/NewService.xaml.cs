/*
 * A page for sending a request for one service. The constructor that takes a service shows the
 * service's name and loads the logged-in user from preferences, where it is stored as JSON.
 * Checking the location box fills the shared Lat and Long fields. Pressing the send button reads
 * the date, time, description and address inputs together with those fields, posts a
 * RequestViewModel as JSON to the generaterequest endpoint, and reports the result in an alert.
 * The parameterless constructor loads no user, so the user keeps its default values.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Newtonsoft.Json;
using System.Net;
using ZenleRo.Models;

namespace ZenleRo
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NewService : ContentPage
	{
        /// <summary>
        /// Coordinates sent with the request. They stay 0 unless the location checkbox found a last
        /// known location, and unchecking the box keeps the last values stored.
        /// </summary>
        double Lat = 0;
        double Long = 0;
		public NewService ()
		{
			InitializeComponent ();
		}
        /// <summary>
        /// Replaced by the constructor argument; only its Id and Name are used when the request is
        /// sent.
        /// </summary>
        Models.Services services = new Models.Services();
        /// <summary>
        /// Replaced by the user deserialized in IfUserExist; its Id becomes the request's UserId.
        /// </summary>
        UserReturnviewModel user = new UserReturnviewModel();

        public NewService(Models.Services _service)
        {
            InitializeComponent();
            services = _service;
            LblTitle.Text = services.Name;



            IfUserExist();
        }
        public string GetUser(string key)
        {
            // Returns the empty string when nothing is stored under the key.
            return Preferences.Get(key, "");
        }
        private void IfUserExist()
        {
            var loggedUser = GetUser("User");
            user = JsonConvert.DeserializeObject<UserReturnviewModel>(loggedUser);
        }
        private async void btnSendReq_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The activity indicator is shown for the whole call and hidden again on every
                // outcome path below, including the catch.
                activity.IsEnabled = true;
                activity.IsRunning = true;
                activity.IsVisible = true;
                var time = RequestedTime.Time;
                // The date part carries midnight, so adding the picker's TimeSpan sets the time of
                // day. For example, a date at 00:00 plus 14:30 gives 14:30 on that date.
                var visitingTime = RequestedDate.Date + time;
                RequestViewModel requestViewModel = new RequestViewModel();
                requestViewModel.Services = new List<Models.Services>();
                // Only Id and Name are copied into the single entry of the request's service list.
                ZenleRo.Models.Services service = new ZenleRo.Models.Services()
                {
                    Id = services.Id,
                    Name = services.Name,
                };
                Models.Request request = new Models.Request()
                {
                    Title = services.Name,
                    RequestStatus=RequestStatus.Initiated,
                    Description = txtDescription.Text,
                    Address = txtAddress.Text,
                    Longitude = Long,
                    Latitude = Lat,
                    VisitingTime = visitingTime,
                    UserId=user.Id
                };
                requestViewModel.Request = request;
                requestViewModel.Services.Add(service);

                
                var uri = new Uri(App.BaseUrl + "/api/app/generaterequest");

                using var client = new System.Net.Http.HttpClient();
                var content = new System.Net.Http.StringContent(JsonConvert.SerializeObject(requestViewModel), System.Text.Encoding.UTF8, "application/json");

                using var response = await client.PostAsync(uri, content);
                // Only 201 Created counts as success. Any other status, such as 200, reaches the
                // final branch and shows the status name as an error.
                if (response.StatusCode == HttpStatusCode.Created)
                {
                    var userR = await response.Content.ReadAsStringAsync();
                    await DisplayAlert("New Service Request...", "New Service Request has been sent successfully.", "OK");
                    activity.IsEnabled = false;
                    activity.IsRunning = false;
                    activity.IsVisible = false;
                }
                else if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    // For 400 Bad Request, the response body text is shown as the alert message.
                    var responseString = await response.Content.ReadAsStringAsync();
                    await this.DisplayAlert("Error...", responseString, "OK");
                    activity.IsEnabled = false;
                    activity.IsRunning = false;
                    activity.IsVisible = false;
                }
                else
                {
                    await this.DisplayAlert("Error...", response.StatusCode.ToString(), "OK");
                    activity.IsEnabled = false;
                    activity.IsRunning = false;
                    activity.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions thrown while building the request, serializing it or calling the
                // endpoint all end up here, and the message is shown.
                await this.DisplayAlert("Error...!", ex.Message, "OK");
                activity.IsEnabled = false;
                activity.IsRunning = false;
                activity.IsVisible = false;
            }
        }

        private void CurrentLocation_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            
        }

        private async void CurrentLocation_CheckedChanged_1(object sender, CheckedChangedEventArgs e)
        {
            if(CurrentLocation.IsChecked == true)
            {
                try
                {
                    // This may return a cached position, or null when none is known; in the null
                    // case Lat and Long keep their current values.
                    var location = await Geolocation.GetLastKnownLocationAsync();

                    if (location != null)
                    {
                        Lat = location.Latitude;
                        Long = location.Longitude;
                    }
                }
                catch(FeatureNotSupportedException fbsEx)
                {
                    // A platform without geolocation support ends up here; a denied location
                    // permission is handled by the next catch.
                    await DisplayAlert("Faild", fbsEx.Message, "OK");
                }
                catch(PermissionException pEx)
                {
                    await DisplayAlert("Faild", pEx.Message, "OK");
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Faild", ex.Message, "OK");
                }
            }
            
        }
    }
}
