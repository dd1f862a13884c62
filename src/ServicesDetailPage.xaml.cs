/*
 * Shows one pending service request, fills its summary labels from the passed RequestModel, then
 * asks the backend for the request's material details and lets the user accept it, reject it or
 * place a phone call. The constructor stores the request in _Request, and every later server call
 * reads its Id from there. The detail fetch starts in the constructor without being awaited, so
 * the page appears before the list fills. Accept and reject post the same ChangeServiceStatus body
 * to ChangeRequestStatus, differ only in the status value, and report the outcome in an alert.
 */
using ZenleRo.Models;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZenleRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServicesDetailPage : ContentPage
    {
        /// <summary>
        /// Set once in the constructor and read by every server call for its Id.
        /// </summary>
        RequestModel _Request;
        public ServicesDetailPage(RequestModel request)
        {
            InitializeComponent();
            _Request = request;
            this.Title = "Pending Service";
           
            lblAvailableDateTime.Text =_Request.AvalibilityTiming.ToString();
            lblRequestedDateTime.Text = _Request.VisitingTime.ToString();
            lblVisitingAmount.Text = _Request.VisitingCharges.ToString();
            lblCost.Text=_Request.Cost.ToString();
            // The total is the sum of the visiting charges and the cost, for example 200 visiting
            // plus 350 cost shows 550.
            lblTotalAmount.Text = (_Request.VisitingCharges + _Request.Cost).ToString();
            
            lblServices.Text= _Request.ServiceRequests;
            LblRemarks.Text = _Request.Remarks;
            // Called without await, so any error is handled inside GetRequestDetails as an alert
            // rather than thrown from the constructor.
            GetRequestDetails();
        }
        public string GetUser(string key)
        {
            // Returns an empty string when the key has no stored value.
            return Preferences.Get(key, "");
        }
        
        private string GetUserID()
        {
            // Reads the JSON saved under the User preference, and any exception raised here
            // reaches the caller's catch, which shows it as an alert.
            var User=JsonConvert.DeserializeObject<UserReturnviewModel>(GetUser("User"));
            return User.Id;
        }
        private async void GetRequestDetails()
        {
            try
            {
                var data = new GetRequestDetailsViewModel
                {
                    UserId = GetUserID(),
                    RequestId = _Request.Id,
                };
                var url = new Uri($"{App.BaseUrl}/api/app/GetRequestDetailsById");
                using var client = new HttpClient();
                var content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
                using var response = await client.PostAsync(url, content);
                // A 302 Found response is the case that carries the details list. A 404 hides the
                // list and shows the no-material label instead, and any other status is shown by
                // name.
                if (response.StatusCode == System.Net.HttpStatusCode.Found)
                {
                    var details = JsonConvert.DeserializeObject<System.Collections.Generic.List<DetailsViewModel>>(await response.Content.ReadAsStringAsync());
                    MateriallistView.ItemsSource = details;
                }
                else if(response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    MateriallistView.IsVisible = false;
                    lblmaterialinfo.IsVisible = true;
                }
                else
                {
                    await DisplayAlert("Error...", response.StatusCode.ToString(), "OK");
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error...!", ex.Message, "OK");

            }
        }
        private void btnAccept_Clicked(object sender, EventArgs e)
        {
            // AcceptRequest is async void, so the click handler returns before the post completes.
            AcceptRequest();
        }
        private async void AcceptRequest()
        {
            try
            {
                // Same request shape as the reject handler; only RequestStatus differs.
                var data = new ChangeServiceStatus
                {
                    RequestStatus=RequestStatus.Accepted,
                    RequestId= _Request.Id,
                };
                var url = new Uri($"{App.BaseUrl}/api/app/ChangeRequestStatus");
                   using var client = new HttpClient();
                var content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
                using var response = await client.PostAsync(url, content);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    await response.Content.ReadAsStringAsync();
                    await DisplayAlert("Accepted", "Your request has been accepted successfuly.", "OK");
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    // On 404, the server's response body becomes the alert message.
                    var messages = await response.Content.ReadAsStringAsync();
                    await DisplayAlert("Error...",messages, "OK");
                }
                else
                {
                    await DisplayAlert("Error...", response.StatusCode.ToString(), "OK");
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error...!", ex.Message, "OK");

            }
        }
        /// <summary>
        /// Posts RequestStatus.Canceled for the same request; its success and error handling mirror
        /// AcceptRequest.
        /// </summary>
        private async void btnReject_Clicked(object sender, EventArgs e)
        {
            try
            {
                var data = new ChangeServiceStatus
                {
                    RequestStatus = RequestStatus.Canceled,
                    RequestId = _Request.Id,
                };
                var url = new Uri($"{App.BaseUrl}/api/app/ChangeRequestStatus");
                using var client = new HttpClient();
                var content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
                using var response = await client.PostAsync(url, content);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    await response.Content.ReadAsStringAsync();
                    await DisplayAlert("Cancelled", "Your request has been cancelled successfully.", "OK");
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    var messages = await response.Content.ReadAsStringAsync();
                    await DisplayAlert("Error...", messages, "OK");
                }
                else
                {
                    await DisplayAlert("Error...", response.StatusCode.ToString(), "OK");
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
                // Any exception PhoneDialer.Open throws is caught below and reported in an alert
                // that is not awaited.
                PhoneDialer.Open("+15550100000");
            }
            catch (Exception)
            {
                _ = DisplayAlert("Unable to make a phone call", "Please check your network.", "OK");
            }
        }
    }
}
