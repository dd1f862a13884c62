/*
 * Shows a cancelled service request and lets the user act on it. The constructor fills the summary
 * labels from the passed RequestModel, then starts GetRequestDetails, which posts the stored
 * user's id and the request id to the server and binds the returned material details to the list.
 * The request-again button posts a status change that sets this request back to Initiated. The
 * phone button opens the dialer with a fixed number. Server errors and exceptions become alerts
 * rather than being thrown.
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
    public partial class CancelledServicesDetails : ContentPage
    {
        /// <summary>
        /// The request passed in by the caller; its Id keys both server calls on this page.
        /// </summary>
        RequestModel _Request;
        public CancelledServicesDetails(RequestModel request)
        {
            InitializeComponent();
            _Request = request;
            Title = "Cancelled Service";
            lblAvailableDateTime.Text = _Request.AvalibilityTiming.ToString();
            lblRequestedDateTime.Text = _Request.VisitingTime.ToString();
            lblCost.Text = _Request.Cost.ToString();
            lblServices.Text = _Request.ServiceRequests;
            // This call is not awaited, so the constructor returns and the summary labels show
            // while the details load.
            GetRequestDetails();
        }
        public string GetUser(string key)
        {
            return Preferences.Get(key, "");
        }
        /// <summary>
        /// Reads the user JSON stored under "User". When nothing is stored, the lookup yields an
        /// empty string, deserializing gives no user and the Id access throws; the catch in
        /// GetRequestDetails turns that into an alert.
        /// </summary>
        private string GetUserID()
        {
            var user = JsonConvert.DeserializeObject<UserReturnviewModel>(GetUser("User"));
            return user.Id;
        }
        private async void GetRequestDetails()
        {
            try
            {
                GetRequestDetailsViewModel details = new GetRequestDetailsViewModel()
                {
                    UserId = GetUserID(),
                    RequestId = _Request.Id
                };
                Uri uri = new Uri(App.BaseUrl + "/api/app/GetRequestDetailsById");
                using HttpClient client = new HttpClient();
                HttpContent content = new StringContent(JsonConvert.SerializeObject(details), Encoding.UTF8, "application/json");
                using var result = await client.PostAsync(uri, content);
                // Only a 302 Found response is read as the material list. A 404 means there are no
                // materials, so the list is hidden and the info label shown. Any other status
                // gives a generic alert.
                if (result.StatusCode == System.Net.HttpStatusCode.Found)
                {

                    List<DetailsViewModel> _details = JsonConvert.DeserializeObject<List<DetailsViewModel>>(await result.Content.ReadAsStringAsync());
                    MateriallistView.ItemsSource = _details;
                }
                else if (result.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    MateriallistView.IsVisible = false;
                    lblmaterialinfo.IsVisible = true;
                }
                else
                {
                    await DisplayAlert("Error...", "Interanl Server Error,Please try again.", "OK");
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error...!", ex.Message, "OK");
            }
        }
        private async void btnRequestAgain_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Re-requesting sends the existing request id with the Initiated status; no new
                // request is built here.
                ChangeServiceStatus _ChangeServiceStatus = new ChangeServiceStatus()
                {
                    RequestStatus = RequestStatus.Initiated,
                    RequestId = _Request.Id
                };
                Uri uri = new Uri(App.BaseUrl + "/api/app/ChangeRequestStatus");
                using HttpClient client = new HttpClient();
                HttpContent content = new StringContent(JsonConvert.SerializeObject(_ChangeServiceStatus), Encoding.UTF8, "application/json");
                using var result = await client.PostAsync(uri, content);
                if (result.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    string response = await result.Content.ReadAsStringAsync();
                    await DisplayAlert("Requested", "Your request has been sent again successfuly.", "OK");
                }
                else if (result.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    // On 404 the server's response body is shown as the alert text.
                    string res = await result.Content.ReadAsStringAsync();
                    await DisplayAlert("Error...", res, "OK");
                }
                else
                {
                    await DisplayAlert("Error...", result.StatusCode.ToString(), "OK");
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error...!", ex.Message, "OK");
            }
        }

        private void btnPhone_Clicked(object sender, EventArgs e)
        {
            try
            {
                // PhoneDialer.Open throws when the device cannot place calls, and the catch turns
                // that into an alert.
                PhoneDialer.Open("+10005550100");

            }
            catch (Exception)
            {

                DisplayAlert("Unable to make a phone call", "Please check your network.", "OK");
            }
        }
    }
}
