/*
 * Shows one accepted service request. The constructor fills labels from the passed RequestModel,
 * then starts loading the request's material details from the server without awaiting it. The
 * details load and the reject button each post a JSON body to an endpoint under App.BaseUrl with a
 * new HttpClient, branch on the returned status code, and report failures in alerts. The details
 * call is keyed by the user ID stored in Preferences and the request's Id. The phone button opens
 * the dialer.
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
    public partial class AcceptedServicesDetails : ContentPage
    {
        /// <summary>
        /// The request given to the constructor; its Id keys both server calls.
        /// </summary>
        RequestModel _Request;
        RequestDetailsViewModel DetailsViewModel = new RequestDetailsViewModel();
        List<Material> materialList = new List<Material>();
        public AcceptedServicesDetails(RequestModel request)
        {
            InitializeComponent();
            _Request = request;
            Title = "Accepted Service";
            lblAvailableDateTime.Text = _Request.AvalibilityTiming.ToString();
            lblRequestedDateTime.Text = _Request.VisitingTime.ToString();
            lblCost.Text = _Request.Cost.ToString();
            lblVisitingCharges.Text = _Request.VisitingCharges.ToString();
            lblServices.Text = _Request.ServiceRequests;
            // The total is computed once from visiting charges plus cost; for example, charges of
            // 200 and a cost of 500 show as 700.
            lblTotalAmount.Text = (_Request.VisitingCharges + _Request.Cost).ToString();
            // Not awaited, so the constructor returns before the details arrive, and the list is
            // filled later when the call completes.
            GetRequestDetails();
        }
        public string GetUser(string key)
        {
            return Preferences.Get(key, "");
        }
        string GetUserID()
        {
            // Reads the JSON saved under the "User" key and returns its Id. A failure here throws
            // into the caller's catch, which shows the message in an alert.
            return JsonConvert.DeserializeObject<UserReturnviewModel>(GetUser("User")).Id;
        }
        private async void GetRequestDetails()
        {
            try
            {
                var model = new GetRequestDetailsViewModel()
                {
                    UserId = GetUserID(),
                    RequestId = _Request.Id
                };
                var uri = new Uri(App.BaseUrl + "/api/app/GetRequestDetailsById");
                using var httpClient = new HttpClient();
                var contentText = JsonConvert.SerializeObject(model);

                var payLoad = new StringContent(contentText, Encoding.UTF8, "application/json");
                using var httpResponseMessage = await httpClient.PostAsync(uri, payLoad);
                // Only a Found status counts as having details; the body is read as a list of
                // DetailsViewModel and bound directly to the list view.
                if (httpResponseMessage.StatusCode == HttpStatusCode.Found)
                {
                    var result = await httpResponseMessage.Content.ReadAsStringAsync();
                    List<DetailsViewModel> details = JsonConvert.DeserializeObject<List<DetailsViewModel>>(result);
                    MateriallistView.ItemsSource = details;
                }
                else if (httpResponseMessage.StatusCode == HttpStatusCode.NotFound)
                {
                    // NotFound means no materials, so the list is swapped for the info label.
                    MateriallistView.IsVisible = false;
                    lblmaterialinfo.IsVisible = true;
                }
                else
                {
                    await DisplayAlert("Error...", "Internal Server Error.", "OK");
                }
            }
            catch (Exception e)
            {
                // Because the method is async void, this catch keeps errors from escaping to the
                // constructor that started it.
                await DisplayAlert("Error...!", e.Message, "OK");
            }
        }
        private async void btnReject_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Asks the server to mark this request Canceled; the page stays open whatever the
                // outcome.
                var model = new ChangeServiceStatus()
                {
                    RequestStatus = RequestStatus.Canceled,
                    RequestId = _Request.Id
                };
                var uri = new Uri(App.BaseUrl + "/api/app/ChangeRequestStatus");
                using var httpClient = new HttpClient();
                var contentText = JsonConvert.SerializeObject(model);
                var payLoad = new StringContent(contentText, Encoding.UTF8, "application/json");
                using var httpResponseMessage = await httpClient.PostAsync(uri, payLoad);
                if (httpResponseMessage.StatusCode == HttpStatusCode.OK)
                {
                    var result = await httpResponseMessage.Content.ReadAsStringAsync();
                    await DisplayAlert("Cancelled", "Your request has been cancelled successfuly.", "OK");
                }
                else if (httpResponseMessage.StatusCode == HttpStatusCode.NotFound)
                {
                    var result = await httpResponseMessage.Content.ReadAsStringAsync();
                    await DisplayAlert("Error...", "Internal Server Error,Please try again.", "OK");
                }
                else
                {
                    // Any other status is shown by its enum name.
                    await DisplayAlert("Error...", httpResponseMessage.StatusCode.ToString(), "OK");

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
                // Dials a fixed number; PhoneDialer can throw when the device cannot place calls,
                // and the catch turns that into an alert.
                PhoneDialer.Open("+920000000000");
            }
            catch (Exception)
            {
                DisplayAlert("Unable to make a phone call", "Please check your network.", "OK");
            }
        }
    }
}
